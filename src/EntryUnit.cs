/*
 * Shows two players' names and heads, with a click on each side to view that player's cards. Awake
 * sets both names to sn 0. LateUpdate loads a head whenever a name's cacheSN changes to a positive
 * value. A click fetches that player's cards, opens them in EntryAllCardWnd and passes a callback
 * that reopens EntryInfoWnd.
 */
using UnityEngine;

public class EntryUnit : MonoBehaviour {
    public GetNickNameShow label_name1;
    public GetNickNameShow label_name2;
    public GetHeadShow sprite_head1;
    public GetHeadShow sprite_head2;
    /// <summary>
    /// Last sn whose head was loaded on each side, compared every LateUpdate so each head loads
    /// once per change.
    /// </summary>
    private int sn1;
    private int sn2;

    public static EntryUnit Create() {

        // Instantiates the prefab stored under the Resources path "EntryUnit".
        GameObject go = Instantiate(Resources.Load("EntryUnit")) as GameObject;
        return go.GetComponent<EntryUnit>();
    }

    void Awake() {
        label_name1.Show(0);
        label_name2.Show(0);
    }

    void OnClickLookCards1() {
        // A cacheSN of 0 or less means no player on this side, so the click is ignored.
        if (label_name1.cacheSN > 0) {
            OnGetPlayerCards(label_name1, (SmartInt)sprite_head1.head);
        }
    }

    void OnClickLookCards2() {
        if (label_name2.cacheSN > 0)
        {
            OnGetPlayerCards(label_name2, (SmartInt)sprite_head2.head);
        }
    }
    
    void OnGetPlayerCards(GetNickNameShow user, SmartInt head) {
        Client.ExecuteEx(new GetPlayerCards(user.cacheSN), delegate(string err, Response response) {
            if(string.IsNullOrEmpty(response.error)) {
                Debug.Log(response.data);
                EventPlayerInfo eventplayerinfo = response.Parse<EventPlayerInfo>();
                Window<EntryInfoWnd>.instance.Close();
                // EntryInfoWnd is closed first; the closing callback given to OtherCardsShow
                // reopens it.
                Window<EntryAllCardWnd>.instance.OtherCardsShow(eventplayerinfo.cards, user.cacheNickName, head, eventplayerinfo.lv, eventplayerinfo.rewardcard, eventplayerinfo.hp, delegate() {
                    Window<EntryInfoWnd>.instance.Open();
                });
            } else {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }


    void LateUpdate() {
        if(label_name1.cacheSN > 0 && label_name1.cacheSN != sn1) {
            sn1 = label_name1.cacheSN;
            sprite_head1.Show(sn1);
        }
        if (label_name2.cacheSN > 0 && label_name2.cacheSN != sn2) {
            sn2 = label_name2.cacheSN;
            sprite_head2.Show(sn2);
        }
    }
}
