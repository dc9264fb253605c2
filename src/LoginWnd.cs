/*
 * Drives the login screen: Start plays background music, wires the start and change-account
 * buttons, shows the loading window and calls CheckLogin after 0.5 s, which either begins login or
 * shows the stored nickname. Login state lives in Singleton<UserInfoManager> (loginData, userInfo)
 * and in Global.loginSuccess, shared with the other windows. Login sends IDLoginRequest, stores
 * the parsed loginData and clears userInfo, then opens role creation when the nickname is empty.
 * The start button later loads the main UI directly if userInfo exists, or fetches it first
 * through IntoGame.
 */
using UnityEngine;

public class LoginWnd : Window<LoginWnd>
{
	public Transform button_start;
	public Transform button_changeAccount;
	public Transform button_remove;
	public UILabel label_user;
	public string UnregisterPoint;

	private LoginData loginData;
	public bool loginSuccess = false;
	private bool isStart = false;

	#region 生命周期
	public override void OnAwkae ()
	{
		base.OnAwkae ();
	}


	void Start ()
	{
		SoundManager.Singleton.PlaySound(new string[] { "bg1", "bg2", "bg3"});
		UIHelper.Register (button_start.gameObject).onClick = OnClickStart;
		UIHelper.Register (button_changeAccount.gameObject).onClick = OnClickChangeAccount;
		Window<DataLoadingWnd>.instance.Show();
		// CheckLogin is invoked by its method name, so renaming it breaks this call.
		Invoke("CheckLogin", 0.5F);
	}
	#endregion

	private void CheckLogin()
	{
		// Login data with no user record matches neither branch, so the loading window stays as
		// shown.
		if(!Global.loginSuccess && Singleton<UserInfoManager>.instance.loginData == null)
		{
			OpenLogin();
		}
		else if(Singleton<UserInfoManager>.instance.loginData != null && Singleton<UserInfoManager>.instance.userInfo != null)
		{
			ShowNickName();
		}
	}

	private void OnClickChangeAccount (GameObject go)
	{
		// With loginData cleared, later start clicks route to OpenLogin instead of the old
		// account.
		Singleton<UserInfoManager>.instance.loginData = null;
		UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Reverse);
		Window<NormalLoginWnd>.instance.Open();
		Window<DataLoadingWnd>.instance.Hide();
	}

	private void OnClickStart (GameObject go)
	{
		if(isStart)
			return;
		if(Singleton<UserInfoManager>.instance.loginData == null)
		{
			OpenLogin();
		}
		else if(Singleton<UserInfoManager>.instance.userInfo != null)//already sign up
		{
			Global.loginSuccess = true;
			Global.OnLoadMainUI();
		}
		else//new user
		{
			IntoGame(true);
		}
	}

	private void IntoGame(bool into)
	{
		Window<DataLoadingWnd>.instance.Show();
		// loginData is non-null here because OnClickStart calls IntoGame only after its null
		// check.
		int sn = Singleton<UserInfoManager>.instance.loginData.sn;
		string nickname = Singleton<UserInfoManager>.instance.loginData.nickname;
		
		// Sex and invite are read from the role-selection and create-role windows when the request
		// is built.
		Client.ExecuteEx(new GetUserInfo(sn, nickname, Window<RoleSelectWnd>.instance.sex, Window<CreateRoleWnd>.instance.invite), (string err, Response response) => {
			Debug.Log(response.data);
			if(!string.IsNullOrEmpty(response.error))
			{
				Window<DataLoadingWnd>.instance.Hide();
				Window<SystemInfoWnd>.instance.Open(response.error);
				return;
			}
			else
			{
				Singleton<UserInfoManager>.instance.userInfo = response != null ? response.Parse<UserInfo>() : null;
				if(Singleton<UserInfoManager>.instance.userInfo == null)
				{
					Window<SystemInfoWnd>.instance.Open("Login GetUserInfo error");
				}
				else
				{
					SDKPlugins.BeginFangChenMi();
					// OnClickStart passes true, so a parsed user record loads the main UI.
					if(into)
					{
						MainWnd.isLogin = true;
						Global.loginSuccess = true;
						Global.OnLoadMainUI();
					}
				}
				Window<DataLoadingWnd>.instance.Hide();
				return;
			}
		});
	}

	/// <summary>
	/// Called from NormalLoginWnd with the typed name; an existing nickname skips the login
	/// request.
	/// </summary>
	public void Open(string loginname)
	{
		
		UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Forward);
		if(Singleton<UserInfoManager>.instance.loginData != null && !string.IsNullOrEmpty(Singleton<UserInfoManager>.instance.loginData.nickname))
		{
			ShowNickName();
		}
		else
		{
			Login(loginname);
		}
	}

	private void ShowNickName()
	{
		int sex = 0;
		// A missing or non-numeric sex parses to 0, which SetSex receives as true; "1" gives
		// false.
		int.TryParse(Singleton<UserInfoManager>.instance.loginData.sex, out sex);
		label_user.text = Singleton<UserInfoManager>.instance.loginData.nickname;
		Window<RoleSelectWnd>.instance.SetSex(sex == 0);
		Window<RoleSelectWnd>.instance.SetDisable(false);
		
		Window<DataLoadingWnd>.instance.Hide();
	}

	private void OpenLogin()
	{
		// A false result opens the name-entry window; the loading window hides either way.
		if(!SDKPlugins.Login())	//Local login
		{
			UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Reverse);
			Window<NormalLoginWnd>.instance.Open();
		}
		Window<DataLoadingWnd>.instance.Hide();
	}

	private void OpenCreateRole()
	{
		UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Reverse);
		Window<CreateRoleWnd>.instance.DelayOpen();
	}

	public void Login(string loginname)
	{	
		Window<DataLoadingWnd>.instance.Show();
		Client.ExecuteEx(new IDLoginRequest(loginname), (string err, Response response) => {
			Debug.Log(response.data);
			if(!string.IsNullOrEmpty(response.error))
			{
				// Confirming the error box retries through OpenLogin; the second callback does
				// nothing.
				Window<SystemInfoWnd>.instance.Open(response.error, 
					() => {
						OpenLogin();
					}, 
					() => {

					});
				Window<DataLoadingWnd>.instance.Hide();
				return;
			}
			Singleton<UserInfoManager>.instance.loginData = response != null ? response.Parse<LoginData>() : null;
			// userInfo is cleared so the start button fetches it for this account through
			// IntoGame.
			Singleton<UserInfoManager>.instance.userInfo = null;
			if(Singleton<UserInfoManager>.instance.loginData == null)
			{
				OpenLogin();
				Window<DataLoadingWnd>.instance.Hide();
				return;
			}
			// An empty nickname opens role creation without hiding the loading window here.
			if(string.IsNullOrEmpty(Singleton<UserInfoManager>.instance.loginData.nickname))
			{
				OpenCreateRole();
			}
			else
			{
				LoginSuccess();
			}
			
			return;
		});
	}

	private void LoginSuccess()
	{
		// Reached only for accounts with a nickname; the SDK gets extra data before the nickname
		// is shown.
		SDKPlugins.SubmitExtendData();
		ShowNickName();
		Window<DataLoadingWnd>.instance.Hide();
	}

}
