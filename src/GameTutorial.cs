/*
 * Runs a scripted tutorial battle. Enemies spawn on a timer from the first regen entry, and the
 * bread, army and skill gauges fill while their widgets are visible. The bread, army and skill
 * widgets start hidden and are revealed as the player progresses. Progress is kept in m_step: the
 * LateUpdate countdown moves it from 0 to 2, a nearby mob raises it to 3, die_actor moves it to 4
 * and then 5 on kills, and taking_item moves it to 6. Each popup turns off the main panel
 * collider, player touch and enemy activity for WAITTIME seconds and then turns them back on.
 * GameRuns.m_state moves from BReady to BRun and ends in BGameClear or BFailed, and button names
 * reaching OnClickButtonUp pick the handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class GameTutorial : GameBasic {
	/// <summary>
	/// Seconds each tutorial popup stays on screen, the second intro step, and the delay before the
	/// wave banner starts to fade.
	/// </summary>
	const float WAITTIME = 3.0f;
	public static Texture2D		m_texhp = null;	
	/// <summary>
	/// While this is non-null during BRun, Update moves it to the world point under the screen
	/// centre every frame. OnDestroy clears it.
	/// </summary>
	public static	GameObject		m_offwith = null;
	
	public AudioClip[]	m_snd;
	/// <summary>
	/// Set to 1 while an army04 clone exists in the scene. Update resets it to 0 every frame and
	/// then checks again, and a value of 1 keeps the button for army kind 4 hidden.
	/// </summary>
	public static	int				m_no4Enable = 0;
	public AudioSource	m_bgm;
	public UIImageButton []m_butCreateArmys;
	public UILabel		m_labelBreadLv;
	public UILabel		m_labelBreadPoint;
	public UISlider []	m_sliderArmys;
	public UIPanel []	m_panels;
	public UISprite []	m_gageBack;
	public UISlider []	m_gageSlider;
	public UISlider []	m_sliderSkills;
	public UIImageButton []m_butSkills;
	public UISprite		m_zbreadboard;
	public UIAnchor []m_anchor;
	public UISysFontLabel []m_comments;
	public	UISprite	m_sound_on;
	public	UISprite	m_music_on;
	public	UILabel		m_labelFailedCollected;
	public	UILabel []	m_labelSuccess;
	public	UILabel		m_txtWave;
	public	UISprite	m_wavespr;


	/// <summary>
	/// Bread cost per army kind, where the kind is the selected army value minus 1. For example,
	/// kind 0 costs 5 and kind 4 costs 30.
	/// </summary>
	int [] m_spendOfBread = { 5, 10, 15, 10, 30, 40, 55, 45, 65, 10};
	/// <summary>
	/// Seconds needed to fill the creation gauge for each army kind, indexed the same way as
	/// m_spendOfBread.
	/// </summary>
	float [] m_speedOfGageArmy = { 3.0f, 4.0f, 4.5f, 5.0f, 5.5f, 7.0f, 7.0f, 6.0f, 7.0f, 6.0f };
	
	/// <summary>
	/// Bread cap, indexed by _headLv[3]. Level 0 gives 50 points, so one point is added every 40/50
	/// = 0.8 s.
	/// </summary>
	int []m_breadmaxpoint = { 50, 75, 100, 125 };
	
	int		m_cLvBread = 1;
	/// <summary>
	/// Seconds to charge each skill, indexed by the selected skill value minus 1.
	/// </summary>
	float[]	m_speedOfGageSkill = { 8, 10, 18, 23, 30, 45 };
	int		m_cTotalGold = 0;
	
	int		m_housechp;
	int		m_housemhp;
	int		m_maxPointBread;
	int		m_cPointBread = 0;
	float	m_cPointBreadTimer = 0;
	
	float	m_maxPointBreadTime;
	
	int		m_takeGold;
	
	float	m_defaulttimer = 0;
	float	m_mobtimer = 0;
	float	m_cleartimer = 0;
	float	m_timer_step = 0;
	float	m_check_addwartimer = 0;
	
	/// <summary>
	/// Row 0 holds the elapsed time and row 1 the target time for each of the five army slots. A
	/// slot is ready when row 0 reaches row 1.
	/// </summary>
	float [,] m_timerCreateArmys = new float[2,5];
	float [] m_timer_skillgage = new float[2];				// skill
	/// <summary>
	/// Pulse timer for the skill button. It runs from 1 down to 0 and drives the button's scale.
	/// </summary>
	float [] m_timer_skillbutscale = new float[2];

	/// <summary>
	/// Working copy of the first regen entry. Its arrays list of mob kinds is consumed as enemies
	/// spawn.
	/// </summary>
	_Regen	m_regen = null;
	List<int> m_rushno = new List<int>();
	int m_breadLv = 0;
	/// <summary>
	/// World position above which OnGUI draws the house HP bar.
	/// </summary>
	Vector3 _housepos = new Vector3 (50, 1670, 0);
	GameObject m_player = null;

	int m_step = 0;
	/// <summary>
	/// Keeps the damage popup in set_damage to its first call only.
	/// </summary>
	int m_damage_step = 0;
	int m_diecount = 0;
	/// <summary>
	/// Static id counter for spawned units. It starts at 11, rises by two per spawn and wraps back
	/// to 11 at 20000.
	/// </summary>
	static int m_enemycount = 11;
	
	
	void OnApplicationFocus(bool focus) {
		if (focus) {
		}
	}
	
	void Awake () {
		GameRuns.m_prefabs = new List<GameObject>();
		GEnemy.m_drapitem = false;
		// Detects an army04 clone that may already exist, checking the name that matches the
		// current pad or phone mode.
		m_no4Enable = GameObject.Find(define.Instance.isPadMode()?"army04@2x(Clone)":"army04(Clone)")== null ? 0: 1;
		GameRuns.m_state = GameRuns.GameState.BReady;
		GPlayer.m_touchenabled = false;
		define.Instance.read_option();
		define.Instance.read_information();
		m_player = GameObject.Find("Player");
		m_texhp = Resources.Load("data/hp") as Texture2D;
		
		// Only selected slots get a target time. Unselected slots keep 0/0.
		for ( int i=0; i<5; ++i ) {
			if ( define._selected_army[i] > 0 ) {
				m_timerCreateArmys[0,i] = 0;
				m_timerCreateArmys[1,i] = m_speedOfGageArmy[define._selected_army[i]-1];
			}
		}

		// The cap depends on the upgrade level, and the per-point interval is set so an empty
		// gauge always fills in 40 seconds.
		m_maxPointBread = m_breadmaxpoint[define._headLv[3]];
		m_maxPointBreadTime = 40.0f/m_maxPointBread;
		m_breadLv = define._headLv[3];
		// Shows the stage number counting from 1.
		m_txtWave.text = ""+(define._stageno+1);
		GameRuns.read_monsterinfo(GameRuns.m_mobs);
		GameRuns.read_armysinfo(GameRuns.m_arms);
		// The house starts at full health, with current and maximum HP equal.
		m_housechp = m_housemhp = GameRoom.get_pointHead(define._headLv[0]);
	}
	
	/// <summary>
	/// Clears the static lists and textures so the next scene does not keep references to this
	/// scene's objects.
	/// </summary>
	void OnDestroy() {
		GameRuns.m_touchexception = null;
		GameRuns.m_prefabs = null;
		m_texhp = null;
		m_offwith = null;
	}
	
	void Start () {
		define.Instance.PlayBGM(m_bgm);
		GameRuns.m_touchexception = new List<GameObject>();
		GameObject [] objs = GameObject.FindGameObjectsWithTag("touchException");
		foreach ( GameObject o in objs ) {
			GameRuns.m_touchexception.Add(o);
		}
		Vector2 ratio = define.Instance.get_scalepoint();
		// Scales the first five panels by the screen ratio.
		for ( int i=0; i<5; ++i ) {
			m_panels[i].transform.localScale = new Vector3(ratio.x, ratio.y, 1);
		}
		for ( int i=0; i<m_comments.Length; ++i ) {
			// Tutorial texts come from string table entries 7 onward, one per label.
			m_comments[i].Text = define.Instance.get_string(7 + i);
		}
		m_gageSlider[m_breadLv].sliderValue = 0;
		
		set_labeltext();
		m_regen = null;
		m_regen = new _Regen();
		GameRuns.read_regeninfos(GameRuns.m_regens);
		GameRuns.copy_regen(GameRuns.m_regens[0], m_regen);
		// Keeps up to three nonzero rush numbers from the regen entry.
		for ( int j=0; j<3; ++j ) {
			if ( m_regen.rushno[j] > 0 ) {
				m_rushno.Add(m_regen.rushno[j]);
			}
		}

		// Because the spawn test is "greater than time", starting at time makes the first enemy
		// appear on the first BRun frame.
		m_mobtimer = m_regen.time;
		
		// The tutorial sets up only slot 0.
		for ( int i=0; i<1; ++i ) {
			m_sliderArmys[i].sliderValue = 0;
			NGUITools.SetActive(m_butCreateArmys[i].gameObject, false);
			if ( define._selected_army[i] > 0 ) {
				string buttonSpriteName = define.Instance.get_namemode(string.Format ("army{0:00}_2", define._selected_army[i]));
				string buttonPressedSpriteName = define.Instance.get_namemode(string.Format ("army{0:00}_3", define._selected_army[i]));
				define.Instance.set_image_NGUIImageButton(m_butCreateArmys[i], buttonSpriteName, buttonPressedSpriteName);
				
				UISprite comp = m_sliderArmys[i].GetComponentInChildren<UISprite>();
				comp.spriteName = define.Instance.get_namemode(string.Format ("army{0:00}_1", define._selected_army[i]));
				UIFilledSprite comp2 = m_sliderArmys[i].GetComponentInChildren<UIFilledSprite>();
				comp2.spriteName = buttonSpriteName;
			}else {
				NGUITools.SetActive(m_sliderArmys[i].gameObject, false);
			}
		}
		// Hides every bread, army and skill widget. die_actor brings them back later in the
		// tutorial.
		NGUITools.SetActive(m_gageBack[m_breadLv].gameObject, false);
		NGUITools.SetActive(m_gageSlider[m_breadLv].gameObject, false);
		NGUITools.SetActive(m_butCreateArmys[0].gameObject, false);
		NGUITools.SetActive(m_labelBreadLv.gameObject, false);
		NGUITools.SetActive(m_labelBreadPoint.gameObject, false );
		NGUITools.SetActive( m_sliderArmys[0].gameObject, false);
		NGUITools.SetActive(m_gageBack[0].gameObject, false);
		NGUITools.SetActive(m_gageSlider[0].gameObject, false);
		NGUITools.SetActive( m_sliderSkills[0].gameObject, false );
		NGUITools.SetActive(m_butSkills[0].gameObject, false);
		NGUITools.SetActive(m_zbreadboard.gameObject, false);
		define.Instance.set_collider(m_panels[0].gameObject, false);
		
		setup_defencer();
		
		// Instantiates each selected army prefab and two mob prefabs, then destroys them at once,
		// so they are loaded here and not at the first spawn.
		for ( int i=0; i<5; ++i ) {
			if ( define._selected_army[i] > 0 ) {
				string filename = define.Instance.get_namemode(string.Format("prefabs/army{0:00}", define._selected_army[i]-1));
				GameObject p = (GameObject)GameObject.Instantiate(Resources.Load(filename));
				GameObject.DestroyImmediate(p);
			}
		}
		for ( int i=0; i<2; ++i ) {
			string filename = define.Instance.get_namemode(string.Format("prefabs/mob{0:00}", i));
			GameObject p = (GameObject)GameObject.Instantiate(Resources.Load(filename));
			GameObject.DestroyImmediate(p);
		}
		
		
		// An 8-second intro. Update does nothing while this runs, and LateUpdate counts it down.
		m_timer_step = 8.0f;
		AutoFade.Instance.stop_loading();
	}
	
	
	/// <summary>
	/// Spawns defencers according to _headLv[1]. Slot i appears when the level is above 2·i, so
	/// level 3 places two defencers, at x 500 and 450. A second type, initialized with 1, appears
	/// when _headLv[2] is above 0.
	/// </summary>
	void setup_defencer() {
		int []xs = { 500, 450, 320, 270 };
		for ( int i=0; i<4; ++i ) {
			if ( define._headLv[1] > i*2 ) {
				GameObject p = (GameObject)GameObject.Instantiate(Resources.Load(define.Instance.get_namemode("prefabs/defencer")), new Vector3(xs[i], 1740, 0), Quaternion.identity);
				p.SendMessage("initialize", 0, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if ( define._headLv[2] > 0 ) {
			GameObject p = (GameObject)GameObject.Instantiate(Resources.Load(define.Instance.get_namemode("prefabs/defencer")), new Vector3(300, 1610, 0), Quaternion.identity);
			p.SendMessage("initialize", 1, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
	void set_labeltext() {
		m_labelBreadLv.text = string.Format ("{0}", m_cLvBread);
		m_labelBreadPoint.text = string.Format ("{0}", m_cPointBread);
	}
	
	
	/// <summary>
	/// Draws the house HP bar each GUI pass: a 56-wide background, then a fill that is 54·rate
	/// wide. At 30 of 60 HP the rate is 0.5, so the fill and its texture width are 27.
	/// </summary>
	void OnGUI() {
		Vector3 pt = GPlayer.m_cameraLayer01.WorldToScreenPoint( _housepos );
		float hpheight = define.Instance.isPadMode() ? 7.5f : 8;
		
		float rate = (float)m_housechp/m_housemhp;
		float posy = define.screenheight - pt.y - 84*define.ratioy;
		
		define.Instance.DrawTextureWithTexCoords(GPlayer.m_texhp, pt.x-28*define.ratiox, posy-1, 56*define.ratiox, hpheight*define.ratioy, 0, 0, 54, 6);
		define.Instance.DrawTextureWithTexCoords(GPlayer.m_texhp, pt.x-27*define.ratiox, posy, 54*rate*define.ratiox, 6*define.ratioy, 0, 6, 54*rate, 6);
		
		// Covers the screen in black while the loading check is active.
		if ( AutoFade.Instance.m_didCheckLoading ) {
			AutoFade.DrawQuad(Color.black, 1);
		}
	}
	
	/// <summary>
	/// Advances the stage index, swaps to the clear panel, and raises the total gold to at least 50
	/// before showing it.
	/// </summary>
	void show_clearwindow() {
		define._stageno++;
		define.Instance.set_collider(m_panels[0].gameObject, false);
		define.Instance.set_active_collider(m_panels[3].gameObject, true);

		if ( m_cTotalGold < 50 ) {
			m_cTotalGold = 50;
		}
		m_labelSuccess[0].text = ""+0;
		m_labelSuccess[1].text = string.Format ("{0}", m_takeGold);
		m_labelSuccess[2].text = string.Format ("{0}", m_cTotalGold);
	}
	
	/// <summary>
	/// Damages the house only while running, while the house has HP and while the player is alive.
	/// Reaching 0 clamps the HP and ends the game.
	/// </summary>
	void set_damage_home(int atk) {
		if ( GameRuns.m_state == GameRuns.GameState.BRun && m_housechp > 0 ) {
			play_wave(52);
			GPlayer p = m_player.GetComponent<GPlayer>();
			if ( p.m_chp > 0 ) {
				m_housechp -= atk;
				if ( m_housechp <= 0 ) {
					m_housechp = 0;
					set_gameover();
				}
			}
		}
	}
	
	void Update() {
		// Cleared every frame and set again further down if an army04 clone is found.
		m_no4Enable = 0;
		// Nothing advances during the intro countdown.
		if ( m_timer_step > 0 ) {
			return ;
		}
				
		// After one second in BReady the battle switches to BRun.
		if ( GameRuns.m_state == GameRuns.GameState.BReady ) {
			m_defaulttimer += Time.smoothDeltaTime;
			if ( m_defaulttimer > 1 ) {
				m_defaulttimer = 0;
				GameRuns.m_state = GameRuns.GameState.BRun;
			}
		} else if ( GameRuns.m_state == GameRuns.GameState.BGameClear ) {
			// Counts down the delay started in set_gameclear and then tells the player the stage
			// is cleared.
			if ( m_cleartimer > 0 ) {
				m_cleartimer -= Time.smoothDeltaTime;
				if ( m_cleartimer <= 0 ) {
					m_cleartimer = 0;
					m_player.SendMessage("set_gameclear", SendMessageOptions.DontRequireReceiver);
				}
			}
		}else 	if ( GameRuns.m_state == GameRuns.GameState.BRun ) {
			// army time
			for ( int i=0; i<1; ++i ) {
				if ( m_sliderArmys[i].gameObject.activeSelf ) {
					m_timerCreateArmys[0,i] += Time.smoothDeltaTime;
					// Clamps the gauge at its target so the ratio stays within 0..1.
					if ( m_timerCreateArmys[0,i] >= m_timerCreateArmys[1,i] ) {
						m_timerCreateArmys[0,i] = m_timerCreateArmys[1,i];
					}
					float rate = m_timerCreateArmys[0,i]/m_timerCreateArmys[1,i];
					m_sliderArmys[i].sliderValue = rate;
				}
			}
			// Bread accumulates only once its gauge has been revealed. Each interval adds one
			// point, capped at m_maxPointBread.
			if ( m_gageSlider[0].gameObject.activeSelf ) {
				m_cPointBreadTimer += Time.smoothDeltaTime;
				if ( m_cPointBreadTimer > m_maxPointBreadTime ) {
					if ( ++m_cPointBread > m_maxPointBread ) {
						m_cPointBread = m_maxPointBread;
					}
					m_cPointBreadTimer = 0;
					m_labelBreadPoint.text = string.Format ("{0}", m_cPointBread);
				}
				float rate = (float)m_cPointBread/m_maxPointBread;
				m_gageSlider[m_breadLv].sliderValue = rate;
	
			}
			
			GameObject o = GameObject.Find(define.Instance.isPadMode()?"army04@2x(Clone)":"army04(Clone)");
			if ( o != null ) {
				m_no4Enable = 1;
			}
	
			// Shows the create button when the gauge is full, enough bread is banked and the
			// button is not already showing. Army kind 4 is skipped while an army04 clone is
			// alive.
			for ( int i=0; i<1; ++i ) {
				int idx = define._selected_army[i]-1;
				if ( idx >= 0 ) {
					if ( m_timerCreateArmys[0,i] >= m_timerCreateArmys[1,i]
						&& m_cPointBread >= m_spendOfBread[idx] && !m_butCreateArmys[i].gameObject.activeSelf) {
						if ( idx == 4 && m_no4Enable > 0 ) {
							continue;
						}
						NGUITools.SetActive(m_butCreateArmys[i].gameObject, true);
					}
				}
			}
			m_mobtimer += Time.smoothDeltaTime;
			// Each time regen.time elapses, one random kind is removed from the remaining list and
			// spawned.
			if ( m_mobtimer > m_regen.time ) {
				m_mobtimer = 0;
				if ( m_regen.arrays.Count > 0 ) {
					int r = UnityEngine.Random.Range(0, m_regen.arrays.Count);
					int kind = m_regen.arrays[r];
					m_regen.arrays.RemoveAt(r);
					create_enemy(kind);				
					// The boss spawns once when the list drops below 70% of totalcount. With a
					// totalcount of 10 the threshold is 7, so the boss comes with the spawn that
					// leaves 6 entries.
					if ( m_regen.arrays.Count < (int)(m_regen.totalcount*0.7f) ) {
						if ( m_regen.boss > 0 ) {
							create_enemy(m_regen.boss);
							m_regen.boss = 0;
						}
					}
				}
			}
			// The stage is cleared when no kinds remain and no Mob-tagged objects are left.
			// set_gameclear changes the state, so this branch does not run again.
			if ( m_regen.arrays.Count == 0 ) {
				GameObject [] mobs = GameObject.FindGameObjectsWithTag("Mob");
				if ( mobs.Length == 0 ) {
					m_bgm.Pause();
					set_gameclear();
				}
			}
			
			// skill button
			for ( int i=0; i<1; ++i ) {
				// Nothing here runs until the skill gauge has been revealed.
				if ( !m_sliderSkills[i].gameObject.activeSelf ) {
					break;
				}
				if ( define._selected_skill[i] > 0 && m_timer_skillgage[i] < m_speedOfGageSkill[define._selected_skill[i]-1] ) {
					m_timer_skillgage[i] += Time.smoothDeltaTime;
					if ( m_timer_skillgage[i] >= m_speedOfGageSkill[define._selected_skill[i]-1] ) {
						m_timer_skillgage[i] = m_speedOfGageSkill[define._selected_skill[i]-1];
						NGUITools.SetActive( m_butSkills[i].gameObject, true );
						m_timer_skillbutscale[i] = 1;
					}
					m_sliderSkills[i].sliderValue = m_timer_skillgage[i]/m_speedOfGageSkill[define._selected_skill[i]-1];
				}
				// Scales the button from 1.3 back to 1 over about a quarter second, since the
				// timer drops at four times real time.
				if ( m_timer_skillbutscale[i] > 0 ) {
					Vector3 scale = m_butSkills[i].gameObject.transform.localScale;
					scale.x = scale.y = Mathf.LerpAngle(1.0f, 1.3f, m_timer_skillbutscale[i]);
					m_butSkills[i].gameObject.transform.localScale = scale;
					m_timer_skillbutscale[i] -= Time.smoothDeltaTime*4;
					if ( m_timer_skillbutscale[i] <= 0 ) {
						m_timer_skillbutscale[i] = 0;
					}
				}
			}
			
			if ( m_offwith != null ) {
				m_offwith.transform.position = GPlayer.m_cameraLayer01.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, 0));
			}
		}
	}
	
	float _wavewaittime = 0;
	/// <summary>
	/// Once WAITTIME has passed, the wave banner fades at 3.3 alpha per second, about 0.3 s in all.
	/// It is then hidden and the first tutorial anchor is shown.
	/// </summary>
	void LateUpdate() {
		if ( m_txtWave.gameObject.activeSelf ) {
			_wavewaittime += Time.smoothDeltaTime;
			if ( _wavewaittime > WAITTIME ) {
				m_txtWave.alpha -= Time.smoothDeltaTime*3.3f;
				m_wavespr.alpha = m_txtWave.alpha;
				
				if ( m_txtWave.alpha <= 0 ) {
					m_txtWave.alpha = m_wavespr.alpha = 0;
					
					NGUITools.SetActive(m_txtWave.gameObject, false );
					NGUITools.SetActive(m_wavespr.gameObject, false);
					
					NGUITools.SetActive(m_anchor[0].gameObject, true );
				}
			}
		}
		
		// At step 0 the countdown shows anchor 1 for WAITTIME. At step 1 it turns on touch and the
		// panel collider and moves to step 2.
		if ( m_timer_step > 0 ) {
			m_timer_step -= Time.smoothDeltaTime;
			if ( m_timer_step <= 0 ) {
				m_timer_step = 0;
				switch ( m_step ) {
				case 0:
					m_timer_step = WAITTIME;
					m_step = 1;
					NGUITools.SetActive(m_anchor[0].gameObject, false );
					NGUITools.SetActive(m_anchor[1].gameObject, true );
					break;
				case 1:
					define.Instance.set_collider(m_panels[0].gameObject, true);
					GPlayer.m_touchenabled = true;
					m_step = 2;
					NGUITools.SetActive(m_anchor[1].gameObject, false );
					break;
				}
			}
		}
		
		// At step 2 it waits for any mob ahead of the player within half a screen width minus 100,
		// then moves to step 3 and shows the set_step02 popup.
		if ( m_step == 2 ) {
			GameObject [] mobs = GameObject.FindGameObjectsWithTag("Mob");
			foreach ( GameObject o in mobs ) {
				float dis = o.transform.position.x - m_player.transform.position.x;
				if ( dis > 0 && dis < Screen.width/2-100 ) {
					m_step = 3;
					SendMessage("set_step02", SendMessageOptions.DontRequireReceiver);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Indices outside the clip array are ignored.
	/// </summary>
	public void play_wave(int idx) {
		if ( idx < m_snd.Length ) {
			define.Instance.PlayWave(audio, m_snd[idx]);
		}
	}
	
	/// <summary>
	/// Counts every death from the start of the stage. With step 3 the first death opens the skill
	/// tutorial (step 4). With step 4 and at least five deaths it opens the bread and army tutorial
	/// (step 5).
	/// </summary>
	private IEnumerator die_actor(GEnemy bd) {
		m_diecount++;
		if ( m_diecount >= 5 &&  m_step == 4 ) {
			m_step = 5;
			NGUITools.SetActive(m_anchor[5].gameObject, true );
			define.Instance.set_collider( m_panels[0].gameObject, false );
			GPlayer.m_touchenabled = false;
			GEnemy.m_enabled = false;
			
			NGUITools.SetActive(m_gageBack[0].gameObject, true );
			NGUITools.SetActive(m_gageSlider[0].gameObject, true );
			NGUITools.SetActive(m_butCreateArmys[0].gameObject, true );
			NGUITools.SetActive(m_labelBreadLv.gameObject, true);
			NGUITools.SetActive(m_labelBreadPoint.gameObject, true);
			NGUITools.SetActive(m_sliderArmys[0].gameObject, true );
			NGUITools.SetActive(m_gageBack[0].gameObject, true );
			NGUITools.SetActive(m_gageSlider[0].gameObject, true );
			NGUITools.SetActive(m_zbreadboard.gameObject, true );
			
			// Hides the create button again if the banked bread cannot pay for slot 0's army.
			if ( m_butCreateArmys[0].gameObject.activeSelf ) {
				if ( m_cPointBread < m_spendOfBread[define._selected_army[0]-1] ) {
					NGUITools.SetActive( m_butCreateArmys[0].gameObject, false);
				}
			}
			
			// Shows anchors 5 and 6 one after another, each for WAITTIME, before play resumes and
			// item drops are enabled.
			yield return new WaitForSeconds(WAITTIME);			
			NGUITools.SetActive(m_anchor[5].gameObject, false );
			NGUITools.SetActive(m_anchor[6].gameObject, true );
			yield return new WaitForSeconds(WAITTIME);			
			NGUITools.SetActive(m_anchor[6].gameObject, false );
			
			define.Instance.set_collider( m_panels[0].gameObject, true );
			GPlayer.m_touchenabled = true;
			GEnemy.m_enabled = true;
			GEnemy.m_drapitem = true;
		}else if ( m_step == 3 ) {
			m_step = 4;
			NGUITools.SetActive(m_anchor[4].gameObject, true );
			define.Instance.set_collider( m_panels[0].gameObject, false );
			GPlayer.m_touchenabled = false;
			GEnemy.m_enabled = false;
			NGUITools.SetActive( m_sliderSkills[0].gameObject, true );
			NGUITools.SetActive( m_butSkills[0].gameObject, true );

			// first skill 1style is fully charging 
			m_timer_skillgage[0] = m_speedOfGageSkill[define._selected_skill[0]-1];
			m_sliderSkills[0].sliderValue = 1;
			
			yield return new WaitForSeconds(WAITTIME);			
			NGUITools.SetActive(m_anchor[4].gameObject, false );

			define.Instance.set_collider( m_panels[0].gameObject, true );
			GPlayer.m_touchenabled = true;
			GEnemy.m_enabled = true;
		}
	}
	
	/// <summary>
	/// Pauses input and enemies while anchor 2 is shown for WAITTIME.
	/// </summary>
	private IEnumerator set_step02() {
		NGUITools.SetActive(m_anchor[2].gameObject, true );
		define.Instance.set_collider( m_panels[0].gameObject, false );
		GPlayer.m_touchenabled = false;
		GEnemy.m_enabled = false;
		
		yield return new WaitForSeconds(WAITTIME);
		NGUITools.SetActive(m_anchor[2].gameObject, false );
		
		define.Instance.set_collider( m_panels[0].gameObject, true );
		GPlayer.m_touchenabled = true;
		GEnemy.m_enabled = true;
	}
	
	/// <summary>
	/// Shows the damage popup, anchor 3, only the first time it is called, with input paused for
	/// WAITTIME.
	/// </summary>
	private IEnumerator set_damage(int p) {
		if ( m_damage_step == 0 ) {
			m_damage_step = 1;
			NGUITools.SetActive(m_anchor[3].gameObject, true );
			define.Instance.set_collider( m_panels[0].gameObject, false );
			GPlayer.m_touchenabled = false;
			GEnemy.m_enabled = false;

			yield return new WaitForSeconds(WAITTIME);
			NGUITools.SetActive(m_anchor[3].gameObject, false );

			define.Instance.set_collider( m_panels[0].gameObject, true );
			GPlayer.m_touchenabled = true;
			GEnemy.m_enabled = true;
		}
	}

	/// <summary>
	/// Spawns a mob of the given kind 30 units inside the right edge of the landscape, in one of
	/// three random lanes. Its attack and HP are scaled by the regen multipliers, and the other
	/// stats are copied from the mob table.
	/// </summary>
	void create_enemy( int kind ) {
		string filename = define.Instance.get_namemode(string.Format("prefabs/mob{0:00}", kind));
		int [] posy = new int[] { 967, 977, 987 };
		GameObject o = GameRuns.find_charobj(filename);
		if ( o != null ) {
			float x = GPlayer.m_landscapewidth*GPlayer.m_landscape_ratio - 30;
			GEnemy b = o.GetComponent<GEnemy>();			
			b.create_enemy(kind, m_enemycount++, new Vector2(x, posy[UnityEngine.Random.Range(0, 3)]));			
			b.m_atk = (int)(GameRuns.m_mobs[kind].atk*m_regen.atkup);
			b.m_chp = b.m_mhp = (int)(GameRuns.m_mobs[kind].hp*m_regen.chpup);
			b.m_speed = GameRuns.m_mobs[kind].movespeed;
			b.m_blowed = GameRuns.m_mobs[kind].blowed;
			b.m_blowatk = GameRuns.m_mobs[kind].blowatk;
			b.m_range = GameRuns.m_mobs[kind].range;
			
			m_enemycount++;
			if ( m_enemycount >= 20000 ) {
				m_enemycount = 11;
			}
		}
	}
	
	void create_army( string type ) {
		string t = "butArmyCreate";
		// TrimStart strips the leading characters that belong to "butArmyCreate". "butArmyCreate0"
		// leaves "0", which gives slot 0.
		string numpart = type.TrimStart(t.ToCharArray());
		int nIndex = int.Parse(numpart);
		int kind = define._selected_army[nIndex]-1;
		
		string filename = define.Instance.get_namemode(string.Format("prefabs/army{0:00}", kind));
		int [] posy = new int[] { 967, 977, 987 };
		GameObject o = GameRuns.find_charobj(filename);
		if ( o != null ) {
			GEnemy b = o.GetComponent<GEnemy>();				
			b.create_army(kind, m_enemycount++, new Vector2(60, posy[UnityEngine.Random.Range(0, 3)]));
			
			b.m_atk = GameRuns.m_arms[kind].atk;
			b.m_chp = b.m_mhp = GameRuns.m_arms[kind].hp;
			b.m_speed = GameRuns.m_arms[kind].movespeed;
			b.m_range = GameRuns.m_arms[kind].range;
			b.m_blowed = GameRuns.m_arms[kind].blowed;
			b.m_blowatk = GameRuns.m_arms[kind].blowatk;
			
			m_enemycount++;
			if ( m_enemycount >= 20000 ) {
				m_enemycount = 11;
			}

			// Pays the bread, restarts the slot's gauge and hides its button. It then hides any
			// other button whose cost can no longer be paid.
			m_cPointBread -= m_spendOfBread[kind];
			m_timerCreateArmys[0,nIndex] = 0;
			NGUITools.SetActive(m_butCreateArmys[nIndex].gameObject, false);
			for ( int i=0; i<1; ++i ) {
				if ( m_butCreateArmys[i].gameObject.activeSelf ) {
					if ( m_cPointBread < m_spendOfBread[define._selected_army[i]-1] ) {
						NGUITools.SetActive( m_butCreateArmys[i].gameObject, false);
					}
				}
			}
			set_labeltext();
		}
	}
	
	/// <summary>
	/// If more than one Army-tagged object exists, they play their victory action and the player's
	/// clear is delayed 4 s through m_cleartimer. Otherwise the clear is sent at once.
	/// </summary>
	void set_gameclear () {
		GameObject [] armys = GameObject.FindGameObjectsWithTag("Army");
		if ( armys.Length > 1 ) {
			m_cleartimer = 4;
			foreach ( GameObject o in armys ) {
				o.SendMessage("set_victory", SendMessageOptions.DontRequireReceiver);
			}			
		} else {
			m_player.SendMessage("set_gameclear", SendMessageOptions.DontRequireReceiver);
		} 
		m_player.SendMessage("set_idle", SendMessageOptions.DontRequireReceiver);
		
		GameRuns.m_state = GameRuns.GameState.BGameClear;
		play_wave(41);
	}
	
	/// <summary>
	/// Swaps input to the failed panel and shows the gold gathered so far.
	/// </summary>
	void set_gameover() {	
		define.Instance.set_collider(m_panels[0].gameObject, false);	
		define.Instance.set_active_collider(m_panels[2].gameObject, true);
		

		m_labelFailedCollected.text = string.Format ("{0}", m_takeGold);
		
		GameRuns.m_state = GameRuns.GameState.BFailed;
		
		m_player.SendMessage("set_idle", SendMessageOptions.DontRequireReceiver);
		
		play_wave(42);
	}
	
	/// <summary>
	/// The first pickup at step 5 shows anchor 7 for WAITTIME. After that, type 0 adds 10 + stage
	/// index gold to both counters (10 on stage 0), and type 1 adds 2 bread, capped at the maximum.
	/// </summary>
	private IEnumerator taking_item (int type) {
		if ( m_step == 5 ) {
			m_step = 6;
			NGUITools.SetActive(m_anchor[7].gameObject, true );
			define.Instance.set_collider( m_panels[0].gameObject, false );
			GPlayer.m_touchenabled = false;
			GEnemy.m_enabled = false;
			yield return new WaitForSeconds(WAITTIME);			
			NGUITools.SetActive(m_anchor[7].gameObject, false );

			define.Instance.set_collider( m_panels[0].gameObject, true );
			GPlayer.m_touchenabled = true;
			GEnemy.m_enabled = true;
		}
		
		if ( type == 0 ) {
			m_takeGold += 10+define._stageno;
			m_cTotalGold += 10+define._stageno;
		} else if ( type == 1 ) {
			m_cPointBread += 2;
			if ( m_cPointBread >= m_maxPointBread ) {
				m_cPointBread = m_maxPointBread;
			}
		}

		set_labeltext();
	}
	
	/// <summary>
	/// Opens the pause panel with the toggle icons matching the saved options, and freezes scaled
	/// time.
	/// </summary>
	void onClickPause() {
		define.Instance.PlayWave(audio, m_snd[0]);
		define.Instance.set_collider(m_panels[0].gameObject, false);
		define.Instance.set_active_collider(m_panels[1].gameObject, true);
		m_sound_on.gameObject.SetActive(define._enablesound);
		m_music_on.gameObject.SetActive(define._enablemusic);
		
		Time.timeScale = 0;
	}
	
	void onClickActionSkill( string type ) {
		// Ignores skill presses while the player's current or pending state is at or beyond
		// State_SwordSkill.
		if ( GPlayer.m_state >= GPlayer.PlayerState.State_SwordSkill || GPlayer.m_changestate >= GPlayer.PlayerState.State_SwordSkill ) {
			return ;
		}
		
		define.Instance.PlayWave(audio, m_snd[0]);
		int idx = define.Instance.GetIndexFromString(type, "butSkill");
		
		m_timer_skillgage[idx] = 0;
		m_sliderSkills[idx].sliderValue = 0;
		NGUITools.SetActive( m_butSkills[idx].gameObject, false );
		int n = define._selected_skill[idx]-1;
		m_player.SendMessage("action_skill", n, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Index 0 toggles sound, index 1 toggles music and pauses or resumes the BGM, index 2 resumes,
	/// and index 3 leaves to scene 8 or 1 depending on pad mode. Options are saved after each
	/// toggle.
	/// </summary>
	void onClickStatePause( string type ) {
		define.Instance.PlayWave(audio, m_snd[0]);
		
		int idx = define.Instance.GetIndexFromString(type, "butPause");
		
		if ( idx == 0 ) {
			define._enablesound = !define._enablesound;
			m_sound_on.gameObject.SetActive(define._enablesound);
			define.Instance.save_option();
		} else if ( idx == 1 ) {
			define._enablemusic = !define._enablemusic;
			m_music_on.gameObject.SetActive(define._enablemusic);
			define.Instance.save_option();
			if ( define._enablemusic ) {
				m_bgm.Play();
			}else {
				m_bgm.Pause();
			}
		} else if ( idx == 2 ) {
			define.Instance.set_active_collider(m_panels[1].gameObject, false);
			define.Instance.set_collider(m_panels[0].gameObject, true);
			Time.timeScale = 1;
		}else if ( idx == 3 ) {
			Time.timeScale = 1;
			AutoFade.LoadLevel(define.Instance.isPadMode() ? 8 : 1, 1.5f, 1.5f, Color.black);				
		}
	}
	
	/// <summary>
	/// Loads scene 10 or 2 depending on pad mode.
	/// </summary>
	void onClickClearFailedNext() {
		define.Instance.PlayWave(audio, m_snd[0]);
		// The stage's total is added to define._coin and saved before the next scene loads.
		define._coin += m_cTotalGold;
		define.Instance.save_information();
		
		AutoFade.LoadLevel(define.Instance.isPadMode() ? 10 : 2, 1.5f, 1.5f, Color.black);			
	}

	public override void GUIGameEndMode_Destory() {

	}
	
	public override void did_fade_end() {
		
	}
    /// <summary>
    /// The order matters here. The exact "butPause" check comes before the Contains check, so the
    /// pause button opens the menu and suffixed pause buttons go to onClickStatePause.
    /// </summary>
    void OnClickButtonUp(string type) {
		if ( type.Contains("butArmyCreate") ) {
			create_army( type );
		}else if ( type.CompareTo("butPause") == 0 ) {
			onClickPause();
		}else if ( type.Contains("butSkill") ) {
			onClickActionSkill( type );
		}else if ( type.Contains("butPause") ) {
			onClickStatePause( type );
		}else if ( type.CompareTo("butClearNext") == 0 ) {
			onClickClearFailedNext();
		}
    }
    void OnClickButtonDown(string type) {
		
    }
    void OnActivate(UICheckbox check) {
    }
}
