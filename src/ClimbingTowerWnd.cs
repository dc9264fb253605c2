/*
 * Runs the climbing-tower board screen, which lays the stage's route tiles out on a grid, places a
 * marker on the current tile and moves it by server-supplied dice rolls. Opening reads the shared
 * CTManager state, builds the board and starts the GameBegin coroutine. MyDice.OnClick leads to
 * GetDice, then Dui, which plays the dice animation. When that animation ends, SetStep hands the
 * roll to the marker. Paid actions (chosen rolls, extra dice, resets) follow one pattern: check
 * diamonds, confirm in a dialog, send a request, then update the locally cached counters only on
 * success. SmartInt stores each number split across four fields among random bits.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Singleton board window; Window&lt;ClimbingTowerWnd&gt;.instance is also how MyDice reaches it to
/// fetch and apply rolls.
/// </summary>
public class ClimbingTowerWnd  : Window<ClimbingTowerWnd> {

	public UIDraggablePanel draggablePanel_tower;
	public UIGrid grid;
	public ClimbingTowerMaster masterBox;
	public  MyDice dice;
	public	UILabel label_freedice;//免费骰子
	public UILabel label_freecdice;//免费骰子
	private	SmartInt row;//行数量
	private	CTData mCTData;
	/// <summary>
	/// Format string with {0} for the diamond price of a chosen roll; adddiceSay and resetFeeSay
	/// take the price the same way.
	/// </summary>
	public string usecdiceSay;
	public string adddiceSay;
	public string resetFeeSay;
	public string freeResetSay;

	private List<ClimbingTowerBox>	mAllCTbs = new List<ClimbingTowerBox>();//所有格子
	/// <summary>
	/// Route tiles whose type is not 6, in route order; the server's boss indices and CurDiceCount
	/// both index into this list rather than mAllCTbs.
	/// </summary>
	private List<ClimbingTowerBox>	mBossCTbs = new List<ClimbingTowerBox>();//boss格子

	public	 bool	isopen;
	/// <summary>
	/// Set while an AddDice purchase is in flight so a second click cannot start another one.
	/// </summary>
	private bool addingDice;
	
	public override void OnAwkae()
	{
		base.OnAwkae();
		// Default row count, held as a SmartInt.
		row = 8;
    }

    public override void vOnDestroy()
    {
        base.vOnDestroy();
    }

	private void Start()
	{
		masterBox.gameObject.SetActive (false);
	}

	public IEnumerator DelayOpen()
	{
		yield return new WaitForSeconds (0.2f);
		Open ();
	}

	public void DiceVisable(bool visable)
	{
		dice.diceAnimation.gameObject.SetActive (visable);
	}

	/// <summary>
	/// isopen, the sound and the dice are set before the guards, so they take effect even when
	/// there is no game info or the run has already finished.
	/// </summary>
	public void Open()
	{
		isopen = true;
		SoundManager.Singleton.PlaySound(new string[] { "pata1", "pata2" });
		DiceVisable (true);
		if (Singleton<CTManager>.instance.ctGameInfo == null)
		{
			return;
		}
		// A finished run opens the result and map windows instead of building the board.
		if (!CheckCTResult()) {
			return;
		}
		UIHelper.TweenPlay (gameObject,AnimationOrTween.Direction.Reverse);
		Window<MainWnd>.instance.Close();

		UIHelper.TweenPlay (Window<ClimbingTowerMapWnd>.instance.gameObject,AnimationOrTween.Direction.Forward);

		mCTData = Singleton<CTManager>.instance.currentCTData;
		InitAll ();
	}
	
	/// <summary>
	/// Called from Open after mCTData is set; it refills both tile lists from scratch and then
	/// starts GameBegin.
	/// </summary>
	private void InitAll()
	{
		mAllCTbs.Clear ();
		mBossCTbs.Clear ();
		grid.maxPerLine = (int)mCTData.Line;
		//创建所有格子
		for(int i = 0; i < mCTData.Route.Count; i++)
		{
			CTRoute tile = mCTData.Route[i];
			// The quotient of Num by Line, scaled by cellHeight, gives the x position, and the
			// remainder, scaled by negative cellWidth, gives y. Consecutive numbers therefore run
			// down a column of Line tiles before moving across.
			float x = tile.Num / (int)mCTData.Line  *	grid.cellHeight ;
			float y = tile.Num % (int)mCTData.Line * -grid.cellWidth;

			ClimbingTowerBox tower = ClimbingTowerBox.Create();
			tower.name = i.ToString("D4");
			tower.index = i;
			tower.type = tile.Type;
			tower.transform.parent = grid.transform;
			tower.transform.localPosition = new Vector3 (x,y,0);
			tower.transform.localRotation = Quaternion.identity;
			tower.transform.localScale = Vector3.one;
			mAllCTbs.Add(tower);
			// Tiles of type 6 stay on the board but are left out of the list the marker and bosses
			// are placed on.
			if(tower.type != 6)
			{
				mBossCTbs.Add(tower);
			}
		}
		//裙子格子
		for(int i = 0; i < mCTData.Robe.Count; i++)
		{
			CTRoute tile = mCTData.Robe[i];
			float x = tile.Num / (int)mCTData.Line  *	grid.cellHeight ;
			float y = tile.Num % (int)mCTData.Line * -grid.cellWidth;
			ClimbingTowerBox robe = ClimbingTowerBox.Create();
			robe.name = i.ToString("D4");
			robe.index = i;
			robe.type = tile.Type;
			robe.transform.parent = grid.transform;
			robe.transform.localPosition = new Vector3 (x,y,0);
			robe.transform.localScale = Vector3.one;
			// Robe tiles are appended after all route tiles; the nextBox chain runs through the
			// route only, so the last route tile gets no nextBox.
			mAllCTbs.Add(robe);
		}
		
		for(int i = 0; i < mAllCTbs.Count; i++)
		{
			if(i + 1 < mCTData.Route.Count)
			{
				mAllCTbs[i].nextBox = mAllCTbs[i + 1];
				mAllCTbs[i].upBox = mAllCTbs[i];
			}
		}
		StartCoroutine (GameBegin ());
	}


	/// <summary>
	/// Rolling stays disabled until the marker is placed, 1.1 s after the board is built; the short
	/// first wait lets the new tiles exist before the grid repositions.
	/// </summary>
	IEnumerator GameBegin()
	{
		if (Singleton<CTManager>.instance.ctGameInfo == null) {
			yield break;
		}
		yield return new WaitForSeconds(0.1f);
		grid.repositionNow = true;
		mAllCTbs [0].sprite_boss.gameObject.SetActive (true);
		mAllCTbs [0].sprite_boss.transform.localScale = new Vector3 (133,86,1);
		mAllCTbs [0].sprite_boss.transform.localPosition = new Vector3 (0,-55,-1);
		//设置boss位置  item.Index 服务器boss开始序号
		foreach (CTBossIndex item in Singleton<CTManager>.instance.ctGameInfo.BossIndexs) {
			// Each boss entry's Index picks a tile in mBossCTbs, not in the full tile list.
			mBossCTbs[(int)item.Index].ID = item.ID;
		}

		UpdateDice ();
		UpdateFreeCDice ();
		yield return new WaitForSeconds(1f);
		masterBox.gameObject.SetActive (true);
		masterBox.transform.parent = 	grid.transform;
		// The marker starts on the tile at position CurDiceCount - 1 of the non-type-6 route list,
		// so a count of 5 places it on the fifth such tile.
		ClimbingTowerBox startBox = mBossCTbs [(int)Singleton<CTManager>.instance.ctGameInfo.CurDiceCount - 1];

		if (startBox == null || startBox.gameObject == null) {
			yield break;
		}
		masterBox.transform.localPosition = startBox.transform.localPosition;
		masterBox.currentBox = startBox;
		masterBox.currentBox.sprite_bg.color = new Color (1,1,0.7f);
		dice.canDice = true;
		ScreenTo (startBox.transform.localPosition , 8);
	}


	/// <summary>
	/// The run counts as over once the accumulated roll total reaches the number of route tiles;
	/// for example, 30 tiles and a total of 30 ends it.
	/// </summary>
	private bool CheckCTResult()
	{
	
        if ((int)Singleton<CTManager>.instance.ctGameInfo.CurDiceCount >= Singleton<CTManager>.instance.currentCTData.Route.Count)
        {
            Window<ClimbingTowerOverWnd>.instance.Open(Singleton<CTManager>.instance.Win);
            Window<ClimbingTowerMapWnd>.instance.Open();
			return false;
        }
		
		return true;
	}
	public void OnClickBack()
    {
		
		UIHelper.TweenPlay (gameObject,AnimationOrTween.Direction.Forward);
        Window<ClimbingTowerMapWnd>.instance.Open();
		masterBox.gameObject.SetActive (false);
		// The marker is moved back under the window before the grid children are destroyed, so it
		// survives the teardown and can be reused.
		masterBox.transform.parent = 	transform;
		foreach(Transform item in grid.transform)
		{
			Destroy (item.gameObject);
		}
		draggablePanel_tower.ResetPosition ();
		DiceVisable (false);
		isopen = false;
	}

	//break 重置关卡
	private void CTReset()
	{
		if(Singleton<CTManager>.instance.ctGameInfo.FreeResect <=0)
		{//检查钻石
			if (Singleton<UserInfoManager>.instance.userInfo.Masonry < mCTData.ResetFee)
			{
				Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi, () => {
					Window<StoreWnd>.instance.OpenRecharge ();
				});
				return;
			}
		}

		
		Window<DataLoadingWnd>.instance.Show ();
		string tips = Singleton<CTManager>.instance.ctGameInfo.FreeResect > 0 ? freeResetSay : resetFeeSay;
		// The loading overlay is already shown, so both the confirm path and the cancel callback
		// must hide it.
		Window<SystemInfoWnd>.instance.Open (string.Format(tips, mCTData.ResetFee.ToString()), () => {
			Client.ExecuteEx (new ResetCTRequest (mCTData.ID), (err, response) => {
				if (!string.IsNullOrEmpty (response.error)) {
					Window<SystemInfoWnd>.instance.Open (response.error);
				}
				else {
					masterBox.gameObject.SetActive (false);
					masterBox.transform.parent = 	transform;
					foreach(Transform item in grid.transform)
					{
						Destroy (item.gameObject);
					}
					Debug.Log (response.data);
					// The free-reset check reads the old game info, because the replacement from
					// the response is stored only after the deduction.
					if(Singleton<CTManager>.instance.ctGameInfo.FreeResect <=0)
					{//检查钻石
						Singleton<UserInfoManager>.instance.userInfo.Masonry -= mCTData.ResetFee;
					}
					Singleton<CTManager>.instance.ctGameInfo = response.Parse<CTGameInfo> ();
					Open ();
				}
				Window<DataLoadingWnd>.instance.Hide ();
			});
			
		}, () => {
			Window<DataLoadingWnd>.instance.Hide ();
		});

	}


	/// <summary>
	/// Scrolls the tower panel toward a tile position; only the computed x offset is passed to
	/// SpringPanel.
	/// </summary>
	public void ScreenTo(Vector3 pos,float strength)
	{
		// The visible width minus three cells is the widest x a tile can reach before the panel
		// scrolls.
		float maxx = (draggablePanel_tower.panel.clipRange.z / grid.cellWidth - 3) * grid.cellWidth;
		float maxy = (draggablePanel_tower.panel.clipRange.w / grid.cellHeight - 1) * grid.cellHeight;

		float x = Mathf.Abs(pos.x);
		float y = Mathf.Abs(pos.y);

		Debug.Log("x:" + x + "maxx:" + maxx);
		Debug.Log("y:" + y + "maxy:" + maxy);

		if (x > maxx)
		{
			// The scroll is the overflow as a negative offset; with an 800-wide clip and 100-wide
			// cells, maxx is 500, so a tile at x 700 scrolls the panel to -200.
			x = maxx - x;
		}
		else
		{
			x = 0;
		}

		if (y > maxy)
		{
			y = maxy;
		}
		else if (y <= 0)
		{
			y = 0;
		}
		else
		{
			y =  y - grid.cellHeight;
		}
		SpringPanel.Begin(draggablePanel_tower.gameObject,new Vector3(x,0,0),strength);

	}

	//更新骰子数量
	private void UpdateDice()
	{
		// cacheText holds the label's format string, with {0} taking the remaining dice count.
		label_freedice.text = string.Format( label_freedice.cacheText, Singleton<CTManager>.instance.ctGameInfo.Dice);
	}

	//更新免费骰子数量
	private void UpdateFreeCDice()
	{
		label_freecdice.text = string.Format( label_freecdice.cacheText, Singleton<CTManager>.instance.ctGameInfo.FreeCDice);
	}

	/// <summary>
	/// The server picks the roll and returns it as the response text. The local dice count drops
	/// only on success, and an error re-enables the dice that MyDice.OnClick disabled.
	/// </summary>
	public	void GetDice()
	{
		Client.ExecuteEx(new GetCTDiceRequest(), (err, response) =>
		{
			if(string.IsNullOrEmpty(response.error))
			{

				Debug.Log(response.data);
				Singleton<CTManager>.instance.ctGameInfo.Dice -= 1;
				dice.Dui(int.Parse(response.data));
			}
			else
			{
				Window<SystemInfoWnd>.instance.Open(response.error);
				dice.canDice = true;
			}

		});
	}

	//使用投掷骰子结果
	public	void SetStep(SmartInt step)
	{
		Debug.Log ("step : " + step.ToString ());
		Singleton<CTManager>.instance.ctGameInfo.CurDiceCount += step;
		UpdateDice ();
		dice.canDice = false;
		masterBox.SetStep (step);
	}

	public void MoveComplete()
	{
		dice.canDice = true;
	}

	/// <summary>
	/// Rolls a chosen number, using a free chosen roll when one is left or else paying diamonds.
	/// canDice doubles as a lock and is restored on every path that does not go on to animate a
	/// roll.
	/// </summary>
	private void	UseCDice(SmartInt num)
	{
		if (!Window<MainMonoBehavior>.instance.CheckCardGroup())
		{
			return;
		}
		if (Singleton<UserInfoManager>.instance.strengthInfo.Strength < 2) {
			Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nostrengthtips,() => {
				AutoStrengthShow.OnAddStrength ();
			});
			return;
		}
		if (!dice.canDice)
		{
			return;
		}
		dice.canDice = false;
		//每次使用骰子判断总数不能超过关卡定义的骰子数量
		if(Singleton<CTManager>.instance.ctGameInfo.CurDiceCount + num > Singleton<CTManager>.instance.currentCTData.Route.Count)
		{
			// Caps the roll at the tiles left; with 30 route tiles, a total of 27 and a request
			// for 5, num becomes 3.
			num = Singleton<CTManager>.instance.currentCTData.Route.Count - (int)Singleton<CTManager>.instance.ctGameInfo.CurDiceCount;
		}
		if(Singleton<CTManager>.instance.ctGameInfo.FreeCDice > 0)
		{
			Window<DataLoadingWnd>.instance.Show ();
			Client.ExecuteEx ( new UseCDiceRequest(num), (err,response) => {
				if(!string.IsNullOrEmpty(response.error))
				{
					UnityEngine.MonoBehaviour.print(response.error);
					dice.canDice = true;
					Window<SystemInfoWnd>.instance.Open(response.error);
				}
				else
				{
					UnityEngine.MonoBehaviour.print(response.data);
					Singleton<CTManager>.instance.ctGameInfo.FreeCDice -= 1;
					UpdateFreeCDice();
					dice.Dui(num);
				}
				Window<DataLoadingWnd>.instance.Hide ();
			});

		}
		else
		{
			// Price tiers depend on chosen rolls already bought: 50 for the first two, 100 for the
			// next two, then 150, so a CDice of 3 costs 100.
			SmartInt price = 150;
			if(Singleton<CTManager>.instance.ctGameInfo.CDice < 2)
			{
				price = 50;
			}
			else if(Singleton<CTManager>.instance.ctGameInfo.CDice < 4)
			{
				price = 100;
			}
			if(Singleton<UserInfoManager>.instance.userInfo.Masonry < price)
			{
				dice.canDice = true;
				Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi, () => {
					Window<StoreWnd>.instance.OpenRecharge();
				});
				return;
			}
			// The loading overlay goes up before the confirm dialog, so the cancel callback has to
			// hide it and re-enable the dice.
			Window<DataLoadingWnd>.instance.Show ();
			Window<SystemInfoWnd>.instance.Open (string.Format(usecdiceSay,price.ToString()), () => {
				Client.ExecuteEx ( new UseCDiceRequest(num), (err,response) => {
					if(!string.IsNullOrEmpty(response.error))
					{
						dice.canDice = true;
						Window<SystemInfoWnd>.instance.Open(response.error);
					}
					else
					{
						Singleton<UserInfoManager>.instance.userInfo.Masonry	-= price;
						Singleton<CTManager>.instance.ctGameInfo.CDice += 1;
						dice.Dui(num);
					}
					Window<DataLoadingWnd>.instance.Hide ();
				});
			}, () => {
				dice.canDice = true;
				Window<DataLoadingWnd>.instance.Hide ();
			});
		}
	}
	/// <summary>
	/// One-argument wrappers for each face, so a parameterless handler can request each value.
	/// </summary>
	private void UseCDice1() {UseCDice (1);}
	private void UseCDice2() {UseCDice (2);}
	private void UseCDice3() {UseCDice (3);}
	private void UseCDice4() {UseCDice (4);}
	private void UseCDice5() {UseCDice (5);}
	private void UseCDice6() {UseCDice (6);}

	
	/// <summary>
	/// Buys one normal die, with the same 50/100/150 tiers keyed on NDice. On success it updates
	/// the dice label and refreshes the main window's tip badge.
	/// </summary>
	private void AddDice()
	{
		SmartInt price = 150;
		if(Singleton<CTManager>.instance.ctGameInfo.NDice < 2)
		{
			price = 50;
		}
		else if(Singleton<CTManager>.instance.ctGameInfo.NDice < 4)
		{
			price = 100;
		}
		if(Singleton<UserInfoManager>.instance.userInfo.Masonry < price)
		{
			Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi, () => {
				Window<StoreWnd>.instance.OpenRecharge();
			});
			return;
		}
		// The diamond check runs before this guard, so a click during a pending purchase can still
		// show the recharge prompt.
		if (addingDice) {
			return;
		}
		addingDice = true;
		Window<DataLoadingWnd>.instance.Show ();
		Window<SystemInfoWnd>.instance.Open (string.Format(adddiceSay,price.ToString()), () => {
         
			Client.ExecuteEx ( new AddDiceRequest(), (err,response) => {
				if(!string.IsNullOrEmpty(response.error))
				{
					Window<SystemInfoWnd>.instance.Open(response.error);
				}
				else
				{
					Singleton<UserInfoManager>.instance.userInfo.Masonry	-= price;
					Singleton<CTManager>.instance.ctGameInfo.Dice += 1;
					Singleton<CTManager>.instance.ctGameInfo.NDice += 1;
					UpdateDice();
					UpdateTowerTips();
				}
				addingDice = false;
				Window<DataLoadingWnd>.instance.Hide ();
			});
			
		}, () => {
			addingDice = false;
			Window<DataLoadingWnd>.instance.Hide ();
		});
	}

	/// <summary>
	/// The server answers with a tip count as text: zero hides the main window's tip badge, any
	/// other integer shows it, and non-numeric text is ignored.
	/// </summary>
	public	void UpdateTowerTips()
	{
		Client.ExecuteEx ( new GetCtTipsRequest(), (err,response) => {
			if(!string.IsNullOrEmpty(response.error))
			{
				Debug.Log(response.error);
                Window<SystemInfoWnd>.instance.Open(response.error);
			}
			else
			{
				string data =response.data;
				Debug.Log(data);
				int tips = 0;
				if(int.TryParse (data,out tips)) {
					if(Window<MainWnd>.instance.autoTips != null){
						if (tips == 0) {
							Window<MainWnd>.instance.autoTips.gameObject.SetActive (false);
						} else {
							Window<MainWnd>.instance.autoTips.ShowTips (tips);
							Window<MainWnd>.instance.autoTips.gameObject.SetActive (true);
						}
					}
				}
			}
		});

	}
}
/// <summary>
/// Dice button and animation; canDice is the gate the window opens and closes around each roll.
/// </summary>
public class MyDice : MonoBehaviour {
	public	Animation	diceAnimation;
	public bool canDice = false;
	/// <summary>
	/// Clicks are refused without at least 2 strength, while a roll is animating, or while the
	/// window has rolling disabled. canDice is cleared before the request so repeated clicks cannot
	/// send more.
	/// </summary>
	private	void OnClick()
	{
		if (Singleton<UserInfoManager>.instance.strengthInfo.Strength < 2) {
			Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nostrengthtips,() => {
				AutoStrengthShow.OnAddStrength ();
			});
			return;
		}
		if(!diceing )
		{
			if(canDice)
			{
				if (!Window<MainMonoBehavior>.instance.CheckCardGroup())
				{
					return;
				}
				canDice = false;
				Window<ClimbingTowerWnd>.instance.GetDice();
			}
		}
	}
	
	private bool diceing = false;
	private SmartInt mDiceNum;
	/// <summary>
	/// Ignored while a roll is still animating. The clip played is named "saizi-" plus the rolled
	/// number, and the result is applied after the state's time value plus 2.5 s.
	/// </summary>
	public void Dui(SmartInt num)
	{
		if(!diceing)
		{
			mDiceNum = num;
			diceing = true;
			string name = "saizi-" + num;
			diceAnimation.CrossFade(name);
			float time = diceAnimation[name].time;
			Invoke("PlayAnimationOver",time + 2.5f);
		
		}
	}
	
	private void PlayAnimationOver()
	{
		Window<ClimbingTowerWnd>.instance.SetStep (mDiceNum);
		diceing = false;
	}
}
/// <summary>
/// Integer held as four ints. Each int keeps some of the value's bits under a shared random mask,
/// and random bits fill the rest, so no field holds the plain number.
/// </summary>
public struct SmartInt
{
    private int Int0, Int1, Int2, Int3;

	/// <summary>
	/// Masks are built lazily on first construction and shared by every SmartInt. Each Init call
	/// assigns each of the 32 bits to one of the four masks, and it repeats until Mask[0] has at
	/// least one bit.
	/// </summary>
	public	SmartInt(int value) {
		if(Mask[0] == 0) {
			while(Mask[0] == 0)
				Init();
		}
		
        // Random noise is kept only outside each field's mask, so the masked positions are free
        // for the value's bits.
        Int0 = UnityEngine.Random.Range(int.MinValue, int.MaxValue) & ~Mask[0];
		Int1 = UnityEngine.Random.Range(int.MinValue, int.MaxValue) & ~Mask[1];
		Int2 = UnityEngine.Random.Range(int.MinValue, int.MaxValue) & ~Mask[2];
		Int3 = UnityEngine.Random.Range(int.MinValue, int.MaxValue) & ~Mask[3];
		
        Int0 |= value & Mask[0];
		Int1 |= value & Mask[1];
		Int2 |= value & Mask[2];
		Int3 |= value & Mask[3];
    }
	
	static int[] Mask = new int[4];
    static void Init()
    {
		for(int i = 0; i < 32; ++i)
		{
			Mask[UnityEngine.Random.Range(0, 100) % 4] |= (1 << (i & 31));
		}
	}
	public override string ToString()
	{
		return ((int)this).ToString();
	}
	// Equal when the numbers are, whatever the noise bits, so lists of SmartInt find their items.
	public override bool Equals(object obj)
	{
		return obj is SmartInt && (int)this == (int)(SmartInt)obj;
	}
	public override int GetHashCode()
	{
		return ((int)this).GetHashCode();
	}
	/// <summary>
	/// Decoding keeps each field's masked bits and ORs them together; a default SmartInt with all
	/// fields zero decodes to 0.
	/// </summary>
	public static implicit operator int(SmartInt value)
    {
		
        return value.Int0 & Mask[0] | value.Int1 & Mask[1] | value.Int2 & Mask[2] | value.Int3 & Mask[3];
    }

	
    public static implicit operator SmartInt(int value)
    {
        return new SmartInt((int)value);
    }
	
    /// <summary>
    /// Decodes, adds one, and re-encodes with fresh noise, so the stored fields change even though
    /// the number moves by only one.
    /// </summary>
    public static SmartInt operator ++(SmartInt value)
    {
        return new SmartInt((int)value + 1);
    }

    public static SmartInt operator --(SmartInt value)
    {
        return new SmartInt((int)value - 1);
    }
}

public class BufferEffect : MonoBehaviour
{
    /// <summary>
    /// Loads the named prefab from Resources, instantiates it and returns its BufferEffect
    /// component.
    /// </summary>
    public static BufferEffect Create(string name)
    {
        GameObject go = Instantiate(Resources.Load(name)) as GameObject;
        return go.GetComponent<BufferEffect>();
    }

}

public class DamageShow : MonoBehaviour
{
	public UILabel label_subhp;
	/// <summary>
	/// Spawns a floating number under parent; positive values are drawn green, all others keep the
	/// prefab's colour.
	/// </summary>
	public static void Show(Transform parent,Vector3 pos,SmartInt damage)
	{
		GameObject go = Instantiate(Resources.Load("DamageShow")) as GameObject;
		go.transform.parent = parent;
		go.transform.localPosition = pos;
		go.transform.localScale = new Vector3(20,20,1);
		DamageShow damageShow = go.GetComponent<DamageShow>();
		damageShow.label_subhp.text = damage.ToString();
		if((int)damage > 0)
		{
			damageShow.label_subhp.color = Color.green;
		}
	}

	/// <summary>
	/// Grows from scale 70 down to the 20 set in Show over 0.8 s, rises 60 local units over 1 s,
	/// then destroys itself in OnComplete.
	/// </summary>
	void Start ()
	{
		iTween.ScaleFrom (gameObject, iTween.Hash(
		    "scale",new Vector3(70,70,1),
			"time",0.8f,
			"easetype",iTween.EaseType.linear));
		
		iTween.MoveTo(gameObject,iTween.Hash(
		    "position",new Vector3(transform.localPosition.x,transform.localPosition.y + 60,1),
		    "time",1f,
		    "islocal",true,
			"oncomplete","OnComplete",
		    "easetype",iTween.EaseType.linear));
	}

	void OnComplete()
	{
		Destroy (gameObject);
	}
}

/// <summary>
/// Makes a horizontal grid panel give depth to the item under the clip while dragging and snap to
/// whole items when dragging stops.
/// </summary>
public class DragPanelEffect : MonoBehaviour
{
	public UIDraggablePanel drag;
	public UIGrid grid;
	public float maxZ = 0;
	private int currentNum = 0;
	private float currentPercent = 0;


	void OnDragFinished()
	{
		if (enabled) RestrictWithinSelectedItem();
	}

	void OnDragMove()
	{
		int count = grid.transform.GetChildCount ();
		if (count < 1) {
			return;
		}
		Vector4 clipRange = drag.panel.clipRange;
		// The clip's x in cell widths gives the item index and the fraction past it; with 200-wide
		// cells and x 450, currentNum is 2 and currentPercent 0.25.
		float scrolledCells = clipRange.x / grid.cellWidth;
		currentNum = (int)scrolledCells;
		Debug.Log ("currentNum:" + currentNum);
		currentPercent = scrolledCells - currentNum;// 当前偏移百分比
		Debug.Log ("currentPercent:" + currentPercent);
		// Dragged before the first item or past the last, no item is under the clip.
		if (currentNum < 0 || currentNum >= count) {
			return;
		}
		if(currentPercent > 0)
		{
			Transform currentTransform = grid.transform.GetChild (currentNum);
			int nextNum = currentNum + 1;
			Transform nextTransform = nextNum < count ? grid.transform.GetChild (nextNum) : null;
			// The current item recedes as it scrolls away and the next one comes forward: at 0.25,
			// z is -0.75 maxZ here and -0.25 maxZ for the next item.
			float z = -maxZ * (1 - currentPercent);
			float x = 0;
			if (currentPercent > 0.1f) {
				x = grid.cellWidth * currentNum - grid.cellWidth * currentPercent;		
			} else {
				x = currentTransform.localPosition.x;
			}

			currentTransform.localPosition = new Vector3 ( x ,currentTransform.localPosition.y,z);
			if (nextTransform != null) {
				float nextZ = -maxZ * currentPercent;
				float nextX = grid.cellWidth * nextNum + grid.cellWidth/2 * currentPercent;
				nextTransform.localPosition = new Vector3(nextX,nextTransform.localPosition.y,nextZ);
			}
		}
		else
		{
			Transform currentTransform = grid.transform.GetChild (currentNum);
			float z = -maxZ;
			float x = grid.cellWidth * currentNum + grid.cellWidth/2;
			currentTransform.localPosition = new Vector3 ( x,currentTransform.localPosition.y,z);
		}


	
	}
	
	/// <summary>
	/// Hooks the drag callbacks and snaps right away; with nothing dragged yet, currentNum and
	/// currentPercent are 0, so it snaps to the first item.
	/// </summary>
	void Start ()
	{
		drag.onDragFinished = OnDragFinished;
		drag.onDragMove = OnDragMove;
		RestrictWithinSelectedItem();
	}

	
	/// <summary>
	/// Rounds to the next item only past 0.4 of a cell, so at currentNum 2 and 0.25 the panel
	/// springs to x -2 × cellWidth with strength 10.
	/// </summary>
	public void RestrictWithinSelectedItem ()
	{
		if(currentNum < 0)
		{
			currentNum = 0;
		}
		int newNum = currentPercent > 0.4f ? currentNum + 1 : currentNum;
		Vector3 pos = new Vector3 (newNum * -grid.cellWidth, drag.panel.transform.localPosition.y, drag.panel.transform.localPosition.z);
		SpringPanel.Begin(drag.gameObject, pos,10);
	}
}
