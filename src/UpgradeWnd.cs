/*
 * A level-up window. Open compares the live user and card-group data with cached copies in
 * UserInfoManager. If the level rose, it shows the gains, makes the live data the new baseline and
 * opens. Otherwise it calls the close delegate at once. A click runs the delegate once. The
 * climbing-tower dice are hidden whenever Open is called.
 */
using UnityEngine;

	public class UpgradeWnd : Window<UpgradeWnd>
	{
        public delegate void OnCloseDelegate();
        OnCloseDelegate mCloseDelegate;
        public UILabel label_upgrade;
        public UILabel label_hp;
        public UILabel label_cost;
        public UILabel label_count;

		public override void OnAwkae ()
		{
			base.OnAwkae ();


		}

		public override void vOnDestroy ()
		{
			base.vOnDestroy ();

		}

        public void Open(OnCloseDelegate closeDelegate) {
            Debug.Log("==================open  up lv  win==============");
            mCloseDelegate = closeDelegate;
            if (Window<ClimbingTowerWnd>.instance != null && Window<ClimbingTowerWnd>.instance.isopen)
            {
                Window<ClimbingTowerWnd>.instance.DiceVisable(false);
            }
            // Both caches must exist and the cached level must be lower. Otherwise the window is
            // skipped. For example, cached Lv 4 with Hp 100 against live Lv 5 with Hp 120 shows 20
            // on label_hp.
            if (Singleton<UserInfoManager>.instance.cacheUserInfo != null && Singleton<UserInfoManager>.instance.cacheCardGroupData != null && Singleton<UserInfoManager>.instance.cacheUserInfo.Lv < Singleton<UserInfoManager>.instance.userInfo.Lv)
            {
                label_upgrade.text = string.Format(label_upgrade.cacheText, Singleton<UserInfoManager>.instance.userInfo.Lv);
                label_hp.text = string.Format(label_hp.cacheText, (int)Singleton<UserInfoManager>.instance.userInfo.Hp - (int)Singleton<UserInfoManager>.instance.cacheUserInfo.Hp);
                label_cost.text = string.Format(label_cost.cacheText, (int)Singleton<UserInfoManager>.instance.cardGroupData.TotalCost - (int)Singleton<UserInfoManager>.instance.cacheCardGroupData.TotalCost);
                label_count.text = string.Format(label_count.cacheText, (int)Singleton<UserInfoManager>.instance.cardGroupData.Count - (int)Singleton<UserInfoManager>.instance.cacheCardGroupData.Count);
                // The live data becomes the baseline for the next Open.
                Singleton<UserInfoManager>.instance.cacheUserInfo = Singleton<UserInfoManager>.instance.userInfo;
                Singleton<UserInfoManager>.instance.cacheCardGroupData = Singleton<UserInfoManager>.instance.cardGroupData;
                UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
            }
            else
            {
                // With no level gain, the callback runs straight away and is cleared.
                mCloseDelegate();
                mCloseDelegate = null;
            }
        }

        public void Close()
        {
            UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        }

        /// <summary>
        /// The click runs the callback once. It does not hide the window, which Close does
        /// separately.
        /// </summary>
        void OnClick() {
            if (mCloseDelegate != null)
            {
                mCloseDelegate();
                mCloseDelegate = null;
            }
        }
	}
