/*
 * A message dialog that is shown by moving to y = 0 and hidden by moving to y = 2000. Each Open
 * overload sets or clears both callbacks, so a plain Open drops any earlier ones. The sure and
 * close buttons call Close first and then their callback. OpenWSError and OpenServerMaintain show
 * a fixed text in one-button mode over the loading window. The climbing-tower dice are hidden
 * while the dialog shows.
 */
using UnityEngine;

public class SystemInfoWnd : Window<SystemInfoWnd>
{

    public delegate void SureDelegate();
    SureDelegate delegateSure;
    public delegate void CannelDelegate();
    CannelDelegate delegateCannel;

    public string normal;
    public UILabel label_info;
    public Transform button_sure;
    public Transform button_close;

    Vector3 button_sure_pos;
    Vector3 button_close_pos;

    public string wserror;
    bool closed;
    public string maintain;
    public override void OnAwkae()
    {
        // Saves the designed button positions, which ChangeModel(false) restores for two-button
        // mode.
        button_sure_pos = button_sure.localPosition;
        button_close_pos = button_close.localPosition;
        // Starts at the hidden position that Close also uses.
        transform.localPosition = new Vector3(0, 2000, transform.localPosition.z);
    }
    void ShowAndOpen(string str) {
        // This restores the two-button layout on every show. So OpenWSError and OpenServerMaintain
        // must call ChangeModel(true) after Open, as they do.
        ChangeModel(false);
        Debug.Log(str);
        label_info.text = str;
        transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
        // Hides the climbing-tower dice while the notice shows.
        if (Window<ClimbingTowerWnd>.instance != null && Window<ClimbingTowerWnd>.instance.isopen)
        {
            Window<ClimbingTowerWnd>.instance.DiceVisable(false);
        }
    }
    public void Open(string str)
    {
        delegateSure = null;
        delegateCannel = null;
        ShowAndOpen(str);
    }

    public void Open(string str, SureDelegate onSure)
    {
        delegateSure = onSure;
        delegateCannel = null;
        ShowAndOpen(str);
    }

    public void Open(string str, SureDelegate onSure, CannelDelegate onCancel)
    {
        delegateSure = onSure;
        delegateCannel = onCancel;
        ShowAndOpen(str);
    }

    void Close()
    {
        transform.localPosition = new Vector3(0, 2000, transform.localPosition.z);
        // The dice come back only when SteryStoreWindow is not open.
        if (!SteryStoreWindow.isOpen)
        {
            if (Window<ClimbingTowerWnd>.instance != null && Window<ClimbingTowerWnd>.instance.isopen)
            {
                Window<ClimbingTowerWnd>.instance.DiceVisable(true);
            }
        }
    }

    void OnClickClose()
    {
        Close();
        if (delegateCannel != null)
        {
            delegateCannel();
        }
    }

    void OnClickSure()
    {
        // Closing before the callback lets a callback that calls Open show its own message without
        // it being hidden afterwards.
        Close();
        if (delegateSure != null)
        {
            delegateSure();
        }
    }

   
    public void OpenWSError() {
        Window<DataLoadingWnd>.instance.Show();
        Open(wserror, () =>
        {
            closed = true;
            Global.Close();
        });
        ChangeModel(true);
    }

    public void OpenServerMaintain()
    {
        Window<DataLoadingWnd>.instance.Show();
        Open(maintain, () =>
        {
            closed = true;
            Window<DataLoadingWnd>.instance.Hide();
            // Confirming hides the loading window and starts the WSClient server connection again.
            Window<MainMonoBehavior>.instance.WSClient.StartServer();
        });
        ChangeModel(true);
    }

    void ChangeModel(bool one)
    {
        if (one)
        {
            // x = 0 centres the lone sure button, keeping its y and z.
            button_sure.localPosition = new Vector3(0, button_sure.localPosition.y, button_sure.localPosition.z);
            button_close.gameObject.SetActiveRecursively(false);
        }
        else {
            button_sure.localPosition = button_sure_pos;
            button_close.gameObject.SetActiveRecursively(true);
            button_close.localPosition = button_close_pos;
        }
    }
}
