/*
 * A role-select window that keeps the chosen side in the bool sex, where true means the man
 * button. Each button click sets sex and lights only its own highlight sprite. SetDisable switches
 * every child collider at once.
 */
using UnityEngine;

	public class RoleSelectWnd : Window<RoleSelectWnd>
	{
        public GameObject button_selectman;
        public GameObject button_selectgirl;
        public UISprite sprite_light_man;
        public UISprite sprite_light_gril;

		// Use this for initialization
		void Start ()
		{
            // Each button routes OnClick to OnClickMan or OnClickGirl; SetSex sends OnClick to the
            // button so the highlight matches the stored sex.
            UIHelper.Register(button_selectman).onClick = go => OnClickMan();
            UIHelper.Register(button_selectgirl).onClick = go => OnClickGirl();
            SetSex(sex);
		}

        /// <summary>
        /// true selects the man button and is the default before Start applies it.
        /// </summary>
        public bool sex = true;
        void OnClickMan() {
            sex = true;
            sprite_light_man.enabled = true;
            sprite_light_gril.enabled = false;
        }
        void OnClickGirl() {
            sex = false;
            sprite_light_man.enabled = false;
            sprite_light_gril.enabled = true;
        }

        /// <summary>
        /// The parameter shadows the field. The field changes only when the sent OnClick reaches
        /// the handler registered in Start.
        /// </summary>
        public void SetSex(bool sex) {
            if (sex)
            {
                button_selectman.SendMessage("OnClick");
            }
            else {
                button_selectgirl.SendMessage("OnClick");
            }
        }


        Collider[] colliders;
        /// <summary>
        /// Colliders, including inactive ones, are collected once on the first call, so children
        /// added later are not affected. The argument is written straight to enabled, so true turns
        /// colliders on.
        /// </summary>
        public void SetDisable(bool disable) {
            if (colliders == null)
            {
                colliders = GetComponentsInChildren<Collider>(true);
            }
            foreach (var item in colliders)
            {
                item.enabled = disable;
            }
        }

	}
