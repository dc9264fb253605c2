/*
 * Drives the WordBoss window and its ranking rows. Open shows the window and, after 0.3 seconds,
 * requests boss info; the reply fills the kill, total and HP labels and picks which challenge
 * button shows. While open, the info is fetched again every 600 frames. Each challenge handler
 * checks its fee against the player's stock before IntoCombat asks the server to start combat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One ranking row: Hide blanks both labels, and Show fills the name and kill count.
/// </summary>
public class WordBossRankItem : MonoBehaviour
{
	public UILabel lable_name;
	public UILabel label_kill;

	public void Hide()
	{
		lable_name.text = string.Empty;
		label_kill.text = string.Empty;
	}

	public void Show(string name, int kill)
	{
		lable_name.text = name;
		label_kill.text = kill.ToString();
	}
}
public class WordBossWnd : Window<WordBossWnd>
{
	public UILabel label_kill;
	public UILabel label_totalkill;
	public UILabel label_bosshp;
	public UILabel label_tili;
	public UILabel label_zuanshi;
	public WordBossRankItem[] wbris;
	public GameObject button_tili;
	public GameObject button_zuanshi;
	public UICheckbox checkbos_jinri;
	public UICheckbox checkbos_zong;
	public string bossdiesay;

	/// <summary>
	/// Ranking entry parsed from the reply; n is shown as the name and k as the kill count.
	/// </summary>
	private class WordBossRank
	{
		public int s { get; set; }
		public int k { get; set; }
		public string n { get; set; }
	}

	private class WordBossInfo
	{
		public List<WordBossRank> TopTen { get; set; }
		public List<WordBossRank> TotalTopTen { get; set; }
		public string Description { get; set; }
		public int InitHp { get; set; }
		public int Hp { get; set; }
		public int TotalKill { get; set; }
		public int Kill { get; set; }
		public int JoinFee { get; set; }
		public int AgainFee { get; set; }
	}

	/// <summary>
	/// Set true when combat starts from this window; this file never sets it back.
	/// </summary>
	public static bool isWordBossInto = false; 
	
	private WordBossInfo bossInfo;

	private bool isOpen;


	// Use this for initialization
	void Start()
	{
		// Both challenge buttons stay hidden until InitAll has info to choose one.
		UIHelper.SetActive(button_tili, false);
		UIHelper.SetActive(button_zuanshi, false);
	}


	void LateUpdate() {
		if (Time.frameCount % 600 == 0) {
			if( isOpen )
				StartCoroutine(IOpen());
		}
	}


	public IEnumerator DelayOpen()
	{
		yield return new WaitForSeconds( 0.5f );
		Open();
	}

	public void Open()
	{
		UIHelper.TweenPlay( gameObject, AnimationOrTween.Direction.Reverse );
		isOpen = true;
		StartCoroutine( IOpen() );
	}

	void OnClickBack()
	{
		isOpen = false;
		UIHelper.TweenPlay( gameObject, AnimationOrTween.Direction.Forward );
	}

	IEnumerator IOpen()
	{
		yield return new WaitForSeconds( 0.3f );
		// A window closed during the delay sends no request.
		if( !isOpen ) yield break;
		Client.ExecuteEx( new GetWordBossInfoRequest(),
		delegate( string err, Response response )
		{
			if( string.IsNullOrEmpty( response.error ) )
			{
				Debug.Log( "GetWordBossInfoRequest " + response.data );
				bossInfo = response.Parse<WordBossInfo>();
				InitAll();
			}
			else
			{
				Window<SystemInfoWnd>.instance.Open( response.error );
			}
		} );
	}

	private void InitAll()
	{
		if( bossInfo != null )
		{
			label_kill.text = string.Format( label_kill.cacheText, bossInfo.Kill.ToString() );
			label_totalkill.text = string.Format( label_totalkill.cacheText, bossInfo.TotalKill.ToString() );
			label_bosshp.text = string.Format( label_bosshp.cacheText, bossInfo.Hp + "/" + bossInfo.InitHp );


			// A positive AgainFee shows only button_zuanshi, priced at AgainFee. Otherwise only
			// button_tili shows, priced at JoinFee, so one challenge button is visible at a time.
			if( bossInfo.AgainFee > 0 )
			{
				UIHelper.SetActive( button_tili, false );
				UIHelper.SetActive( button_zuanshi, true );
				label_zuanshi.text = bossInfo.AgainFee.ToString();
			}
			else
			{
				UIHelper.SetActive( button_tili, true );
				UIHelper.SetActive( button_zuanshi, false );
				label_tili.text = bossInfo.JoinFee.ToString();
			}

			// Sends the checkbox an OnClick message, as if clicked, whenever it is active.
			if( checkbos_jinri != null && checkbos_jinri.gameObject.activeSelf )
			{
				checkbos_jinri.SendMessage( "OnClick" );
			}
		}
	}

	void OnClickShowJiri()
	{
		if( bossInfo == null )
			return;

		if( bossInfo.TopTen != null )
		{
			// Rows past the list's length are blanked: with 10 rows and 3 entries, rows 0 to 2
			// show and rows 3 to 9 clear. A null list leaves the rows as they were.
			for( int i = 0; i < wbris.Length; i++ )
			{
				if( i < bossInfo.TopTen.Count )
				{
					wbris[i].Show( bossInfo.TopTen[i].n, bossInfo.TopTen[i].k );
				}
				else
				{
					wbris[i].Hide();
				}
			}
		}
	}

	void OnClickShowZong()
	{
		if( bossInfo == null )
			return;
		if( bossInfo.TotalTopTen != null )
		{
			for( int i = 0; i < wbris.Length; i++ )
			{
				if( i < bossInfo.TotalTopTen.Count )
				{
					wbris[i].Show( bossInfo.TotalTopTen[i].n, bossInfo.TotalTopTen[i].k );
				}
				else
				{
					wbris[i].Hide();
				}
			}
		}
	}

	void OnClickShuoMing()
	{
		if( bossInfo == null )
			return;
		Window<InfoWnd>.instance.Open( bossInfo.Description );
	}

	void OnClickTiliTiaoZhan()
	{
		// Proceeds only when AgainFee is zero or less, matching the visible button_tili, and when
		// the card group check passes.
		if( bossInfo == null || bossInfo.AgainFee > 0 )
			return;
		if ( !Window<MainMonoBehavior>.instance.CheckCardGroup() ) return;

		// Too little strength opens a message whose callback adds strength, and no combat starts.
		if( Singleton<UserInfoManager>.instance.strengthInfo.Strength < bossInfo.JoinFee )
		{
			Window<SystemInfoWnd>.instance.Open( Window<MainMonoBehavior>.instance.nostrengthtips, delegate()
			{
				AutoStrengthShow.OnAddStrength();
			} );
			return;
		}
		IntoCombat();
	}

	void OnClickZuanshiTiaoZhan()
	{
		if( bossInfo == null || bossInfo.AgainFee <= 0 )
			return;

		// With less Masonry than AgainFee, the message's callback opens recharge instead.
		if( Singleton<UserInfoManager>.instance.userInfo.Masonry < bossInfo.AgainFee )
		{
			Window<SystemInfoWnd>.instance.Open( Window<MainMonoBehavior>.instance.nozuanshi, delegate()
			{
				Window<StoreWnd>.instance.OpenRecharge();
			} );
			return;
		}
		IntoCombat();
	}

	void IntoCombat()
	{
		// Uses the Hp from the last fetched info, so a dead boss shows bossdiesay without a
		// request.
		if( bossInfo.Hp <= 0 )
		{
			Window<SystemInfoWnd>.instance.Open( bossdiesay );
			return;
		}
		Window<DataLoadingWnd>.instance.Show();
		Client.ExecuteEx( new WordBossCombatInitRequest(), delegate( string err, Response response )
		{
			if( string.IsNullOrEmpty( response.error ) )
			{
				Singleton<CombatManager>.instance.Init( response.data );
				isWordBossInto = true;
				Global.OnLoadCombat();
				Debug.Log("==========in  fuben   ===================");
			}
			else
			{
				// Only the failure path hides the loading window here; on success it stays up
				// while combat loads.
				Window<DataLoadingWnd>.instance.Hide();
				Window<SystemInfoWnd>.instance.Open( response.error );
			}
		} );
	}
}
