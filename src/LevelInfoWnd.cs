/*
 * Stage detail window for a map level. Open stores the level definition and progress, then Init
 * reads the current count Num from UserInfoManager. Init compares Num with the thresholds Pass1,
 * Pass2 and Pass3 to light stars, fill the three condition labels and place the combat and explore
 * buttons. Combat and explore first check the card group and strength, show DataLoadingWnd, and
 * send CombatInitRequest or LevelExploreRequest with the level ID. The progress saved in
 * CombatManager.cacheLevelInfo when combat starts is compared later with fresh progress to decide
 * whether to animate a newly earned star.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the level id as the id parameter; LevelExploreRequest and GetLevelSayRequest below do the
/// same under their own names.
/// </summary>
class CombatInitRequest : ApiRequest {
	private SmartInt mId;
	public CombatInitRequest(SmartInt id) : base("combat_init") {
		mId = id;
	}
	public override void GetApiParams(IDictionary<string, string> dict) {
		dict["id"] = mId.ToString();
	}
}

class LevelExploreRequest : ApiRequest {
	public SmartInt mId;
	public LevelExploreRequest(SmartInt id) : base ("level_explore") {
		mId = id;
	}
	public override void GetApiParams (IDictionary<string, string> dict) {
		dict["id"] = mId.ToString();
	}
}

class GetLevelSayRequest : ApiRequest {
	public SmartInt mId;
	public GetLevelSayRequest(SmartInt id) : base ("get_level_say") { 
		mId = id;
	}
	public override void GetApiParams (IDictionary<string, string> dict) {
		dict["id"] = mId.ToString();
	}
}

public class LevelInfoWnd : Window<LevelInfoWnd> {

	public UISprite sprite_icon;
	public UILabel label_pass;
	public UILabel label_action;
	public UILabel label_exploreaction;
	public UILabel label_pass1condiction;
	public UILabel label_pass2condiction;
	public UILabel label_pass3condiction;
	public UISprite sprite_star1;
	public UISprite sprite_star2;
	public UISprite sprite_star3;
	public UISprite sprite_light1;
	public UISprite sprite_light2;
	public UISprite sprite_light3;
	public Transform button_combat;
	public Transform button_explore;
	public GameObject baoxiang;
	public Vector3[] localPoss;
	public string completestr;
	
	LevelData mLd;
	LevelInfo mLi;
	public bool exploreing = false;
	bool onClickBaoxiang = false;
	/// <summary>
	/// Static flag set true when combat is started from this window.
	/// </summary>
	public static bool isLevel = false;

    void Start()
    {

    }
	//显示关卡信息
	public void Open(LevelData ld, LevelInfo li) {
		// Cleared on every open; OnClickCombat sets it to Level only when a fight actually starts.
		Singleton<UserInfoManager>.instance.combatTrigger = CombatTrigger.None;
		mLd = ld;
		mLi = li;
		
		// The chest shows only when the level has completion rewards and the third threshold is
		// not yet reached.
		if(mLd.CompleteReward == null || mLd.CompleteReward.Count <= 0) {
			UIHelper.SetActive(baoxiang, false);
		}else {
			UIHelper.SetActive(baoxiang, mLi.Num < mLd.Pass3);
		}

		// Both buttons are re-enabled on every open because Init may hide either one.
		UIHelper.SetActive(button_combat.gameObject, true);
		UIHelper.SetActive(button_explore.gameObject, true);
		
		Init ();
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
	}
	
	void Init() {
		// Progress is re-read by level ID here, replacing the li passed to Open, which only
		// decided the chest.
		mLi = Singleton<UserInfoManager>.instance.mapLevelInfo.PassLevel.Levels.Find(info => info.ID == mLd.ID);
		
		sprite_icon.spriteName = mLd.Icon.Name;
		sprite_icon.atlas = Singleton<AtlasPool>.instance.GetAtlas(mLd.Icon.Atlas);
		label_action.text = mLd.Action.ToString();
		label_exploreaction.text = mLd.Action.ToString();
		
		//初始隐藏星星
		sprite_star1.enabled = false;
		sprite_star2.enabled = false;
		sprite_star3.enabled = false;
		sprite_light1.enabled = false;
		sprite_light2.enabled = false;
		sprite_light3.enabled = false;
		
		int level = mLd.Pass1;
		// Worked case with Pass1 3, Pass2 6, Pass3 10 and Num 7. Stars 1 and 2 light and labels 1
		// and 2 show completestr. Label 3 shows 1/4 and the main label shows 7/10. Explore goes to
		// localPoss[1] and combat to localPoss[2].
		if (mLi.Num >= mLd.Pass1) {
			level = mLd.Pass1;
			sprite_star1.enabled = true;
			sprite_light1.enabled = true;
			label_pass1condiction.text = string.Format(label_pass1condiction.cacheText, mLd.Pass1, completestr);
			// Green marks a completed tier, white the tier in progress and dark grey a tier not
			// yet reached.
			label_pass1condiction.color = new Color(0f, 1f, 0.3f, 1f);
		}else {
			// With no progress at all, the explore button is hidden.
			if (mLi.Num == 0) {
				UIHelper.SetActive(button_explore.gameObject, false);
			}
			label_pass1condiction.text = string.Format(label_pass1condiction.cacheText, mLd.Pass1, mLi.Num + "/" + mLd.Pass1);
			label_pass1condiction.color = new Color(1f, 1f, 1f, 1f);
		}
		
		if (mLi.Num >= mLd.Pass2) {
			level = mLd.Pass2;
			sprite_star2.enabled = true;
			sprite_light2.enabled = true;
			// Tiers 2 and 3 state their requirement as the step from the previous threshold, for
			// example Pass2 minus Pass1.
			label_pass2condiction.text = string.Format(label_pass2condiction.cacheText, mLd.Pass2 - mLd.Pass1, completestr);
			label_pass2condiction.color = new Color(0f, 1f, 0.3f, 1f);
		} else if (mLi.Num >= mLd.Pass1) {
			label_pass2condiction.text = string.Format(label_pass2condiction.cacheText, mLd.Pass2 - mLd.Pass1, (mLi.Num - mLd.Pass1) + "/" + (mLd.Pass2 - mLd.Pass1));
			label_pass2condiction.color = new Color(1f, 1f, 1f, 1f);
		} else {
			label_pass2condiction.text = string.Format(label_pass2condiction.cacheText, mLd.Pass2 - mLd.Pass1, string.Empty);
			label_pass2condiction.color = new Color(0.1f, 0.1f, 0.1f, 1f);
		}
		if (mLi.Num >= mLd.Pass3) {
			level = mLd.Pass3;
			sprite_star3.enabled = true;
			sprite_light3.enabled = true;
			// Combat is hidden once all three thresholds are met.
			UIHelper.SetActive(button_combat.gameObject, false);
			label_pass3condiction.text = string.Format(label_pass3condiction.cacheText, mLd.Pass3 - mLd.Pass2, completestr);
			label_pass3condiction.color = new Color(0f, 1f, 0.3f, 1f);
		} else if (mLi.Num >= mLd.Pass2) {
			label_pass3condiction.text = string.Format(label_pass3condiction.cacheText, mLd.Pass3 - mLd.Pass2, (mLi.Num - mLd.Pass2) + "/" + (mLd.Pass3 - mLd.Pass2));
			label_pass3condiction.color = new Color(1f, 1f, 1f, 1f);
		} else {
			label_pass3condiction.text = string.Format(label_pass3condiction.cacheText, mLd.Pass3 - mLd.Pass2, string.Empty);
			label_pass3condiction.color = new Color(0.1f, 0.1f, 0.1f, 1f);
		}
		
		// Button positions come from localPoss, which must hold at least three entries. Explore
		// moves to the last slot only after the third threshold.
		if (mLi.Num < mLd.Pass1) {
			label_pass.text = mLi.Num + "/" + mLd.Pass1;
			button_explore.localPosition = localPoss[0];
			button_combat.localPosition = localPoss[0];
		}else if (mLi.Num < mLd.Pass2) {
			label_pass.text = mLi.Num + "/" + mLd.Pass2;
			button_explore.localPosition = localPoss[0];
			button_combat.localPosition = localPoss[1];
		}else {
			label_pass.text = mLi.Num + "/" + mLd.Pass3;
			if (mLi.Num >= mLd.Pass3) {
				button_explore.localPosition = localPoss[2];
			}else {
				button_explore.localPosition = localPoss[1];
			}
			button_combat.localPosition = localPoss[2];
		}

        // Plays the star animation after returning from combat. The cached info must be for this
        // level, have a lower Num than now, and have a Num no higher than Pass3. A star is
        // animated only when Num lands exactly on a threshold. The cache is cleared either way, so
        // the animation is not repeated.
        if (Singleton<CombatManager>.instance.cacheLevelInfo != null && Singleton<CombatManager>.instance.cacheLevelInfo.ID == mLi.ID 
             && Singleton<CombatManager>.instance.cacheLevelInfo.Num < mLi.Num && Singleton<CombatManager>.instance.cacheLevelInfo.Num < mLd.Pass3+1) 
		{
            GameObject target = null;
            GameObject targetlight = null;
            if (mLi.Num == mLd.Pass1)
            {
                target = sprite_star1.gameObject;
                targetlight = sprite_light1.gameObject;
            }
            else if (mLi.Num == mLd.Pass2)
            {
                target = sprite_star2.gameObject;
                targetlight = sprite_light2.gameObject;
            }
            else if (mLi.Num == mLd.Pass3)
            {
                target = sprite_star3.gameObject;
                targetlight = sprite_light3.gameObject;
            }

            if (target!=null)
            {
                StarEffectShow(target, targetlight);
            }
			Singleton<CombatManager>.instance.cacheLevelInfo = null;
		}
	}

    /// <summary>
    /// Snaps star and glow to scale 1, then grows the glow back to its original scale over 3 s.
    /// Meanwhile the star doubles its scale and turns to 270 degrees over 2 s. After a 2 s delay it
    /// shrinks back to its original scale and turns to 0 over 1 s.
    /// </summary>
    void StarEffectShow(GameObject target, GameObject targetlight)
    {
        Vector3 scale = target.transform.localScale;
        Vector3 scalelight = targetlight.transform.localScale;
        target.transform.localScale = new Vector3(1f,1f,1f);
        targetlight.transform.localScale = new Vector3(1f, 1f, 1f);
        iTween.ScaleTo(targetlight, iTween.Hash("scale", scalelight, "time", 3f, "easetype", iTween.EaseType.linear));
        iTween.ScaleTo(target, iTween.Hash("scale", scale * 2f, "time", 2f, "easetype", iTween.EaseType.linear));
        iTween.ScaleTo(target, iTween.Hash("scale", scale, "time", 1f, "delay", 2f, "easetype", iTween.EaseType.linear));
        iTween.RotateTo(target, iTween.Hash("z", 270, "time", 2f, "easetype", iTween.EaseType.linear));
        iTween.RotateTo(target, iTween.Hash("z", 0, "time", 1f, "delay", 2f, "easetype", iTween.EaseType.linear));
    }

	//战斗
	void OnClickCombat() {

        if(!Window<MainMonoBehavior>.instance.CheckCardGroup()){
            return;
        }

		// A strength below 2 opens the no-strength tip, whose callback runs
		// AutoStrengthShow.OnAddStrength.
		if (Singleton<UserInfoManager>.instance.strengthInfo.Strength < 2) {
			Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nostrengthtips, ()=>{AutoStrengthShow.OnAddStrength();});
			return;
		}

		Window<DataLoadingWnd>.instance.Show ();
		// DataLoadingWnd is hidden in both branches. On success Button_level.ifclick is reset and
		// the combat trigger and isLevel are set. CombatManager is then initialised from the reply
		// data and given the level data and progress before Global.OnLoadCombat switches to
		// combat.
		Client.ExecuteEx(new CombatInitRequest((SmartInt)mLd.ID), delegate(string err, Response response) {
			if (string.IsNullOrEmpty(response.error)) {
				Window<DataLoadingWnd>.instance.Hide ();
                Button_level.ifclick = false;
                Singleton<UserInfoManager>.instance.combatTrigger = CombatTrigger.Level;
				LevelInfoWnd.isLevel = true;
				Singleton<CombatManager>.instance.Init(response.data);
				Singleton<CombatManager>.instance.levelData = mLd;
				Singleton<CombatManager>.instance.levelInfo = mLi;
				// Saved so Init can later compare it with refreshed progress and animate a newly
				// earned star.
				Singleton<CombatManager>.instance.cacheLevelInfo = mLi;
				Global.OnLoadCombat();
			}else {
				Window<DataLoadingWnd>.instance.Hide ();
				Window<SystemInfoWnd>.instance.Open(response.error);
			}
		});
	}

	//探索
	void OnClickExplore() {
		// Blocks repeat taps while exploreing is set; an error reply clears it.
		if (exploreing) return;

        if(!Window<MainMonoBehavior>.instance.CheckCardGroup()){
            return;
        }

		if (Singleton<UserInfoManager>.instance.strengthInfo.Strength < 2) {
			Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nostrengthtips, ()=>{AutoStrengthShow.OnAddStrength();});
			return;
		}

		Window<DataLoadingWnd>.instance.Show ();
		exploreing = true;
		Client.ExecuteEx(new LevelExploreRequest((SmartInt)mLd.ID), delegate(string err, Response response) {
			if (string.IsNullOrEmpty(response.error)) {
				// On success, user info and strength are refreshed and the parsed reward opens
				// CombatRewardWnd, whose close callback runs the upgrade check.
				Window<MainMonoBehavior>.instance.UpdateUserInfo ();
				Window<MainMonoBehavior>.instance.UpdateUserStrength ();
				Debug.Log(response.data);
				RewardDto data = response.Parse<RewardDto>();
				Window<CombatRewardWnd>.instance.Open(data, ()=>{Window<UpgradeRewardWnd>.instance.CheckUpgrade();});
			}else {
				Window<SystemInfoWnd>.instance.Open(response.error);
				exploreing = false;
			}
			Window<DataLoadingWnd>.instance.Hide();
		});
	}

	// 返回
	void OnClickBack() {
		// Clears the shared SayWnd info and the level button click flag before sliding out.
		SayWnd.mSayInfo = null;
        Button_level.ifclick = false;
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
	}

	void OnClickBaoXiang() {
		// Blocks repeat opens until CardListShowWnd calls back.
		if (onClickBaoxiang) 
			return;
		onClickBaoxiang = true;
		Window<CardListShowWnd>.instance.Open(Exchange.GetIDs(mLd.CompleteReward), delegate {
			onClickBaoxiang = false;
		});
	}
}
