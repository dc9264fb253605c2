// Plain stand-in for the Tencent SDK's Java side, reached through Unity's AndroidJavaClass / AndroidJavaObject.
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// The current activity's SDK calls, answered the way the Java side does: through UnitySendMessage
    /// to "tgs_callback_message".OnTencentGameSdkCallback with {"callbackType","code","data"}, on the next
    /// frame.
    /// - unityCallSdkInit: OnInitResult, code 0.
    /// - unityCallSdkLogin: OnLoginResult, code 0, data = the login JSON (as a string) with openid =
    ///   EngineHost.Account and the access_token, pf, pfkey, pay_token fields the pay path reads.
    /// - unityCallSdkLogout: nothing.
    /// - unityCallSdkSaveGoods (pay): nothing; the stand-in never pays and the game has no pay callback.
    /// </summary>
    public class AndroidJavaObject
    {
        const string CallbackObject = "tgs_callback_message";
        const string CallbackMethod = "OnTencentGameSdkCallback";

        readonly string mClassName;

        internal AndroidJavaObject(string className)
        {
            mClassName = className;
        }

        /// <summary>The only static the game reads is UnityPlayer.currentActivity.</summary>
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityActivity");
            Debug.LogError("AndroidJavaObject " + mClassName + ": no static " + fieldName);
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "unityCallSdkInit":
                    Answer("OnInitResult", 0, "");
                    break;
                case "unityCallSdkLogin":
                    string account = string.IsNullOrEmpty(EngineHost.Account) ? "player" : EngineHost.Account;
                    string login = "{\"openid\":" + Quote(account)
                        + ",\"access_token\":" + Quote("token-" + account)
                        + ",\"pf\":" + Quote("standin")
                        + ",\"pfkey\":" + Quote("pfkey-" + account)
                        + ",\"pay_token\":" + Quote("paytoken-" + account) + "}";
                    Answer("OnLoginResult", 0, login);
                    break;
                case "unityCallSdkLogout":
                case "unityCallSdkSaveGoods":
                    break;
                default:
                    Debug.LogError("AndroidJavaObject " + mClassName + ": no method " + methodName);
                    break;
            }
        }

        /// <summary>UnitySendMessage(tgs_callback_message, OnTencentGameSdkCallback, json) on the next frame.</summary>
        static void Answer(string callbackType, int code, string data)
        {
            string json = "{\"callbackType\":" + Quote(callbackType) + ",\"code\":" + code + ",\"data\":" + Quote(data) + "}";
            EngineHost.NextFrame(delegate
            {
                GameObject go = GameObject.Find(CallbackObject);
                if (go == null)
                {
                    Debug.LogError("UnitySendMessage: object " + CallbackObject + " not found");
                    return;
                }
                go.SendMessage(CallbackMethod, json);
            });
        }

        static string Quote(string s)
        {
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
