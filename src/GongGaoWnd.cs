/*
 * Announcement window: Open requests the text from the server and slides the window in whether or
 * not that succeeded. About 0.3 s later it appends the stored text to the list; back clears the
 * list, resets MainWnd's button light and slides out.
 */
using UnityEngine;

public class GongGaoWnd : Window<GongGaoWnd> {
	private string gonggaoinfo = string.Empty;
	private bool getgonggao = false;
	public UITextList labellist_gonggao;
	void GetGongGao() {
        getgonggao = true;
        Client.ExecuteEx(new GetGongGaoRequest(), delegate(string err, Response response) 
        {
			if (string.IsNullOrEmpty(response.error)) {
				gonggaoinfo = response.data;
			}
			else {
				Window<SystemInfoWnd>.instance.Open(response.error);
			}
            UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
            getgonggao = false;
            // On error gonggaoinfo keeps its earlier value, an empty string at first, and that is
            // what gets appended.
            Invoke("ShowGonggao", 0.3f);
		});
	}
	void ShowGonggao() {
		labellist_gonggao.Add(gonggaoinfo);
	}
	public void Open () {
		GetGongGao ();
	}

	void OnClickBack() {
		labellist_gonggao.Clear();
		Window<MainWnd>.instance.CloseGonggaoButtonLight();
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
	}
}
