/*
 * A dialogue window that shows SayData lines one at a time, each typed out character by character.
 * Open plays say1 and keeps the whole SayInfo in the static mSayInfo. A later CheckSay plays say2
 * only if it exists and upLevelResult is set. Otherwise it drops the stored info and goes on to
 * the random event. A click either completes the line being typed or moves on. After the last
 * line, both callbacks run once and the window closes.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

	public class SayWnd : Window<SayWnd>
	{
        /// <summary>
        /// Static, so the data outlives the Open call until CheckSay takes or drops say2.
        /// </summary>
        public static SayInfo mSayInfo = null;

        OverDelegate mOverDelegate;
        public delegate void OverDelegate();
        public OverDelegate otherDelegate;
        List<SayData> mSays = null;
        /// <summary>
        /// The index of the next line to show. NextSay reads mSays[index] and then increments it.
        /// </summary>
        SmartInt index;

        public Transform left;
        public Transform right;

        public UISprite left_sprite_icon;
        public UILabel left_label_name;
        public UISprite right_sprite_icon;
        public UILabel right_label_name;
        public UILabel label_say;
        public GameObject go_dian;

        

        public override void OnAwkae()
        {
            base.OnAwkae();
            index = 0;
        }

        public void CheckSay()
        {
            if (mSayInfo!=null&&mSayInfo.say2 != null && mSayInfo.say2.Count > 0&&Singleton<UserInfoManager>.instance.upLevelResult)
            {
                UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
                // The LitJson round trip builds a new list of new SayData objects before mSayInfo
                // is cleared.
                mSays = JsonMapper.ToObject<List<SayData>>(JsonMapper.ToJson(mSayInfo.say2));
                mSayInfo = null;
                index = 0;
                UIHelper.SetActive(go_dian, true);
                NextSay();
            }
            else 
            {
                mSayInfo = null;
                // When there is no say2 to show, this goes straight to the random event that Close
                // would otherwise start.
                Window<SteryStoreWindow>.instance.GetRandomEvent();
            }
            
        }

        public void Open(SayInfo sayInfo, OverDelegate overDelegate)
        {
            // Set here and cleared again in Close.
            UICamera.OnlyClickGo = gameObject;
            index = 0;
            mSayInfo = sayInfo;
            // mSays refers to say1 itself, not a copy.
            mSays = mSayInfo.say1;
            mOverDelegate = overDelegate;
            UIHelper.SetActive(go_dian, true);
            NextSay();
            UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        }


        

        void Close() {
            Window<SteryStoreWindow>.instance.GetRandomEvent();
            UICamera.OnlyClickGo = null;
            UIHelper.SetActive(go_dian, false);
            UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        }

        void NextSay()
        {
            // A null or empty list shows nothing and leaves index unchanged.
            if (mSays == null || mSays.Count <= 0) return;
            SayData say = mSays[index];
            // Pos 0 uses the left portrait, and any other value uses the right one.
            if (say.Pos == 0)
            {
                UIHelper.SetActive(left.gameObject, true);
                UIHelper.SetActive(right.gameObject, false);

                // A null Icon makes the line the player's own. The player's nickname is shown,
                // with card 6001 when Sex is "0" and 6002 otherwise.
                if (say.Icon == null)
                {
                        if (Singleton<UserInfoManager>.instance.userInfo.Sex == "0")
                        {
                            LoadIcon(left_sprite_icon, 6001);
                        }
                        else
                        {
                            LoadIcon(left_sprite_icon, 6002);
                        }
                        left_label_name.text = Singleton<UserInfoManager>.instance.userInfo.NickName;
                    
                }
                else
                {
                    left_sprite_icon.atlas = Singleton<AtlasPool>.instance.GetAtlas(say.Icon.Atlas);
                    left_sprite_icon.spriteName = say.Icon.Name;
                    left_label_name.text = say.Name;
                }
                
            }
            else
            {
                UIHelper.SetActive(left.gameObject, false);
                UIHelper.SetActive(right.gameObject, true);

                if (say.Icon == null)
                {
                        if (Singleton<UserInfoManager>.instance.userInfo.Sex == "0")
                        {
                            LoadIcon(right_sprite_icon, 6001);
                        }
                        else
                        {
                            LoadIcon(right_sprite_icon, 6002);
                        }
                        right_label_name.text = Singleton<UserInfoManager>.instance.userInfo.NickName;
                }
                else
                {
                    right_sprite_icon.atlas = Singleton<AtlasPool>.instance.GetAtlas(say.Icon.Atlas);
                    right_sprite_icon.spriteName = say.Icon.Name;
                    right_label_name.text = say.Name;
                }
            }


            // Placeholder 0 in the line's text is replaced with the player's nickname.
            showSay= string.Format(say.Say, Singleton<UserInfoManager>.instance.userInfo.NickName);
            

            
            
            StartCoroutine(ShowSay());

            index++;
        }
        string showSay = string.Empty;
        int showSayIndex = 0;
        bool showSaying = false;
        /// <summary>
        /// Reveals one more character every 0.05 seconds, so a 20-character line takes about one
        /// second.
        /// </summary>
        IEnumerator ShowSay() {
            showSayIndex = 0;
            showSaying = true;
            while (showSayIndex< showSay.Length) {
                showSayIndex++;
                label_say.text = showSay.Substring(0, showSayIndex);
                yield return new WaitForSeconds(0.05f);
            }
            showSaying = false;
            showSayIndex = 0;
        }


        void OnClickNextSay() {
            if (showSaying)
            {
                // Setting the index to the full length ends the loop at its next check, and the
                // coroutine then clears showSaying.
                showSayIndex = showSay.Length;
                label_say.text = showSay;
                return;
            }
            if (index >= mSays.Count)
            {
                // mSayInfo survives only if it still has say2 lines, so a later CheckSay can play
                // them.
                if (mSayInfo != null)
                {
                    if (mSayInfo.say2 == null || mSayInfo.say2.Count <= 0) {
                        mSayInfo = null;
                    }
                }
                
                // Each callback runs once and is cleared, so a second end of dialogue cannot
                // repeat it.
                if (mOverDelegate != null)
                {
                    mOverDelegate();
                    mOverDelegate = null;
                }
                if (otherDelegate != null)
                {
                    otherDelegate();
                    otherDelegate = null;
                }
                Close();
            }
            else
            {
                NextSay();
            }
        }


        void OnClick() {
            OnClickNextSay();
        }

        /// <summary>
        /// The sprite is left as it was when no card data exists for id.
        /// </summary>
        void LoadIcon(UISprite sprite, SmartInt id)
        {
            CardData cd = CardDataManager.Instance.GetNewItem(id);
            if (cd != null)
            {
                sprite.atlas = cd.GetMinAtlas();
                sprite.spriteName = cd.GetIconName();
            }
        }
	}
