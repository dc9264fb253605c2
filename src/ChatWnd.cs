/*
 * Runs a chat panel that slides between a collapsed and an expanded layout. To and From each start
 * an iTween move of the panel and a rect interpolation between invRect and mRect. OnUpdateValueTo
 * turns that rect into the position and scale of changeTrans. The shared flag trigger marks the
 * expanded state, and Visable applies it once each move finishes. Entering the expanded state
 * calls JoinChatChannel and leaving calls LeaveChatChannel, both empty virtual hooks here. Typed
 * text goes out through SendChatMsg unless CheckGM claims it, and incoming messages arrive through
 * OnGetChatMessage and are appended to textList.
 */
using UnityEngine;
using System;

public class ChatWnd : Window<ChatWnd> {
	public UIInput mInput;
	public UITextList textList;
	public Client.ESystemRequest requestType = Client.ESystemRequest.GetChatMsg;
	public GameObject bg;
	public Rect mRect;
	public Transform[] changeTrans;
	public Vector3 position;
	public float time = 1f;
	public iTween.EaseType easetype;
	public Vector3 scale = Vector3.one;
	/// <summary>
	/// Local scales of changeTrans captured in OnAwkae; OnUpdateValueTo grows each one from this
	/// base.
	/// </summary>
	private Vector3[] invTransScale;
	/// <summary>
	/// The panel clip range at awake, read as x, y, width and height; it is the collapsed rect that
	/// From returns to.
	/// </summary>
	private UnityEngine.Rect invRect;
	/// <summary>
	/// Local position saved by To before moving out, so From can slide back to it.
	/// </summary>
	private Vector3 invPosition;
	private UIPanel mPanel;
	private bool trigger;
	private bool mFirst;
	private bool mDraged;
	private bool mJoined;
	/// <summary>
	/// Largest message timestamp seen so far; it never decreases.
	/// </summary>
	private long mLastReceived = 0;
	public Vector3[] points;
	public Transform[] VisableTrans;
	public Collider[] VisableColliders;
	bool mPressed;
	Vector3 mLastPos;
	Transform mTrans;
	Plane mPlane;
	/// <summary>
	/// Scales and the clip rect are captured before Visable runs. Because trigger is still false,
	/// the panel starts collapsed: expanded-only colliders off, bg and its own collider on,
	/// VisableTrans hidden.
	/// </summary>
	public override void OnAwkae() {
		mPanel = GetComponent<UIPanel> ();
		invRect = new UnityEngine.Rect (mPanel.clipRange.x, mPanel.clipRange.y, mPanel.clipRange.z, mPanel.clipRange.w);
		invTransScale = new Vector3[changeTrans.Length];
		for(int i = 0; i < changeTrans.Length; i ++) {
			invTransScale[i] = changeTrans[i].localScale;
		}
		mTrans = transform;
		Visable ();
	}
	void Start () {
		OnStart ();
	}
	public virtual void OnStart() {
	}
	public virtual void JoinChatChannel() {
	}
	public virtual void LeaveChatChannel() {
	}
	public virtual void SendChatMsg(string msg) {
	}
	/// <summary>
	/// Called by name as the oncomplete of both move tweens, so expanded-only elements switch only
	/// after the slide ends.
	/// </summary>
	void Visable() {
			foreach(BoxCollider box in VisableColliders) {
				box.enabled = trigger;
			}
			if (bg != null) {
				bg.active = !trigger;
			}
			if (collider != null) {
				collider.enabled = !trigger;
			}
			foreach(Transform trans in VisableTrans) {
				trans.gameObject.SetActive(trigger);
			}
	}
	void OnOpen() {
		if (!mDraged)
		{
			To ();
		}
	}
	void OnPress(bool pressed) {
		if (enabled && gameObject.active && mTrans != null) {
			mPressed = pressed;
			if (pressed)
			{
				mDraged = false;
				mLastPos = UICamera.lastHit.point;
				Transform t = UICamera.currentCamera.transform;
				mPlane = new Plane((mPanel != null ? mPanel.cachedTransform.rotation : t.rotation) * Vector3.back, mLastPos);
			}
			else 
			{
				// Spring the panel to where it should be
				if (mDraged)
				{
					// Picks the points entry nearest the panel's local position. For example,
					// points (0,0,0) and (100,0,0) with the panel at (70,0,0) give distances 70
					// and 30, so index 1 wins. Entries 10000 or more away never beat the start
					// value and leave index 0.
					float dis = 10000;
					int nearest = 0;
					for(int i = 0; i < points.Length; i ++) {
						float d = Vector3.Distance(mTrans.localPosition, points[i]);
						if (d < dis) {
							nearest = i;
							dis = d;
						}
					}
					SpringPosition.Begin (gameObject, points[nearest], 10f);
				}
			}
		}
	}
	void To() {
		if (!trigger) {
			trigger = true;
			mFirst = true;
			if (bg != null) {
				bg.active = !trigger;
			}
			// Stopping running tweens keeps a half-finished From from fighting this move.
			iTween.Stop (gameObject);
			invPosition = transform.localPosition;
			iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", time, "islocal",true, "easetype", easetype, "oncomplete", "Visable"));
			iTween.ValueTo(gameObject, iTween.Hash("from", invRect, "to", mRect, "time", time, "easetype", easetype, "onupdate", "OnUpdateValueTo"));
			JoinChatChannel();
		}
	}
	void From() {
		if (trigger) {
			// Cleared first so the Visable call at the end of the move hides the expanded elements
			// and shows bg again.
			trigger = false;
			iTween.Stop (gameObject);
			iTween.MoveTo(gameObject, iTween.Hash("position", invPosition, "time", time, "islocal",true, "easetype", easetype, "oncomplete", "Visable"));
			iTween.ValueTo(gameObject, iTween.Hash("from", mRect, "to", invRect, "time", time, "easetype", easetype, "onupdate", "OnUpdateValueTo"));
			LeaveChatChannel();
		}
	}
	void OnUpdateValueTo(UnityEngine.Rect rect) {
		for(int i = 0; i < changeTrans.Length; i ++) {
			changeTrans[i].localPosition = new Vector3(rect.x, rect.y, changeTrans[i].localPosition.z);
			// Scale grows by how far the rect exceeds invRect, minus 2. With invRect width 200,
			// rect width 300 and a base x scale of 198, x becomes 198 + 98 = 296.
			changeTrans[i].localScale = new Vector3(invTransScale[i].x + (rect.width - invRect.width - 2), invTransScale[i].y + (rect.height - invRect.height - 2), changeTrans[i].localScale.z);
		}
	}
	void OnClickSend()
	{
		string msg = NGUITools.StripSymbols(mInput.text);
		if (string.IsNullOrEmpty(msg))
			return;
		mInput.text = string.Empty;
		mInput.selected = false;
		if (CheckGM(msg)) {
			AddText("GM accept: " + msg);
		}
		else {
			SendChatMsg(msg);
			if (Window<MainMonoBehavior>.instance != null) {
				Window<MainMonoBehavior>.instance.send_event_info(5, 9);
			}
		}
	}
	public virtual void AddText(string text) {
		textList.Add(text);
	}
	public virtual void OnGetChatMessage(string err, Response response) {
		if (!string.IsNullOrEmpty(err))
		{
			Debug.Log(err);
			return;
		}
		// A missing response, or a parse that yields null, drops the message silently.
		Messages data = response != null ? response.Parse<Messages>() : null;
		if (data == null)
			return;
		mLastReceived = Math.Max(data.timestamp, mLastReceived);
		// The user name is wrapped in NGUI colour markup closed by [-], so only the name is
		// coloured.
		string msg = "[00ffff]" + data.user + "[-] : " + data.msg;
		AddText(msg);
	}
	bool CheckGM(string msg) {
		// Lowercased first, so the prefix check ignores case. The text after the first three
		// characters is split on spaces and needs at least two tokens before the first token is
		// matched.
		msg = msg.ToLower ();
		if (!msg.StartsWith ("gm") || msg.Length < 3) {
			return false;
		}
		string[] strs = msg.Substring(3).Split(new char[]{' '});
		if (strs.Length < 2) {
			return false;
		}
		switch (strs[0]) {
		default: {
			return false;
		}
		}
	}
}
