/*
 * Full-screen loading cover. Start reads the delay from the static screenFadeIndelay string, then
 * Update fades panel1, panel2 and the sprite fill from opaque to clear. When the fade ends,
 * Complete disables the panels and the collider. Hide starts the reverse fade, and
 * Global.OnLoadingLeave runs once the cover is fully opaque again.
 */
using UnityEngine;

public class LoadingWnd : Window<LoadingWnd> {
	public UIPanel panel1;
	public UIPanel panel2;
	public UISprite sprite_pai;
	private float mScreenFadeIndelay;
	private bool isHide;
	private bool isShow = true;
	private UILabel mTiptext;
	public static string screenFadeIndelay;

	public override void OnAwkae () {
		base.OnAwkae ();
		collider.enabled = true;
	}

	void Start() {
		// A null or unparsable string leaves the delay at 0, so fading starts on the first frame.
		float.TryParse (screenFadeIndelay, out  mScreenFadeIndelay);
		Show ();
	}

	void Update () {
		if (isShow) {
			mScreenFadeIndelay -= Time.deltaTime;
			if (mScreenFadeIndelay <= 0 && panel1.alpha > 0f) {
				// Alpha drops by one unit per second; with a delay of "0.5", the cover is gone
				// about 1.5 s after Start.
				panel1.alpha -= Time.deltaTime;
				panel2.alpha = panel1.alpha;
				sprite_pai.fillAmount = panel1.alpha;
				if (panel1.alpha <= 0f) {
					Complete();
				}
			}
		}
		// Once alpha reaches 1 this condition fails, so OnLoadingLeave runs on a single frame.
		if (isHide && panel1.alpha < 1f) {
			panel1.alpha += Time.deltaTime;
			panel2.alpha = panel1.alpha;
			sprite_pai.fillAmount = panel1.alpha;
			if (mTiptext != null) {
				mTiptext.alpha = panel1.alpha;
			}
			if (panel1.alpha >= 1){
				Global.OnLoadingLeave();
			}
		}
	}

	public void Show() {
		panel1.enabled = true;
		panel2.enabled = true;
		if (mTiptext != null) {
			mTiptext.enabled = true;
		}
		isShow = true;
	}

	public void Hide() {
		panel1.enabled = true;
		panel2.enabled = true;
		if (mTiptext != null) {
			mTiptext.enabled = true;
		}
		isHide = true;
	}

	private void Complete() {
		isShow = false;
		panel1.enabled = false;
		panel2.enabled = false;
		// Disabling the collider lets clicks reach the UI behind the cover.
		collider.enabled = false;
		if (mTiptext != null) {
			mTiptext.enabled = false;
		}
	}
}
