/*
 * A hub window. DelayOpen waits 0.2 seconds, closes MainWnd and shows this window. The buttons
 * open RankWnd or start the melee load, and Back hides this window and reopens MainWnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public class SportsWnd : Window<SportsWnd>
    {
        void Start() { 
        
        }

        /// <summary>
        /// Set just before the melee load, and nothing here sets it back to false.
        /// </summary>
        public static bool isIntoMeleeWnd = false;        
        /// <summary>
        /// Has to be started with StartCoroutine to run its delay.
        /// </summary>
        public IEnumerator DelayOpen()
        {
            yield return new WaitForSeconds(0.2f);
            Window<MainWnd>.instance.Close();
            Open();
        }

        
        void OnClickOpenRankWnd() {
            Window<RankWnd>.instance.Open();
        }

        void OnClickOpenMeleeWnd() {
            isIntoMeleeWnd = true;
            Global.OnLoadMelee();
        }



        public void Open()
        {
            UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        }

        void OnClickBack()
        {
            UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
            Window<MainWnd>.instance.Open();
        }
    }
