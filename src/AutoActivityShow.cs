/*
 * Shows a banner for the static ActivityInfo. Awake parks the object off-screen at x 2000. Once
 * other code sets the static isDo, every LateUpdate moves it back to its prefab position and fills
 * the name, icon and background.
 */
using UnityEngine;

public class AutoActivityShow : MonoBehaviour {

    public UILabel lab;

    public UISprite labbg;

    public UISprite icon;

    public static ActivityInfo info = null;

    public static bool isDo = false;
    Vector3 shownPosition;

    void Awake()
    {
        shownPosition = gameObject.transform.localPosition;
        gameObject.transform.localPosition = new Vector3(2000, 100, 10);

    }

	void LateUpdate () 
    {
        if (!isDo)
        {
            return;
        }

        if (isDo)
        {
            gameObject.transform.localPosition = shownPosition;
            lab.text = info.Name;
            // The background width is 50 plus 20 per name character, so a 4-character name gives
            // 130.
            labbg.transform.localScale = new Vector3(50 + 20f * info.Name.Length, 40, 1);

            icon.spriteName = info.Icon.Name;
            icon.atlas = Singleton<AtlasPool>.instance.GetAtlas(info.Icon.Atlas);
        }
           
	}
}
