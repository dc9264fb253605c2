/*
 * Drives role creation. The name is checked against forbidden words and a 12-byte limit, then a
 * nickname request goes to the server. On success, the nickname, sex and optional invite code are
 * written to the shared login data before LoginWnd takes over. isClick blocks further submits
 * until the reply arrives.
 */
using UnityEngine;

	public class CreateRoleWnd : Window<CreateRoleWnd> {
		public UIInput input_name;
		public UIInput input_invite;
		public string mingantips;
		public string nameOut;
		bool isClick;
		public void Open() {
			Window<RoleSelectWnd>.instance.SetDisable(true);
			Window<DataLoadingWnd>.instance.Hide();
			UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
		}
		public void DelayOpen() {
			Invoke("Open", 0.5f);
		}
		void OnClickCreate() {
			if (isClick || string.IsNullOrEmpty(input_name.text))
				return;
			
			if(!ForbiddenWordManager.Instance.IsValid(input_name.text)) {
				Window<SystemInfoWnd>.instance.Open(mingantips);
				return;
			}
			
			string nickname = input_name.text;
			
			// Length is counted in bytes of the system default encoding, so a name taking 13 or
			// more bytes is refused whatever its character count.
			byte[] nameBytes = System.Text.Encoding.Default.GetBytes(nickname);
			if(nameBytes.Length>12){
				Window<SystemInfoWnd>.instance.Open(nameOut);
				return;
			}
			
			isClick = true;
			Client.ExecuteEx(new ExistsUserNickname(nickname), delegate(string err, Response response) {
				if (string.IsNullOrEmpty(response.error)) {
                    int parsed = 0;
                    // invite changes only when the text parses as an integer; otherwise it keeps
                    // its earlier value, 0 at first.
                    if (int.TryParse(input_invite.text, out parsed)) {
                        invite = parsed;
                    }
                    Singleton<UserInfoManager>.instance.loginData.nickname = nickname;
                    // RoleSelectWnd's sex flag maps true to "0" and false to "1".
                    Singleton<UserInfoManager>.instance.loginData.sex = Window<RoleSelectWnd>.instance.sex ? "0" : "1";
                    Singleton<UserInfoManager>.instance.userInfo = null;
                    UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
                    Window<LoginWnd>.instance.Open(nickname);
                }
                else {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
                // Cleared in both branches, so a refused name can be retried.
                isClick = false;
            });
        }
        void OnClickRandomName() {
            input_name.text = RandomNameManager.Instance.GetRandomName();
        }
        public int invite = 0;
    }
