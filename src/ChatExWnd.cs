/*
 * Chat panel that grows out of the open button and shrinks back into it, joins a chat channel once
 * login succeeds, and appends messages as rows in a grid. Joining registers a socket handler for
 * requestType and sends mLastReceived, so the server can return messages newer than that
 * timestamp. The join reply's backlog and later pushed messages both pass through AddText and
 * advance mLastReceived. curChatType 0 sends under the player's nickname, and type 1 sends to
 * sendTarget. On destroy, the handler is unregistered, a leave request is sent and ChatSuccess is
 * reset.
 */
using UnityEngine;

public class ChatExWnd : Window<ChatExWnd>
{
    public float time;
    public iTween.EaseType easetype;
    public GameObject button_open;
    public GameObject button_close;
    public GameObject moveObject;
    public UIInput mInput;
    public UIGrid grid;
    public Client.ESystemRequest requestType = Client.ESystemRequest.GetChatMsg;
    /// <summary>
    /// Static, so all instances share it; Update keeps trying to join each frame until it is set.
    /// </summary>
    public static bool ChatSuccess = false;

    public GameObject popup_list;
    public UILabel label_channl;

    public string gong;
    public string si;
    public string duiwoshuo;
    public string woduishuo;

    /// <summary>
    /// True while the panel is open; To and From flip it, and Visable mirrors it onto the two
    /// buttons and the panel.
    /// </summary>
    bool trigger;
    Vector3 invPosition;
    /// <summary>
    /// Rows added so far; gives the next row's y offset in the grid.
    /// </summary>
    int chatindex;

    int curChatType;

    private string sendTarget = string.Empty;

    void Start()
    {
        moveObject.transform.localScale = new Vector3(.1f, .1f, 1f);
        moveObject.transform.localPosition = button_open.transform.localPosition;
        // channlSelected starts true, so this toggle hides the channel popup at startup.
        OnClickChannl();
        Visable();
    }

    public override void vOnDestroy()
    {
        LeaveChatChannel();
        base.vOnDestroy();
        ChatSuccess = false;
    }

    void Update()
    {
        if (!ChatSuccess && Global.loginSuccess)
        {
            JoinChatChannel();
        }
    }

    void To()
    {
        if (!trigger)
        {
            trigger = true;
            iTween.Stop(this.gameObject);
            Visable();
            iTween.MoveTo(moveObject, iTween.Hash("position", Vector3.one, "time", time, "islocal", true, "easetype", easetype));
            iTween.ScaleTo(moveObject, iTween.Hash("scale", Vector3.one, "time", time, "islocal", true, "easetype", easetype));
        }
    }

    void From()
    {
        if (trigger)
        {
            trigger = false;
            iTween.Stop(this.gameObject);
            // Visable runs only when this move completes, so the panel stays shown while it
            // shrinks; the move is 0.1 s shorter than the scale.
            iTween.MoveTo(moveObject, iTween.Hash("position", button_open.transform.localPosition, "time", time - 0.1f, "islocal", true, "easetype", easetype, "oncomplete", "Visable", "oncompletetarget", this.gameObject));

            iTween.ScaleTo(moveObject, iTween.Hash("scale", new Vector3(.1f, .1f, 1f), "time", time, "islocal", true, "easetype", easetype));
        }
    }

    void Visable()
    {
        button_close.SetActive(trigger);
        button_open.SetActive(!trigger);
        moveObject.SetActive(trigger);
    }

    bool channlSelected = true;

    void AddText(Messages message)
    {
        ChatItem item = ChatItem.Create(message);
        item.transform.parent = grid.transform;
        item.transform.localPosition = new Vector3(0, -grid.cellHeight * chatindex, 0);
        item.transform.localScale = Vector3.one;
        chatindex += 1;
        // Example: cellHeight 40 and a 5th row give sum 200, over 180, so the parent panel springs
        // to y 20 with strength 10.
        float sum = chatindex * grid.cellHeight;
        if (sum > 180)
        {
            sum -= 180;
            SpringPanel.Begin(grid.transform.parent.gameObject, new Vector3(grid.transform.parent.localPosition.x, sum, grid.transform.parent.localPosition.z), 10);
        }
    }


    void OnClickSend()
    {
        // Symbols are stripped before the empty check, and forbidden words are escaped before
        // sending.
        string txt = NGUITools.StripSymbols(mInput.text);
        
        if (string.IsNullOrEmpty(txt))
        {
            return;
        }
        txt = ForbiddenWordManager.Instance.EscapeString(txt);
        mInput.text = string.Empty;
        mInput.selected = false;
        // Type 1 sends to sendTarget, which only SetSiLiao sets; OnClickSi changes the type and
        // label but not the target.
        if (curChatType == 0)
        {
            SendChatMsg(Singleton<UserInfoManager>.instance.userInfo.NickName, txt, curChatType);
        }
        else
        {
            SendChatMsg(sendTarget, txt, curChatType);
        }
    }


    void OnClickChannl()
    {
        channlSelected = !channlSelected;
        popup_list.SetActive(channlSelected);
    }

    void OnClickGong()
    {
        this.curChatType = 0;
        label_channl.text = gong;
        OnClickChannl();
    }

    public void OpenToSiliao(string name)
    {
        To();
        SetSiLiao(name);
    }

    void OnClickSi()
    {
        this.curChatType = 1;
        label_channl.text = si;
        OnClickChannl();
    }

    public void SetSiLiao(string user)
    {
        this.curChatType = 1;
        sendTarget = user;
        label_channl.text = user;
    }

    bool isJoin;
    void JoinChatChannel()
    {
        if (isJoin) // 保证不发送重复的join
        {
            return;
        }
        // Cleared when the reply arrives, so the per-frame Update can't send another join while
        // one is pending.
        isJoin = true;

        // Pushed chat messages arrive on the socket client under requestType and go to
        // OnGetChatMessage.
        Window<MainMonoBehavior>.instance.WSClient.RegisterHandler((int)requestType, OnGetChatMessage);
        Client.ExecuteEx(new JoinChatChannelRequest(mLastReceived),
                (string err, Response response) =>
                {
                    isJoin = false;
                    if (string.IsNullOrEmpty(response.error))
                    {
                        ChatSuccess = true;
                        // Parse returning null ends the callback, leaving ChatSuccess true with no
                        // rows added.
                        var msgs = response != null ? response.Parse<System.Collections.Generic.List<Messages>>() : null;
                        if (msgs == null)
                        {
                            return;
                        }

                        foreach (var msg in msgs)
                        {
                            // Takes the maximum, so an older timestamp arriving late never moves
                            // the join cursor back.
                            mLastReceived = System.Math.Max(msg.timestamp, mLastReceived);
                            AddText(msg);
                        }
                    }
                    else
                    {
                        // retry
                        JoinChatChannel();
                    }
                }
            );

    }

    void LeaveChatChannel()
    {
        // When the main behaviour instance is already gone, neither the unregister nor the leave
        // request happens.
        if (Window<MainMonoBehavior>.instance != null)
        {
            Window<MainMonoBehavior>.instance.WSClient.UnRegisterHandler((int)requestType, OnGetChatMessage);
            Client.ExecuteEx(new LeaveChatChannelRequest(), null);
        }
    }

    void OnGetChatMessage(string err, Response response)
    {
        if (!string.IsNullOrEmpty(err))
        {
            Debug.Log(err);
            return;
        }
        var msg = response != null ? response.Parse<Messages>() : null;
        if (msg == null)
        {
            return;
        }

        mLastReceived = System.Math.Max(msg.timestamp, mLastReceived);
        AddText(msg);
    }

    void SendChatMsg(string user, string msg, int type)
    {
        Client.ExecuteEx(new SendChatExRequest(user, msg, type), null);
    }

    /// <summary>
    /// Newest message timestamp seen so far; it starts at 0 and is sent as since on each join.
    /// </summary>
    long mLastReceived;
}
