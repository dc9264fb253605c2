/*
 * Shows the player's head sprite, looking Head up in CardDataManager whenever it changes. An
 * unknown id is still cached, so it keeps the old sprite and is not looked up again.
 */
using UnityEngine;

public class AutoHeadShow : MonoBehaviour {

    public UISprite sprite_head;
    SmartInt id;
    void Awake()
    {
        id = -1;
    }
	void LateUpdate () {
        if (Singleton<UserInfoManager>.instance.userInfo == null)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.userInfo.Head != id)
        {
            id = Singleton<UserInfoManager>.instance.userInfo.Head;
            CardData data = CardDataManager.Instance.GetNewItem(id);
            if (data  != null)
            {
                sprite_head.atlas = data.GetHeadAtlas();
                sprite_head.spriteName = data.GetIconName();
            }
        }
    }
}
