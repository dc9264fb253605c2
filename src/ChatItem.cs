/*
 * Builds one chat line. Create instantiates the "ChatItem" prefab and stores the Messages. Start
 * formats the label with NGUI colour tags by type: 0 public, 1 private received, -1 private sent.
 * It adds MainMonoBehavior and ChatExWnd prefixes when MainMonoBehavior exists. Clicking another
 * user's line starts a private chat with them.
 */
using UnityEngine;

public class ChatItem : MonoBehaviour {

    public Messages messages;
    public UILabel label;

    public static ChatItem Create(Messages ms)
    {
        GameObject obj = Instantiate(Resources.Load("ChatItem")) as GameObject;
        ChatItem item = obj.GetComponent<ChatItem>();
        item.messages = ms;
        return item;
    }

    void Start()
    {
        if (Window<MainMonoBehavior>.instance != null)
        {
              if (messages.type == 0)
            {
                label.text = Window<MainMonoBehavior>.instance.gong + "[ff4444]" + messages.user + "[-]:" + messages.msg;
            }
            else if (messages.type == 1)
            {
                // duiwoshuo and woduishuo are format strings with {0} filled by the other user's
                // name.
                label.text = "[009933]" + Window<MainMonoBehavior>.instance.si + "[-][ff4444]" + string.Format(Window<ChatExWnd>.instance.duiwoshuo, messages.user) + "[-]:[009933]" + messages.msg + "[-]";
            }
            else if (messages.type == -1)
            {
                label.text = "[009933]" + Window<MainMonoBehavior>.instance.si + "[-][ff4444]" + string.Format(Window<ChatExWnd>.instance.woduishuo, messages.user) + "[-]:[009933]" + messages.msg + "[-]";
            }
        }
        else
        {
            // Without MainMonoBehavior, only types 0 and 1 are formatted; type -1 leaves the label
            // text unchanged.
            if (messages.type == 0)
            {
                label.text = "[ff4444]" + messages.user + "[-]:" + messages.msg;
            }
            else if (messages.type == 1)
            {
                label.text = "[ff4444]" + messages.user + "[-]:[009933]" + messages.msg + "[-]";
            }
        }
    }

    void OnClick()
    {
        // A line whose user equals the player's own nickname does nothing on click.
        if (messages.user != Singleton<UserInfoManager>.instance.userInfo.NickName)
        {
            Window<ChatExWnd>.instance.SetSiLiao(messages.user);
        } 
    }
}
