/*
 * Runs one battle stage. Awake and Start load the mob, army and wave tables from CSV resources,
 * copy the current stage's wave into a working _Regen, count every enemy of that wave and its
 * follow-up rush waves, and fill a pool of inactive prefabs. Update moves m_state from BReady to
 * BRun, then fills army cooldowns, accrues bread points, spawns enemies on the wave interval,
 * swaps in the next rush wave, and starts the clear sequence once no mobs remain. Button presses
 * arrive through OnClickButtonUp by button name. Kills, headquarter damage and pickups are
 * reported through die_actor, set_damage_home and taking_item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameRuns : GameBasic
{
	/// <summary>
	/// Phase of the battle held in the static m_state; Update acts only in BReady, BRun and
	/// BGameClear.
	/// </summary>
	public enum GameState
	{
		BReady = 0,
		BRun,
		BPause,
		BFailed,
		BGameClear
	}
	/// <summary>
	/// Used as the stage cap in onClickClearFailedNext and as the fixed reward multiplier in hard
	/// mode.
	/// </summary>
	const int LAST_WAVE = 50;
	/// <summary>
	/// Serial number handed to each created unit. create_enemy and create_army advance it twice per
	/// unit and wrap it back to 11 at 20000.
	/// </summary>
	static int	m_enemycount = 11;

	/// <summary>
	/// Static so other objects can read the phase; Awake resets it to BReady for each battle.
	/// </summary>
	public static GameState 		m_state = GameState.BReady;
	/// <summary>
	/// Filled in Start with every object tagged "touchException" and cleared in OnDestroy.
	/// </summary>
	public static List<GameObject>	m_touchexception;
	/// <summary>
	/// Set when a rush wave starts and cleared by didEndOffWithAni.
	/// </summary>
	public static GameObject		m_offwith;
	/// <summary>
	/// These are 1 while a clone of army 04, 06, 07 or 09 exists in the scene, else 0. Update
	/// refreshes them each BRun frame and will not show a summon button for those kinds while one
	/// is alive.
	/// </summary>
	public static int				m_no4Enable;
	public static int				m_no6Enable;
	public static int				m_no7Enable;
	public static int				m_no9Enable;

	/// <summary>
	/// Pool used by find_charobj: an inactive entry with a matching name is reused, otherwise a new
	/// instance is added.
	/// </summary>
	public static List<GameObject>	m_prefabs;
	public AudioClip[]				m_snd;
	public AudioSource				m_bgm;
	public AudioClip[]				m_bgmclip;

	public UIImageButton[]			m_butCreateArmys;
	public UILabel					m_labelBreadLv;
	public UILabel					m_labelBreadPoint;
	public UISlider[]				m_sliderArmys;
	public UIPanel[]				m_panels;
	public UISprite[]				m_gageBack;
	public UISlider[]				m_gageSlider;
	public UIAnchor					m_upgradebread;
	public UISlider[]				m_sliderSkills;
	public UIImageButton[]			m_butSkills;
	public UIImageButton			m_butUpgradeBread;
	public UISprite					m_sound_on;
	public UISprite					m_music_on;
	public UILabel					m_labelFailedCollected;
	public UILabel[]				m_labelSuccess;
	public GameObject[]				m_headquarter;
	public UISprite					m_heroarrive;
	public UILabel					m_txtEnemyPer;
	public UILabel					m_txtWave;
	public UISprite					m_wavespr;

	/// <summary>
	/// Indexed by army kind (selected army number minus one): bread cost per summon, and seconds to
	/// refill the summon cooldown. Kind 0 costs 5 bread and recharges in 3 s.
	/// </summary>
	int[] 		m_spendOfBread 			= {   5,	10,		15,		10,		20,		30,		40,		55,		45,		65 };
	float[] 	m_speedOfGageArmy 		= { 3.0f,	4.0f,	4.5f,	5.0f,	6.0f,	5.5f,	7.0f,	7.0f,	6.0f,	7.0f };
	/// <summary>
	/// Indexed by bread level 0 to 3: the point cap at that level and the points spent to move up.
	/// At level 0 the cap is 50 and an upgrade costs 30.
	/// </summary>
	int[]       m_breadmaxpoint			= {  50,	75,		100,	125 };
	int[]       m_breaduppoint			= {  30,	50,		70,		100 };
	/// <summary>
	/// Seconds to charge a skill gauge, indexed by selected skill number minus one.
	/// </summary>
	float[] 	m_speedOfGageSkill 		= { 8.0f,  10.0f,  18.0f,  23.0f,  30.0f,  45.0f };

	int 		m_housechp;
	int 		m_housemhp;
	Vector3		_housepos 				= new Vector3( 50f, 1670f, 0f );
	/// <summary>
	/// Set to 1 once the hero countdown starts, so it runs at most once per battle.
	/// </summary>
	int			m_heroappear;
	int 		m_mobkillcount = 0;
	int 		m_mobtotalcount = 0;
	/// <summary>
	/// Queue of 1-based m_regens row numbers for follow-up waves, consumed from the front.
	/// </summary>
	List<int>	m_rushno = new List<int>();
	int			m_maxPointBread;
	int			m_cPointBread;
	float		m_cPointBreadTimer;
	/// <summary>
	/// Seconds per bread point, 40 / cap, so an empty bar fills in about 40 s. Level 0 gives 40/50
	/// = 0.8 s.
	/// </summary>
	float		m_maxPointBreadTime;
	/// <summary>
	/// Grows only while every wave is spent and no Mob exists; past 3 s the stage is cleared.
	/// </summary>
	float		m_clearwaittimer;

	/// <summary>
	/// Row 0 holds elapsed time and row 1 the required cooldown for each of the five summon slots.
	/// </summary>
	float[,]	m_timerCreateArmys 		= new float[2,5];
	float[]		m_timer_skillgage 		= new float[2];
	/// <summary>
	/// Pulse timer per skill button, running from 1 down to 0 after the gauge fills.
	/// </summary>
	float[]		m_timer_skillbutscale 	= new float[2];
	/// <summary>
	/// Static tables loaded once per process and indexed by kind in create_enemy and create_army.
	/// </summary>
	public static List<_Mob> m_mobs 	= new List<_Mob>();
	public static List<_Mob> m_arms 	= new List<_Mob>();
	/// <summary>
	/// m_cTotalGold is all gold from this battle, including the clear bonus; m_takeGold counts coin
	/// pickups only.
	/// </summary>
	int      	m_cTotalGold			= 0;
	int      	m_takeGold				= 0;			
	float		m_defaulttimer;
	/// <summary>
	/// Awake sets this to 10, so the first spawn happens on the first BRun frame whenever the wave
	/// interval is under 10 s.
	/// </summary>
	float		m_mobtimer;
	/// <summary>
	/// 4 s countdown set by set_gameclear when several armies play their victory; Update then sends
	/// set_gameclear to the player.
	/// </summary>
	float		m_cleartimer;
	float		m_check_addwartimer;
	float		m_timer_heroarrive;
	/// <summary>
	/// Working copy of the current wave. Its arrays list is drained as enemies spawn, so the shared
	/// m_regens entries stay intact.
	/// </summary>
	_Regen		m_regen;
	int			m_breadLv;
	GameObject	m_player;
	/// <summary>
	/// All waves for the difficulty, indexed by stage number and by rush number minus one.
	/// </summary>
	public static List<_Regen> m_regens	= new List<_Regen>();
	/// <summary>
	/// Time the wave label has been shown; LateUpdate starts fading it after 3 s.
	/// </summary>
	float		_wavewaittime;
	
	void OnApplicationFocus( bool focus )
	{
	}
	
	/// <summary>
	/// Prepares state before any Start runs. The tables must be loaded here because create_enemy
	/// and create_army index them by kind.
	/// </summary>
	void Awake()
	{
		m_prefabs = new List<GameObject>();

		m_no4Enable = GameObject.Find( define.Instance.isPadMode() ? "army04@2x(Clone)" : "army04(Clone)" ) != null ? 1 : 0;
		m_no6Enable = GameObject.Find( define.Instance.isPadMode() ? "army06@2x(Clone)" : "army06(Clone)" ) != null ? 1 : 0;
		m_no7Enable = GameObject.Find( define.Instance.isPadMode() ? "army07@2x(Clone)" : "army07(Clone)" ) != null ? 1 : 0;
		m_no9Enable = GameObject.Find( define.Instance.isPadMode() ? "army09@2x(Clone)" : "army09(Clone)" ) != null ? 1 : 0;

		m_state 		= GameState.BReady;
		m_mobtimer 		= 10f;

		define.Instance.read_option();
		define.Instance.read_information();

		m_player = GameObject.Find( "Player" );

		// Slots whose army number is 0 keep zero timers. Start hides their slider, so Update never
		// fills them.
		for( int i = 0 ; i < 5 ; i++ )
		{
			if( define._selected_army[i] > 0 )
			{
				m_timerCreateArmys[0,i] = 0;
				m_timerCreateArmys[1,i] =  m_speedOfGageArmy[define._selected_army[i]-1];
			}
		}
		
		// The stored head level is 1-based and is clamped so 0 also starts at bread level 0. A
		// stored 2 gives level 1: cap 75 and 40/75 ≈ 0.53 s per point.
		m_breadLv = define._headLv[3]-1;
		if( m_breadLv < 0 ) m_breadLv = 0;
		
		m_maxPointBread = m_breadmaxpoint[m_breadLv];
		m_maxPointBreadTime = 40.0f / m_maxPointBread;
		m_housechp = m_housemhp = GameRoom.get_pointHead( define._headLv[0] );

		// The label shows the 0-based stage number as 1-based.
		m_txtWave.text = "" + (define._stageno+1);

		read_monsterinfo( m_mobs );
		read_armysinfo( m_arms );
	}
	/// <summary>
	/// Drops the static references to scene objects so they do not outlive this scene. The data
	/// tables are kept.
	/// </summary>
	void OnDestroy()
	{	
		m_touchexception = null;
		m_offwith = null;
		m_prefabs = null;
	}
	
	// Use this for initialization
	void Start()
	{
		define.Instance.PlayBGM( m_bgm );

		// Rebuilt each battle, because OnDestroy nulls it.
		m_touchexception = new List<GameObject>();
		var go = GameObject.FindGameObjectsWithTag( "touchException" );
		foreach( var o in go )
			m_touchexception.Add( o );
		
		for( int i = 0 ; i < 5 ; i++ )
			m_panels[i].transform.localScale = new Vector3( define.ratiox, define.ratioy, 1f );

		// Only the gauge for the current bread level is used. onClickUpgradeBread hides it and
		// shows the next one.
		m_gageSlider[m_breadLv].sliderValue = 0f;
		
		NGUITools.SetActive( m_upgradebread.gameObject, false );
		NGUITools.SetActive( m_butUpgradeBread.gameObject, false );

		set_labeltext();
		
		// A fresh _Regen is needed because copy_regen appends to arrays rather than replacing it.
		m_regen = null;
		m_regen = new _Regen();
		read_regeninfos( m_regens );
		copy_regen( m_regens[define._stageno], m_regen );

		// The total counts the stage's enemies plus one for a boss, then each rush wave the same
		// way. For example, 20 enemies with a boss plus one rush wave of 15 without gives 36.
		m_mobtotalcount += m_regen.arrays.Count;
		if( m_regen.boss > 0 )
			m_mobtotalcount++;

		for( int i = 0 ; i < 3 ; i++ )
		{
			// Rush numbers are 1-based; 0 means no rush wave in that slot.
			if( m_regen.rushno[i] > 0 )
			{
				m_rushno.Add( m_regen.rushno[i] );
				
				_Regen a = new _Regen();
				copy_regen( m_regens[m_regen.rushno[i]-1], a );
				m_mobtotalcount += a.arrays.Count;
				if( a.boss > 0 )
					m_mobtotalcount++;
				a = null;
			}
		}
		
		for( int i = 0 ; i < 5 ; i++ )
		{
			m_sliderArmys[i].sliderValue = 0;
			// Every summon button starts hidden; Update shows it once the cooldown and the bread
			// allow.
			NGUITools.SetActive( m_butCreateArmys[i].gameObject, false );
			if( define._selected_army[i] > 0 )
			{
				//army00_1 army00 army00_2 army00_3
				string namestr 		= define.Instance.get_namemode( string.Format( "army{0:00}_2", define._selected_army[i] ) );
				string highlightstr = define.Instance.get_namemode( string.Format( "army{0:00}_3", define._selected_army[i] ) );
				define.Instance.set_image_NGUIImageButton( m_butCreateArmys[i], namestr, highlightstr );
				UISprite sprite 	= m_sliderArmys[i].GetComponentInChildren<UISprite>();
				sprite.spriteName	= define.Instance.get_namemode( string.Format( "army{0:00}_1", define._selected_army[i] ) );
				UIFilledSprite spritefill 	= m_sliderArmys[i].GetComponentInChildren<UIFilledSprite>();
				spritefill.spriteName	= namestr;
			}
			else
			{
				NGUITools.SetActive( m_sliderArmys[i].gameObject, false );
			}
		}

		for( int i = 0 ; i < 2 ; i++ )
		{
			UISprite sprite = m_sliderSkills[i].GetComponentInChildren<UISprite>();
			UIFilledSprite spritefill = m_sliderSkills[i].GetComponentInChildren<UIFilledSprite>();
			// The sprite scales read here, before the images are set, are written back in pad
			// mode.
			float sscale = sprite.transform.localScale.x;
			float hscale = sprite.transform.localScale.y;
			m_sliderSkills[i].sliderValue = 0f;
			
			if( define._selected_skill[i] > 0 )
			{
				// Skill art uses the 0-based skill number, unlike the army art above, which uses
				// the 1-based one.
				int idx = define._selected_skill[i]-1;
				define.Instance.set_image_NGUISlider( m_sliderSkills[i], define.Instance.get_namemode( string.Format( "skill{0:00}_1", idx ) ) , define.Instance.get_namemode( string.Format( "skill{0:00}", idx ) ) );
				define.Instance.set_image_NGUIImageButton( m_butSkills[i], define.Instance.get_namemode( string.Format( "skill{0:00}", idx ) ) , define.Instance.get_namemode( string.Format( "skill{0:00}_1", idx ) ) );
			}
			else
			{
				NGUITools.SetActive( m_sliderSkills[i].gameObject, false );
			}
			// The skill button stays hidden until Update fills its gauge.
			NGUITools.SetActive( m_butSkills[i].gameObject, false );
			
			if( define.Instance.isPadMode() )
			{
				sprite.transform.localScale = new Vector3( sscale, hscale, 1f );
				spritefill.transform.localScale = new Vector3( sscale, hscale, 1f );
			}
		}

		NGUITools.SetActive( m_gageBack[m_breadLv].gameObject, true );
		NGUITools.SetActive( m_gageSlider[m_breadLv].gameObject, true );

		// The defencers and the prefab pool are created before the loading screen is stopped.
		setup_defencer();
		prepare_resources();
		AutoFade.Instance.stop_loading();

		m_txtEnemyPer.text = string.Format( "{0}%", (int)(m_mobkillcount * 1.0f / m_mobtotalcount * 100f ) );
	}
	
	/// <summary>
	/// Creates inactive pooled copies of each selected army, the 14 mob prefabs and the two drop
	/// items, so find_charobj can reactivate them. Army prefabs use the 0-based kind, matching
	/// create_army.
	/// </summary>
	void prepare_resources()
	{	
		// selected armys
		for( int i = 0 ; i < 5 ; i++ )
		{
			if( define._selected_army[i] > 0 )
			{
				string pref = define.Instance.get_namemode( string.Format( "prefabs/army{0:00}", define._selected_army[i]-1 ) );
				var go = Instantiate( Resources.Load( pref )) as GameObject;
				go.SetActive( false );
				m_prefabs.Add( go );
			}
		}
		
		// mob (0~12) + boss(13)
		for( int i = 0 ; i < 14 ; i++ )
		{
			
			string pref = define.Instance.get_namemode( string.Format( "prefabs/mob{0:00}", i ) );

			var go = Instantiate( Resources.Load( pref )) as GameObject;
			go.SetActive( false );
			m_prefabs.Add( go );
		}
		
		GameObject go1 = (GameObject)Instantiate( Resources.Load( define.Instance.get_namemode( "prefabs/dropitem_coin" )));
		go1.SetActive( false );
		m_prefabs.Add( go1 );

		GameObject go2 = (GameObject)Instantiate( Resources.Load( define.Instance.get_namemode( "prefabs/dropitem_bread" )));
		go2.SetActive( false );
		m_prefabs.Add( go2 );
	}
	
	/// <summary>
	/// Appends src's spawn list to regen's rather than sharing the list, so draining the copy
	/// leaves src untouched. Both objects need at least three rushno entries.
	/// </summary>
	public static void copy_regen( _Regen src, _Regen regen )
	{
		for( int i = 0 ; i < src.arrays.Count ; i++ )
			regen.arrays.Add( src.arrays[i] );
		
		regen.idx 			= src.idx;
		regen.boss 			= src.boss;
		regen.chpup 		= src.chpup;
		regen.atkup 		= src.atkup;
		regen.rushno[0] 	= src.rushno[0];
		regen.rushno[1] 	= src.rushno[1];
		regen.rushno[2] 	= src.rushno[2];
		regen.totalcount 	= src.totalcount;
		regen.time 			= src.time;
	}
	
	/// <summary>
	/// Places the defencers from the upgrade levels. Slot i appears when _headLv[1] &gt; 2·i: level
	/// 1 gives one, 3 gives two and 7 gives all four. _headLv[2] above 0 and above 2 each add one
	/// defencer initialized with type 1.
	/// </summary>
	void setup_defencer()
	{	
		Vector3[] poss 	= { 
						new Vector3( 578, 1068, 0 ), 
						new Vector3( 533, 1068, 0 ), 
						
						new Vector3( 268, 1075, 0 ), 
						new Vector3( 215, 1075, 0 ) };
		
		for( int i = 0 ; i < 4 ; i++ )
		{
			// Each of the four slots needs two more upgrade levels than the previous one.
			if( define._headLv[1] > i*2 )
			{
				var def = Instantiate( Resources.Load( define.Instance.get_namemode( "prefabs/defencer" ) ), poss[i], Quaternion.identity ) as GameObject;
				def.SendMessage( "initialize", 0, SendMessageOptions.DontRequireReceiver );
				def.SendMessage( "set_depth", 280, SendMessageOptions.DontRequireReceiver );
			}
		}
		
		if( define._headLv[2] > 0 )
		{
			var def = Instantiate( Resources.Load( define.Instance.get_namemode( "prefabs/defencer" ) ), new Vector3( 320, 1606, 0f ), Quaternion.identity ) as GameObject;
			def.SendMessage( "initialize", 1, SendMessageOptions.DontRequireReceiver );
		}
		if( define._headLv[2] > 2 )
		{
			var def = Instantiate( Resources.Load( define.Instance.get_namemode( "prefabs/defencer" ) ), new Vector3( 408, 1070, 0f ), Quaternion.identity ) as GameObject;
			def.SendMessage( "initialize", 1, SendMessageOptions.DontRequireReceiver );
			def.SendMessage( "set_depth", 280, SendMessageOptions.DontRequireReceiver );
		}
	}

	public static void read_monsterinfo( List<_Mob> mobs )
	{
		// The tables are static and loaded only once per process. GameEnding and reset_gameinfo
		// clear the world table when the difficulty changes, so it is read again then.
		if( mobs.Count > 0 ) return;
		
		// Columns are idx, name, speed, range, delay, attack, hp, gold, food, blowed, blowatk. Row
		// i of the list is used as kind i, so the rows must be in kind order.
		TextAsset csvdata = (TextAsset)Resources.Load( "data/mob00" );
		
		string[,] res = CSVReader.SplitCsvGrid( csvdata.text );
		// Reads grid rows 1 through GetUpperBound(1) − 2, which skips the header row and the last
		// two rows of the grid.
		for( int i = 1, iLen = res.GetUpperBound( 1 ) - 1 ; i < iLen ; i++ )
		{
			_Mob mob = new _Mob();
			mob.idx 		= int.Parse( res[0,i] );
			mob.name 		= res[1,i];
			mob.movespeed 	= int.Parse( res[2,i] );
			mob.range 		= int.Parse( res[3,i] );
			mob.delaytime 	= float.Parse( res[4,i] );
			
			mob.atk 		= int.Parse( res[5,i] ) ;
			mob.hp 			= int.Parse( res[6,i] );
			mob.takegold 	= int.Parse( res[7,i] );
			mob.takefood 	= int.Parse( res[8,i] );
			mob.blowed 		= int.Parse( res[9,i] );
			mob.blowatk 	= int.Parse( res[10,i] );
			mobs.Add( mob );
		}
		res = null;
		csvdata = null;
	}
	/// <summary>
	/// Same layout as read_monsterinfo, without the gold and food columns, so blowed and blowatk
	/// come from columns 7 and 8.
	/// </summary>
	public static void read_armysinfo( List<_Mob> arms )
	{
		if( arms.Count > 0 ) return;
		
		TextAsset csvdata = (TextAsset)Resources.Load( "data/army00" );
		
		string[,] res = CSVReader.SplitCsvGrid( csvdata.text );
		for( int i = 1, iLen = res.GetUpperBound( 1 ) - 1 ; i < iLen ; i++ )
		{
			_Mob mob = new _Mob();
			mob.idx 		= int.Parse( res[0,i] );
			mob.name 		= res[1,i];
			mob.movespeed 	= int.Parse( res[2,i] );
			mob.range 		= int.Parse( res[3,i] );
			mob.delaytime 	= float.Parse( res[4,i] );
			
			mob.atk 		= int.Parse( res[5,i] ) ;
			mob.hp 			= int.Parse( res[6,i] );
			mob.blowed 		= int.Parse( res[7,i] );
			mob.blowatk 	= int.Parse( res[8,i] );
			arms.Add( mob );
		}
		res = null;
		csvdata = null;
	}
	
	/// <summary>
	/// Builds one _Regen per CSV row. Column 1 lists "kind=count" pairs joined by '_', each
	/// expanded into repeated entries, so "2=3_5=1" becomes [2,2,2,5]. A row whose list is empty is
	/// not added, which moves every later row down one index.
	/// </summary>
	public static void read_regeninfos( List<_Regen> regens )
	{
		if( regens.Count > 0 ) return;
		
		// The file is chosen by the difficulty at the time of the first load.
		string world = define._hard == 0 ? "data/world" : "data/world_hard";
		TextAsset csvdata = (TextAsset)Resources.Load( world );
		
		string[,] res = CSVReader.SplitCsvGrid( csvdata.text );
		for( int i = 1, iLen = res.GetUpperBound(1)-1 ; i < iLen ; i++ )
		{
			_Regen regen = new _Regen();
			char[] delimiter = new char[] {'_'};
			string[] m = res[1,i].Split( delimiter, StringSplitOptions.RemoveEmptyEntries );
			int len = m.GetLength( 0 );
			if( len > 0 )
			{
				char[] delimiter2 = new char[] {'='};
				for( int k = 0 ; k < len ; k++ )
				{
					string[] spl = m[k].Split( delimiter2, StringSplitOptions.RemoveEmptyEntries );
					int kind = int.Parse( spl[0] );
					int cnt	= int.Parse( spl[1] );
					for( int u = 0 ; u < cnt ; u++ )
						regen.arrays.Add( kind );
				}
				// The stored index is 0-based. totalcount keeps the full list size so Update's 70%
				// and 30% thresholds stay fixed while arrays drains.
				regen.idx		= int.Parse( res[0,i] )-1;
				regen.boss		= int.Parse( res[2,i] );
				regen.chpup		= float.Parse( res[3,i] );
				regen.atkup		= float.Parse( res[4,i] );
				regen.rushno[0]	= int.Parse( res[5,i] );
				regen.rushno[1]	= int.Parse( res[6,i] );
				regen.rushno[2]	= int.Parse( res[7,i] );
				regen.time		= float.Parse( res[8,i] );
				regen.totalcount= regen.arrays.Count;
				regens.Add( regen );
			}
		}
		res = null;
		csvdata = null;
	}
	void set_labeltext()
	{
		m_labelBreadLv.text = string.Format( "{0}", m_breadLv+1 );
		m_labelBreadPoint.text = string.Format( "{0}", m_cPointBread );
	}
	/// <summary>
	/// Draws the headquarter HP bar above _housepos. GUI coordinates start at the top of the screen
	/// while WorldToScreenPoint starts at the bottom, hence screenheight minus pos.y.
	/// </summary>
	void OnGUI()
	{		
		Vector3 pos = GPlayer.m_cameraLayer01.WorldToScreenPoint( _housepos );
		float height = (define.Instance.isPadMode() ? 7.5f : 8f );
		float per = m_housechp*1.0f/m_housemhp;

		float y = define.screenheight-pos.y-84*define.ratioy;
		define.Instance.DrawTextureWithTexCoords( GPlayer.m_texhp, pos.x-28*define.ratiox, y-1, 56*define.ratiox, 				height*define.ratioy, 0, 0, 54, 6 );
		// The fill uses texture row 6 and is 54·per wide; at half health that is 27 units before
		// scaling.
		define.Instance.DrawTextureWithTexCoords( GPlayer.m_texhp, pos.x-27*define.ratiox, y,  54*per*define.ratiox, 6*define.ratioy, 0, 6, 54*per, 6 );
		
		// Covers the screen in black while the loading check is active.
		if( AutoFade.Instance.m_didCheckLoading )
			AutoFade.DrawQuad( Color.black, 1f );
	}

	/// <summary>
	/// Counts a kill and updates the percentage: 9 of 36 shows 25%.
	/// </summary>
	void die_actor(GEnemy bd)
	{
		m_mobkillcount++;
		m_txtEnemyPer.text = string.Format( "{0}%", (int)(m_mobkillcount * 1.0f / m_mobtotalcount * 100f ) );
	}

	/// <summary>
	/// Advances the stage before computing the bonus, so it uses the new number. Clearing stage
	/// index 4 makes _stageno 5, and 30 kills earn 30 × 6 = 180; in hard mode the multiplier is
	/// always 51.
	/// </summary>
	void show_clearwindow()
	{
		define._stageno++;
		// Raises the review prompt when _stageno reaches 9 or 23, if no review is recorded yet.
		if( define._isreview == 0 )
		{
			if( define._stageno == 9 || define._stageno == 23 )
				GameRoom.m_isreview = true;
		}

		define.Instance.set_collider( m_panels[0].gameObject, false );
		define.Instance.set_active_collider( m_panels[3].gameObject, true );

		int rally = define._stageno;
		if( define._hard > 0 ) rally = LAST_WAVE;
		int collected = m_mobkillcount * (rally+1);
		m_cTotalGold += collected;
		
		m_labelSuccess[0].text = "" + collected;
		m_labelSuccess[1].text = string.Format( "{0}", m_takeGold );
		m_labelSuccess[2].text = string.Format( "{0}", m_cTotalGold );
	}
	
	/// <summary>
	/// Only while running, with the headquarter above 0 HP and the player alive. The three
	/// headquarter objects show the intact, damaged (at or below half HP) and destroyed models. At
	/// 0 HP the player object is sent set_gameover.
	/// </summary>
	void set_damage_home( int atk )
	{
		if( m_state == GameState.BRun ) 
		{
			if( m_housechp > 0 )
			{
				play_wave( 52 );
				GPlayer player = m_player.GetComponent<GPlayer>();
				if( player.m_chp > 0 )
				{
					m_housechp -= atk;
					if( m_housechp <= 0 )
					{
						m_headquarter[0].SetActive( false );
						m_headquarter[1].SetActive( false );
						m_headquarter[2].SetActive( true );
						m_housechp = 0;
						m_player.SendMessage( "set_gameover", SendMessageOptions.DontRequireReceiver ); 
					}
					else if( m_housechp <= m_housemhp/2 )
					{
						m_headquarter[0].SetActive( false );
						m_headquarter[1].SetActive( true );
						m_headquarter[2].SetActive( false );
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the rush marker and switches the background music to the second clip.
	/// </summary>
	void didEndOffWithAni()
	{
		m_offwith = null;
		m_bgm.Stop();
		m_bgm.clip = m_bgmclip[1];
		m_bgm.Play();
	}
	
	// Update is called once per frame
	void Update()
	{
		if( m_state == GameState.BReady )
		{
			// Holds the battle in BReady for about one second before running.
			m_defaulttimer += Time.smoothDeltaTime;
			if( m_defaulttimer > 1f )
			{
				m_defaulttimer = 0f;
				m_state = GameState.BRun;
			}
		}
		else if( m_state == GameState.BGameClear )
		{
			// While several armies play their victory, counts down m_cleartimer, then tells the
			// player to show the clear.
			if( m_cleartimer > 0 )
			{
				m_cleartimer -= Time.smoothDeltaTime;
				if( m_cleartimer <= 0 )
				{
					m_cleartimer = 0f;
					m_player.SendMessage( "set_gameclear", SendMessageOptions.DontRequireReceiver );
				}
			}
		}
		else if( m_state == GameState.BRun )
		{
			// Only active sliders fill; the elapsed time is clamped at the cooldown so the ratio
			// tops out at 1.
			for( int i = 0 ; i < 5 ; i++ )
			{
				if( m_sliderArmys[i].gameObject.activeSelf == true )
				{
					m_timerCreateArmys[0,i] += Time.smoothDeltaTime;
					if( m_timerCreateArmys[0,i] >= m_timerCreateArmys[1,i] )
					{
						m_timerCreateArmys[0,i] = m_timerCreateArmys[1,i];
					}
					float per = m_timerCreateArmys[0,i]/m_timerCreateArmys[1,i];
					m_sliderArmys[i].sliderValue = per;
				}
			}

			// Adds one bread point per interval, capped at the level's maximum.
			m_cPointBreadTimer += Time.smoothDeltaTime;
			if( m_cPointBreadTimer > m_maxPointBreadTime )
			{
				m_cPointBread += 1;
				if( m_cPointBread > m_maxPointBread ) m_cPointBread = m_maxPointBread;
				m_cPointBreadTimer = 0f;
				m_labelBreadPoint.text = string.Format( "{0}", m_cPointBread );
			}
			
			float bper = m_cPointBread * 1.0f / m_maxPointBread;
			m_gageSlider[m_breadLv].sliderValue = bper;
						
			m_no4Enable = GameObject.Find( define.Instance.isPadMode() ? "army04@2x(Clone)" : "army04(Clone)" ) != null ? 1 : 0;
			m_no6Enable = GameObject.Find( define.Instance.isPadMode() ? "army06@2x(Clone)" : "army06(Clone)" ) != null ? 1 : 0;
			m_no7Enable = GameObject.Find( define.Instance.isPadMode() ? "army07@2x(Clone)" : "army07(Clone)" ) != null ? 1 : 0;
			m_no9Enable = GameObject.Find( define.Instance.isPadMode() ? "army09@2x(Clone)" : "army09(Clone)" ) != null ? 1 : 0;
			
			for( int i = 0 ; i < 5 ; i++ )
			{
				int kind = define._selected_army[i]-1;
				if( kind >= 0 )
				{
					// A button appears once its cooldown is full and bread covers the cost. Shown
					// buttons are hidden again only by create_army, onClickCreateArmy and
					// onClickUpgradeBread.
					if( m_timerCreateArmys[0,i] >= m_timerCreateArmys[1,i] && m_cPointBread >= m_spendOfBread[kind] )
					{
						if( m_butCreateArmys[i].gameObject.activeSelf == false )
						{
							if( kind == 4 && m_no4Enable > 0 )
								continue;
							if( kind == 6 && m_no6Enable > 0 )
								continue;
							if( kind == 7 && m_no7Enable > 0 )
								continue;
							if( kind == 9 && m_no9Enable > 0 )
								continue;
							NGUITools.SetActive( m_butCreateArmys[i].gameObject, true );
						}
					}
				}
			}

			// Each interval removes a random remaining entry and spawns it. The boss spawns once
			// when fewer than 70% of totalcount remain: with 20 the threshold is 14, so it appears
			// with the spawn that leaves 13, and boss is then zeroed.
			m_mobtimer += Time.smoothDeltaTime;
			if( m_mobtimer > m_regen.time )
			{
				m_mobtimer = 0f;

				if( m_regen.arrays.Count > 0 )
				{
					int n = UnityEngine.Random.Range( 0, m_regen.arrays.Count );
					int kind = m_regen.arrays[n];
					m_regen.arrays.RemoveAt( n );

					create_enemy( kind );
					if( m_regen.arrays.Count < (int)(m_regen.totalcount*0.7f) && m_regen.boss > 0 )
					{
						create_enemy( m_regen.boss );
						m_regen.boss = 0;
					}
				}
			}

			// Every 0.1 s, once the current wave is spent, the next rush wave starts when fewer
			// Mob objects exist than 30% of the current totalcount; 20 gives fewer than 6.
			m_check_addwartimer += Time.smoothDeltaTime;
			if( m_check_addwartimer > 0.1f )
			{
				m_check_addwartimer = 0f;
				
				if( m_regen.arrays.Count < 1  )
				{
					if( m_rushno.Count > 0 )
					{
						GameObject[] bogeys = GameObject.FindGameObjectsWithTag( "Mob" );
						if( bogeys.Length < (int)(m_regen.totalcount*0.3f) )
						{
							m_regen = null;
							m_regen = new _Regen();
				
							int n = m_rushno[0]-1;
							m_rushno.RemoveAt( 0 );
							copy_regen( m_regens[n], m_regen );
				
							m_offwith = (GameObject)Instantiate( Resources.Load( define.Instance.get_namemode( "prefabs/offwith" )));
							define.Instance.PlayWave( audio, m_snd[2] );

							// The first rush in normal mode starts a 15 s hero countdown that
							// LateUpdate handles.
							if( m_heroappear == 0 && define._hard == 0 )
							{
								m_timer_heroarrive = 15f;
								m_heroappear = 1;
							}
						}
					}
				}
			}

			// Shows the upgrade UI below level 3 when bread reaches the upgrade cost, and hides it
			// if bread drops below that cost again.
			if( m_upgradebread.gameObject.activeSelf == false )
			{
				if( m_breadLv < 3 && m_cPointBread >= m_breaduppoint[m_breadLv] )
				{
					NGUITools.SetActive( m_upgradebread.gameObject, true );
					NGUITools.SetActive( m_butUpgradeBread.gameObject, true );
				}
			}
			else
			{
				if( m_cPointBread < m_breaduppoint[m_breadLv] )
				{
					NGUITools.SetActive( m_upgradebread.gameObject, false );
					NGUITools.SetActive( m_butUpgradeBread.gameObject, false );
				}
			}
			
			// The clear needs every wave and rush spent, then 3 s with no Mob in the scene.
			// set_gameclear leaves BRun, so it runs once.
			if( m_regen.arrays.Count == 0 && m_rushno.Count == 0 )
			{
				// bogey count check
				GameObject[] bogeys = GameObject.FindGameObjectsWithTag( "Mob" );
				if( bogeys.Length == 0 )
				{
					m_clearwaittimer += Time.smoothDeltaTime;
					if( m_clearwaittimer > 3.0f )
					{
						m_bgm.Pause();
						set_gameclear();
					}
				}
			}
			
			// Charges each selected skill's gauge up to its fill time. While GPlayer.m_timer_cake
			// is positive, a skill numbered 4 is held at zero. When the gauge is full, the button
			// shows and starts its pulse.
			for( int i = 0 ; i < 2 ; i++ )
			{
				if( define._selected_skill[i] > 0 && m_timer_skillgage[i] < m_speedOfGageSkill[define._selected_skill[i]-1] )
				{
					m_timer_skillgage[i] += Time.smoothDeltaTime;
					if( GPlayer.m_timer_cake > 0f && define._selected_skill[i] == 4 )
						m_timer_skillgage[i] = 0f;
					if( m_timer_skillgage[i] >= m_speedOfGageSkill[define._selected_skill[i]-1] )
					{
						m_timer_skillgage[i] = m_speedOfGageSkill[define._selected_skill[i]-1];
						NGUITools.SetActive( m_butSkills[i].gameObject, true );
						m_timer_skillbutscale[i] = 1f;
					}
					m_sliderSkills[i].sliderValue = m_timer_skillgage[i] / m_speedOfGageSkill[define._selected_skill[i]-1];
				}
				
				if( m_timer_skillbutscale[i] > 0f )
				{
					Vector3 ascale = m_butSkills[i].gameObject.transform.localScale;
					// The timer falls from 1 to 0 at 4 per second, so the button shrinks from 1.3
					// to 1 over a quarter second.
					ascale.y = ascale.x = Mathf.LerpAngle( 1f, 1.3f, m_timer_skillbutscale[i] );
					m_butSkills[i].gameObject.transform.localScale = ascale;
					
					m_timer_skillbutscale[i] -= Time.smoothDeltaTime * 4;
					if( m_timer_skillbutscale[i] <= 0f )
						m_timer_skillbutscale[i] = 0f;
				}
			}
			
			if( m_offwith != null )
			{
			}
		}
		
		// Escape opens the quit alert only when no alert is already open.
		if( AlertWindow.m_alertobject == null && Input.GetKey( KeyCode.Escape ) )
		{
			AlertWindow.create_alertviewWithType( "Are you sure quit?", AlertWindow.AlertType.Alert_GameEnd );
		}
	}

	/// <summary>
	/// Fades the wave label and its sprite 3 s after showing them, at 3.3 alpha per second, then
	/// hides both.
	/// </summary>
	void LateUpdate()
	{
		if( m_txtWave.gameObject.activeSelf == true )
		{
			_wavewaittime += Time.smoothDeltaTime;
			if( _wavewaittime > 3f )
			{
				m_txtWave.alpha -= Time.smoothDeltaTime * 3.3f;
				m_wavespr.alpha = m_txtWave.alpha;
				
				if( m_txtWave.alpha <= 0 )
				{
					m_txtWave.alpha = m_wavespr.alpha = 0;
					NGUITools.SetActive( m_txtWave.gameObject, false );
					NGUITools.SetActive( m_wavespr.gameObject, false );
				}
			}
		}
		
		// The previous value is kept so the hero event fires only on the frame the countdown
		// crosses 3 s, 12 s after it starts. On stages 14, 18 and 30 it summons army 6, 7 or 9
		// free of bread cost and shows the arrival banner until the countdown ends.
		if( m_timer_heroarrive > 0f )
		{
			float t = m_timer_heroarrive;
			m_timer_heroarrive -= Time.smoothDeltaTime;
			if( t > 3f && m_timer_heroarrive <= 3f )
			{
				bool suc = false;
				if( define._stageno == 14 ){ create_army( 6, true ); suc = true; }
				else if( define._stageno == 18 ){ create_army( 7, true ); suc = true; }
				else if( define._stageno == 30 ){ create_army( 9, true ); suc = true; }
				if( suc == true )
					NGUITools.SetActive( m_heroarrive.gameObject, true );
			}
			
			if( m_timer_heroarrive <= 0f )
			{
				m_timer_heroarrive = 0f;
				NGUITools.SetActive( m_heroarrive.gameObject, false );
			}
		}
	}
	
	/// <summary>
	/// Indices past the clip array are ignored.
	/// </summary>
	public void play_wave( int idx )
	{
		if( idx < m_snd.Length )
			define.Instance.PlayWave( audio, m_snd[idx] );
	}
	
	/// <summary>
	/// Strips the first 8 characters, the "prefabs/" prefix, then returns the first inactive pooled
	/// object whose name contains the remainder, reactivated. If none is found, a new active
	/// instance is added to the pool.
	/// </summary>
	public static GameObject find_charobj( string prefabsName ) 
	{
		string prefabname = prefabsName.Substring( 8 );

		foreach( var o in m_prefabs )
		{
			if( o.activeSelf == false && o.name.Contains( prefabname ) )
			{
				o.SetActive( true );
				return o;
			}
		}

        var go = (GameObject)Instantiate( Resources.Load( prefabsName ));
		m_prefabs.Add( go );
		return go;
	}

	/// <summary>
	/// Spawns a mob at 30 units inside the right edge of the landscape, on one of three random y
	/// lanes. Its attack and HP are the table values times the wave multipliers, truncated: hp 100
	/// × chpup 1.5 gives 150.
	/// </summary>
	void create_enemy( int kind )
	{
		string prefabsName = define.Instance.get_namemode( string.Format( "prefabs/mob{0:00}", kind ) );
		int[] points = { 967, 977, 987 };
		GameObject go = find_charobj( prefabsName );
		if( go != null )
		{
			float px = (GPlayer.m_landscapewidth*GPlayer.m_landscape_ratio) - 30;
			GEnemy bd = go.GetComponent<GEnemy>();
			bd.create_enemy( kind, m_enemycount++, new Vector2( px, points[UnityEngine.Random.Range(0,3)] ) );
			bd.m_atk 		= (int)(m_mobs[kind].atk * m_regen.atkup);
			bd.m_chp 		= bd.m_mhp = (int)(m_mobs[kind].hp * m_regen.chpup);
			bd.m_speed 		= m_mobs[kind].movespeed;
			bd.m_blowed 	= m_mobs[kind].blowed;
			bd.m_blowatk 	= m_mobs[kind].blowatk;
			bd.m_range		= m_mobs[kind].range;
			if( ++m_enemycount >= 20000 ) m_enemycount = 11;
		}
	}

	/// <summary>
	/// Spawns an army unit at x 60 on a random lane. Attack and HP come from
	/// GameRoom.get_pointtype2 with the kind's multiplier and the army level, treated as at least
	/// 1. Event summons skip the bread cost.
	/// </summary>
	void create_army( int kind, bool isEvent ) 
	{
		string prefabsName = define.Instance.get_namemode( string.Format( "prefabs/army{0:00}", kind ) );
		int[] points = { 967, 977, 987 };
		float[] multiply = { 1.400f, 1.400f, 1.400f, 1.350f, 1f, 1.3f, 1.3f, 1.27f, 1.2f, 1.1f };
		GameObject go = find_charobj( prefabsName );
		if( go != null )
		{
			int lv = define._armyLv[kind];
			if( lv < 1 ) lv = 1;

			GEnemy bd = go.GetComponent<GEnemy>();
			bd.create_army( kind, m_enemycount++, new Vector2( 60, points[UnityEngine.Random.Range(0,3)] ) );
			bd.m_atk 		= GameRoom.get_pointtype2( m_arms[kind].atk, multiply[kind], lv, 1.1f, 10 );
			bd.m_chp 		= bd.m_mhp = GameRoom.get_pointtype2( m_arms[kind].hp, multiply[kind], lv, 1.1f, 10 );
			bd.m_speed 		= m_arms[kind].movespeed;
			bd.m_range		= m_arms[kind].range;
			bd.m_blowed 	= m_arms[kind].blowed;
			bd.m_blowatk 	= m_arms[kind].blowatk;
			if( ++m_enemycount >= 20000 ) m_enemycount = 11;

			if( !isEvent )
			{
				// After paying, any visible summon button whose cost now exceeds the remaining
				// bread is hidden.
				m_cPointBread -= m_spendOfBread[kind];
				for( int i = 0 ; i < 5 ; i++ )
				{
					if( m_butCreateArmys[i].gameObject.activeSelf == true && 
						m_cPointBread < m_spendOfBread[define._selected_army[i]-1] )
							NGUITools.SetActive( m_butCreateArmys[i].gameObject, false );
				}
			}
		}
	}

    /// <summary>
    /// TrimStart strips leading characters found in "butArmyCreate", and that set holds no digits,
    /// so "butArmyCreate2" leaves "2", slot 2. The slot's cooldown restarts after the summon.
    /// </summary>
    void onClickCreateArmy( string type )
	{
		define.Instance.PlayWave( audio, m_snd[0] );
		string ss = "butArmyCreate";
		string btn  = type.TrimStart( ss.ToCharArray() );
		int id 	= int.Parse( btn );
		int kind = define._selected_army[id] - 1;
		create_army( kind, false );

		m_timerCreateArmys[0,id] = 0;
		NGUITools.SetActive( m_butCreateArmys[id].gameObject, false );
		set_labeltext();
	}

	/// <summary>
	/// With more than one Army-tagged object, each plays its victory and the player's clear waits
	/// for the 4 s countdown in Update; otherwise the player is told at once. The state becomes
	/// BGameClear in both cases.
	/// </summary>
	void set_gameclear()
	{
		GameObject[] armys = GameObject.FindGameObjectsWithTag( "Army" );
		if( armys.Length > 1 )
		{
			m_cleartimer = 4f;
			foreach( var obj in armys )
			{
				obj.SendMessage( "set_victory", SendMessageOptions.DontRequireReceiver );
			}
		}
		else
		{
			m_player.SendMessage( "set_gameclear", SendMessageOptions.DontRequireReceiver ); 
		}
		m_player.SendMessage( "set_idle", SendMessageOptions.DontRequireReceiver ); 
		m_state = GameState.BGameClear;
		play_wave( 41 );
	}

	/// <summary>
	/// Shows the failure panel with the pickup gold and stops Update's running logic by leaving
	/// BRun.
	/// </summary>
	void set_gameover()
	{
		define.Instance.set_collider( m_panels[0].gameObject, false );
		define.Instance.set_active_collider( m_panels[2].gameObject, true );
		m_labelFailedCollected.text = string.Format( "{0}", m_takeGold );
		m_state = GameState.BFailed;
		play_wave( 42 );
	}
	/// <summary>
	/// Type 0 is a coin worth 10 plus the stage number (60 in hard mode), so stage 7 gives 17. Type
	/// 1 adds 2 bread, up to the cap.
	/// </summary>
	void taking_item( int type )
	{
		if( type == 0  )
		{
			int rally = define._stageno;
			if( define._hard > 0 ) rally = LAST_WAVE;
			m_takeGold 	+= 10+rally;
			m_cTotalGold += 10+rally;
		}
		else if( type == 1 )
		{
			m_cPointBread += 2;
			if( m_cPointBread >= m_maxPointBread ) 
				m_cPointBread = m_maxPointBread;
		}
		set_labeltext();
	}

	/// <summary>
	/// Opens the pause panel and freezes game time; onClickStatePause restores it.
	/// </summary>
	void onClickPause()
	{
		define.Instance.PlayWave( audio, m_snd[0] );
		define.Instance.set_collider( m_panels[0].gameObject, false );
		define.Instance.set_active_collider( m_panels[1].gameObject, true );
		m_sound_on.gameObject.SetActive( define._enablesound );
		m_music_on.gameObject.SetActive( define._enablemusic );
		
		Time.timeScale = 0f;
	}
	
	void onClickActionSkill( string type )
	{
		// A skill cannot fire while the player is in, or switching to, a state at or beyond
		// State_SwordSkill; the gauge and button stay as they are in that case.
		if( GPlayer.m_state >= GPlayer.PlayerState.State_SwordSkill || GPlayer.m_changestate >= GPlayer.PlayerState.State_SwordSkill ) return;
		define.Instance.PlayWave( audio, m_snd[0] );
		// The slot comes from the button name; the player receives the 0-based skill number.
		int idx = define.Instance.GetIndexFromString( type, "butSkill" );
		
		m_timer_skillgage[idx] = 0f;
		m_sliderSkills[idx].sliderValue = 0f;
		
		NGUITools.SetActive( m_butSkills[idx].gameObject, false );
		
		int skill 			= define._selected_skill[idx]-1;
		GPlayer player 		= m_player.GetComponent<GPlayer>( );
		player.action_skill( skill );
	}

	/// <summary>
	/// Button 0 toggles sound, 1 toggles music and 2 resumes. Button 3 exits after restoring the
	/// time scale that pause had set to 0. Both toggles are saved at once.
	/// </summary>
	void onClickStatePause( string type )
	{
		define.Instance.PlayWave( audio, m_snd[0] );
		int idx = define.Instance.GetIndexFromString( type, "butPause" );
		if( idx == 0 )
		{
			define._enablesound = !define._enablesound;
			m_sound_on.gameObject.SetActive( define._enablesound );
			define.Instance.save_option();
		}
		else if( idx == 1 )
		{
			define._enablemusic = !define._enablemusic;
			m_music_on.gameObject.SetActive( define._enablemusic );
			define.Instance.save_option();
			if( define._enablemusic )
				m_bgm.Play();
			else m_bgm.Pause();
		}
		else if( idx == 2 )
		{
			define.Instance.set_active_collider( m_panels[1].gameObject, false );
			define.Instance.set_collider( m_panels[0].gameObject, true );
			Time.timeScale = 1f;
		}
		else if( idx == 3 )
		{
			Time.timeScale = 1f;
			// exit
			AutoFade.LoadLevel( define.Instance.isPadMode() ? 8 : 1, 1.5f, 1.5f, Color.black );
		}
	}
	
	/// <summary>
	/// Banks the battle's gold into the saved coins. Past the last stage it pins the stage at 49
	/// and loads a different scene from the usual next one.
	/// </summary>
	void onClickClearFailedNext()
	{
		define.Instance.PlayWave( audio, m_snd[0] );
		if( define._stageno >= LAST_WAVE ) 
		{
			define._stageno = 49;
			define._coin += m_cTotalGold;
			define.Instance.save_information();
			AutoFade.LoadLevel( define.Instance.isPadMode() ? 13 : 5, 1.5f, 1.5f, Color.black );
		}
		else
		{
			define._coin += m_cTotalGold;
			define.Instance.save_information();
			AutoFade.LoadLevel( define.Instance.isPadMode() ? 10 : 2, 1.5f, 1.5f, Color.black );
		}
	}
	
	/// <summary>
	/// Pays the current level's upgrade cost and moves to the next gauge, cap and refill speed,
	/// keeping the remaining points. At level 0 with 40 points it pays 30, leaving 10 of a new cap
	/// of 75.
	/// </summary>
	void onClickUpgradeBread()
	{
		play_wave( 54 );
		m_cPointBread -= m_breaduppoint[m_breadLv];
		
		NGUITools.SetActive( m_gageBack[m_breadLv].gameObject, false );
		NGUITools.SetActive( m_gageSlider[m_breadLv].gameObject, false );

		m_breadLv++;

		m_maxPointBread = m_breadmaxpoint[m_breadLv];
		m_maxPointBreadTime = 40.0f / m_maxPointBread;
		
		set_labeltext();
		
		NGUITools.SetActive( m_gageBack[m_breadLv].gameObject, true );
		NGUITools.SetActive( m_gageSlider[m_breadLv].gameObject, true );
		NGUITools.SetActive( m_upgradebread.gameObject, false );
		
		for( int i = 0 ; i < 5 ; i++ )
		{
			int kind = define._selected_army[i]-1;
			if( kind >= 0 && m_cPointBread < m_spendOfBread[kind] )
				NGUITools.SetActive( m_butCreateArmys[i].gameObject, false );
		}
	}

	public override void GUIGameEndMode_Destory()
	{		
	}

	public override void did_fade_end()
	{
	}
	
	/// <summary>
	/// The exact "butPause" test must come before the Contains test, so pause-menu buttons whose
	/// names extend "butPause" reach onClickStatePause.
	/// </summary>
	void OnClickButtonUp( string type )
	{
		if( type.Contains( "butArmyCreate" ) )
		{
			onClickCreateArmy( type );
		}
		else if( type.CompareTo( "butPause" ) == 0 )
		{
			onClickPause();
		}
		else if( type.Contains( "butSkill" ) )
		{
			onClickActionSkill( type );
		}
		else if( type.Contains( "butPause" ) )
		{
			onClickStatePause( type );
		}
		else if( type.CompareTo( "butClearNext" ) == 0 )
		{
			onClickClearFailedNext();
		}
		else if( type.CompareTo( "butUpgradeBread" ) == 0 )
		{
			onClickUpgradeBread();
		}
	}
	
	void OnClickButtonDown( string type )
	{
	}
	
	void OnActivate( UICheckbox check )
	{
	}
}
