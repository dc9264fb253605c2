using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gauge that counts its number toward a target in steps each frame and shows queued damage
/// pop-ups.
/// </summary>
public class FilledEffect : MonoBehaviour
{
    #region Fields
    private float mNum = 0;
    private float mNumMax = 0;
    private int diffNum = 0;
    private int temp;
    #endregion
	
	private List<int> damagelist = new List<int>();
	
    #region UI
    public UILabel label_text;
    public UISprite sprite;
    #endregion

    #region UnityAPI
    private void Update()
    {
		// Releases one queued damage pop-up every 15 frames so rapid hits do not overlap.
		if(damagelist.Count > 0 && Time.frameCount%15 == 0)
		{
			int v = damagelist[0];
			damagelist.RemoveAt(0);
			DamageShow.Show(transform,new Vector3(20,-30,0),v);
		}
        if (diffNum != 0)
        {
            // Step size grows with the remaining gap, so large totals finish in a bounded number
            // of frames; above 10000 the rest lands in one step.
            int v = Mathf.Abs(diffNum);
            if (v <= 10)
            {
                temp = 1;
            }
            else if (v <= 100)
            {
                temp = 5;
            }
            else if (v <= 1000)
            {
                temp = 10;
            }
            else if (v <= 2000)
            {
                temp = 50;
            }else if(v <= 10000)
            {
				temp = 200;
			}
            else
            {
                temp = v;
            }
            if (diffNum < 0)
            {
                temp = -temp;
            }
            diffNum = diffNum - temp;
            mNum += temp;
            label_text.text = string.Format(label_text.cacheText, mNum);
            // mNumMax of zero, from Add before Init, gives an infinite or NaN fill.
            sprite.fillAmount = mNum / mNumMax;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Resets the shown value but adds to any pending difference rather than replacing it.
    /// </summary>
    public void Init( SmartInt num, SmartInt max)
    {
        mNum = 0;
        mNumMax = max;
        diffNum += num;
    }
    public void Add( SmartInt num)
    {
        diffNum += num;
		damagelist.Add((int)num);
    }
    #endregion
}
