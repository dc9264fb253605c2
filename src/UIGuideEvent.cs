using UnityEngine;

/// <summary>
/// Handlers for one tutorial step, added by UIHelper.GuideRegister. NGUI sends OnClick and OnPress
/// to the object; OnlyClickTipsWnd destroys this component when the step is done, so it fires once.
/// </summary>
public class UIGuideEvent : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }
}
