/*
 * Takes a name for manual login. OnAwkae wires the login button and pre-fills the input with the
 * name saved under the "LoginName" PlayerPrefs key. Open hides the loading window and plays this
 * window's tween in reverse after 0.1 s. A click checks the name, saves it, plays the tween
 * forward and passes the name to LoginWnd.Open.
 */
using UnityEngine;
using System.Collections;

public class NormalLoginWnd : Window<NormalLoginWnd>
{
	public UIInput input_name;
	public Transform button_login;
	public string nameorror;

	public override void OnAwkae ()
	{
		base.OnAwkae ();
		
		UIHelper.Register (button_login.gameObject).onClick = OnClickLogin;
		
		string loginName = PlayerPrefs.GetString("LoginName");
		Debug.Log ("LoginName:" + loginName);
		if(!string.IsNullOrEmpty(loginName))
		{
			input_name.text = loginName;
		}
	}

	public void Open()
	{
		Window<DataLoadingWnd>.instance.Hide();
		base.StartCoroutine(IOpen());
	}
	
	private System.Collections.IEnumerator IOpen()
	{
		yield return new WaitForSeconds(0.1f);
		UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Reverse);

	}

	private void OpenLoginWnd (string loginname)
	{
		UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Forward);
		Window<LoginWnd>.instance.Open(loginname);
	}

	private void OnClickLogin (GameObject go)
	{
		string loginName = input_name.text;
		System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^[A-Za-z0-9]+$");
		// Only 1 to 10 ASCII letters or digits pass: "abc123" is accepted, while "ab_1" or an
		// 11-character name shows nameorror.
		if(!reg.IsMatch(loginName) || (loginName.Length > 10) || (loginName.Length < 1))
		{
			Window<SystemInfoWnd>.instance.Open(nameorror);
			return;
		}
		PlayerPrefs.SetString("LoginName", loginName);
		OpenLoginWnd(input_name.text);
	}
}
