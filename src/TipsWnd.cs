/*
 * A short tip: Open shows the text for 2 seconds and then hides it. While one tip is up, further
 * Open calls are dropped rather than queued.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public class TipsWnd : Window<TipsWnd>
    {
        public UILabel label_info;
        bool opened=false;
        public void Open(string str) {
            if (opened)
            {
                return;
            }
            opened = true;
            label_info.text = str;
            StartCoroutine(DelayOpen());
        }

        IEnumerator DelayOpen() {
            UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
            yield return new WaitForSeconds(2);
            UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
            // opened stays true for 0.3 seconds after hiding begins, so a tip arriving then is
            // also dropped.
            yield return new WaitForSeconds(0.3f);
            opened = false;
        }
    }
