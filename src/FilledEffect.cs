/*
 * Counts a label and a fill sprite toward a target value over several frames, and shows queued
 * damage numbers. Init resets the shown value and sets the maximum, and Add queues more change
 * along with a damage number. Update moves the shown value one step per frame and pops one queued
 * number every 15th frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class FilledEffect : MonoBehaviour
{
    #region Fields
    private float mNum = 0;
    private float mNumMax = 0;
    /// <summary>
    /// Change still to be shown; a positive value counts up and a negative one counts down.
    /// </summary>
    private int diffNum = 0;
    private int step;
    #endregion
	
	private List<int> damagelist = new List<int>();
	
    #region UI
    public UILabel label_text;
    public UISprite sprite;
    #endregion

    #region UnityAPI
    private void Update()
    {
		if(damagelist.Count > 0 && Time.frameCount%15 == 0)
		{
			int damage = damagelist[0];
			damagelist.RemoveAt(0);
			DamageShow.Show(transform,new Vector3(20,-30,0),damage);
		}
        if (diffNum != 0)
        {
            // Step size grows with the remaining gap, e.g. a gap of 250 moves 10 per frame, and a
            // gap above 10000 finishes in one frame.
            int gap = Mathf.Abs(diffNum);
            if (gap <= 10)
            {
                step = 1;
            }
            else if (gap <= 100)
            {
                step = 5;
            }
            else if (gap <= 1000)
            {
                step = 10;
            }
            else if (gap <= 2000)
            {
                step = 50;
            }else if(gap <= 10000)
            {
				step = 200;
			}
            else
            {
                step = gap;
            }
            if (diffNum < 0)
            {
                step = -step;
            }
            diffNum = diffNum - step;
            mNum += step;
            label_text.text = string.Format(label_text.cacheText, mNum);
            sprite.fillAmount = mNum / mNumMax;
        }
    }
    #endregion

    #region Methods
    public void Init( SmartInt num, SmartInt max)
    {
        mNum = 0;
        mNumMax = max;
        // Added to any change still pending, so counting restarts from 0 toward num plus whatever
        // was left.
        diffNum += num;
    }
    public void Add( SmartInt num)
    {
        diffNum += num;
		damagelist.Add((int)num);
    }
    #endregion
}
