/*
 * Shows the melee bracket. Open asks the server for entry info, closes MeleeMainWnd, parses the
 * reply into mEntryInfo and calls InitAll 0.3 s later. InitAll fills the eight, four and two name
 * slots and picks the status text. It also lights each filled row and enables the panel of the
 * furthest filled one. The OnClick handlers switch panels, and OnClickMyEvents swaps to
 * EventInfoWnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntryInfoWnd : Window<EntryInfoWnd> {
    /// <summary>
    /// Status texts used by InitAll: weicanjia when not joined, yitaotai when knocked out,
    /// jinjizhong otherwise.
    /// </summary>
    public string weicanjia;
    public string yitaotai;
    public string jinjizhong;
    public UILabel label_state;
    public UILabel label_masonry;
    public GetNickNameShow[] eightUnits;
    public GetNickNameShow[] fourUnits;
    public GetNickNameShow[] twoUnits;
    public GameObject eightEntryLight;
    public GameObject fourEntryLight;
    public GameObject twoEntryLight;
    public UIPanel eightPanel;
    public UIPanel fourPanel;
    public UIPanel twoPanel;
    private EntryInfo mEntryInfo;
    /// <summary>
    /// Blocks a second events request until the first reply arrives; the callback clears it on both
    /// branches.
    /// </summary>
    private bool onclickenvent;
    

    void Start() {
        
    }

    public void Open() {
        Client.ExecuteEx(new GetEntryInfoRequest(), delegate(string err, Response response) {
            if(string.IsNullOrEmpty(response.error)) {
                Window<MeleeMainWnd>.instance.Close();
                UIHelper.TweenPlay(gameObject);
                
                Debug.Log(response.data);
                mEntryInfo = response.Parse<EntryInfo>();
                // Invoke finds the method by name, so this string must match InitAll.
                Invoke("InitAll", 0.3f);
            } else {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }

    public void Close() {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    void OnClickBack() {
        Close();
        Window<MeleeMainWnd>.instance.Open();
    }

    void OnClickMyEvents() {
        if (onclickenvent) {
            return;
        }
        onclickenvent = true;
        Client.ExecuteEx(new GetPlayerEvents((SmartInt)Singleton<UserInfoManager>.instance.loginData.sn), delegate(string err, Response response) {
            onclickenvent = false;
            if (string.IsNullOrEmpty(response.error)) {
                Debug.Log(response.data);
                Window<EventInfoWnd>.instance.Open(response.Parse<List<EventResult>>());
                Close();
            } else {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }

    void InitAll() {
        // Shows "0" when there is no meleePlayer.
        label_masonry.text = Singleton<MeleeManager>.instance.meleePlayer == null ? "0" : Singleton<MeleeManager>.instance.meleePlayer.RewardMasonry.ToString();
        // Ends true when a round with entrants is found and the player is not in it; because the
        // rounds are checked in order, the last filled round decides.
        bool knockedOut = false;
        if (mEntryInfo.eight != null && mEntryInfo.eight.Count > 0) {
            knockedOut = true;
            // Only the first eight ids are used. When the list is shorter, the remaining slots are
            // not called and keep what they showed before.
            for (int i = 0; i < 8; i++) {
                if (mEntryInfo.eight.Count > i) {
                    int sn = mEntryInfo.eight[i];
                    eightUnits[i].Show(sn);
                    if (sn == Singleton<UserInfoManager>.instance.loginData.sn) {
                        knockedOut = false;
                    }
                }
            }
        } else {
            // An empty or missing round sends sn 0 to every slot.
            for( int i = 0; i < 8; i++ ){
                eightUnits[i].Show(0);
            }
        }
        if (mEntryInfo.four != null && mEntryInfo.four.Count > 0) {
            knockedOut = true;
            for (int i = 0; i < 4; i++) {
                if (mEntryInfo.four.Count > i) {
                    int sn = mEntryInfo.four[i];
                    fourUnits[i].Show(sn);
                    if (sn == Singleton<UserInfoManager>.instance.loginData.sn) {
                        knockedOut = false;
                    }
                }
            }
        } else {
            for (int i = 0; i < 4; i++) {
                fourUnits[i].Show(0);
            }
        }
        if (mEntryInfo.two != null && mEntryInfo.two.Count > 0) {
            knockedOut = true;
            for (int i = 0; i < 2; i++) {
                if (mEntryInfo.two.Count > i) {
                    int sn = mEntryInfo.two[i];
                    twoUnits[i].Show(sn);
                    if(sn == Singleton<UserInfoManager>.instance.loginData.sn) {
                        knockedOut = false;
                    }
                }
            }
        } else {
            for (int i = 0; i < 2; i++) {
                twoUnits[i].Show(0);
            }
        }

        // Join is checked first, so a player who has not joined sees weicanjia regardless of the
        // rounds.
        if(!Window<MeleeMainWnd>.instance.meleeinfo.Join) {
            label_state.text = this.weicanjia;
        } else if(knockedOut){
            label_state.text = this.yitaotai;
        } else {
            label_state.text = this.jinjizhong;
        }

        // Everything is switched off first; the checks then run from two up to eight, so the
        // furthest filled round gets the panel. For example, with eight and four filled and two
        // empty, both lights come on but only fourPanel is enabled.
        eightEntryLight.SetActive(false);
        eightPanel.enabled = false;
        fourEntryLight.SetActive(false);
        fourPanel.enabled = false;
        twoEntryLight.SetActive(false);
        twoPanel.enabled = false;

        if (mEntryInfo.two != null && mEntryInfo.two.Count > 0) {
            twoEntryLight.SetActive(true);
            twoPanel.enabled = true;
        }
        if (mEntryInfo.four != null && mEntryInfo.four.Count>0) {
            fourEntryLight.SetActive(true);
            if(!twoPanel.enabled) {
                fourPanel.enabled = true;
            }
        }
        if (mEntryInfo.eight != null && mEntryInfo.eight.Count>0) {
            eightEntryLight.SetActive(true);
            if(!fourPanel.enabled && !twoPanel.enabled) {
                eightPanel.enabled = true;
            }
        }
    }

    /// <summary>
    /// Each round handler ignores clicks on an empty round; otherwise it enables that round's panel
    /// alone.
    /// </summary>
    void OnClickEight() {
        if(mEntryInfo.eight != null && mEntryInfo.eight.Count > 0) {
            eightPanel.enabled = true;
            fourPanel.enabled = false;
            twoPanel.enabled = false;
        }
    }

    void OnClickFour() {
        if (mEntryInfo.four != null && mEntryInfo.four.Count > 0) {
            eightPanel.enabled = false;
            fourPanel.enabled = true;
            twoPanel.enabled = false;
        }
    }

    void OnClickTwo() {
        if (mEntryInfo.two != null && mEntryInfo.two.Count > 0) {
            eightPanel.enabled = false;
            fourPanel.enabled = false;
            twoPanel.enabled = true;
        }
    }

}
