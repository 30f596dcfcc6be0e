/*
 * Drives the player character in a side-scrolling 2D battle scene: touch input moves it left or
 * right, nearby enemies trigger automatic near or far attacks, and skills, damage, healing and the
 * win or lose screens are handled here. Requested states go through set_anim into m_changestate
 * and are only applied, with their animation, in OnGUI, while the enum order of PlayerState is
 * what the many range comparisons test. Damage and skill hits happen in animation event callbacks
 * (StartAttack, StartSkill), and EndAttack, EndSkill and EndDown return the player to idle or open
 * the fail screen. Several static fields carry game state that other scripts read, and Awake
 * resets them for each new player. Update handles movement, cameras, healing, attack cooldowns and
 * the grow boost, and LateUpdate fades the damage tint, blood screen and result texts.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyMotion2D;

public class GPlayer : GObject {


	/// <summary>
	/// Facing along x: 1 means right, -1 means left. The sprite's x scale is always set to the
	/// opposite sign, so a negative scale means the player faces right.
	/// </summary>
	public Vector2 m_direction = new Vector2(1, 0);
	/// <summary>
	/// Width of the walkable landscape. Together with m_landscape_ratio it sets the right edge for
	/// both the player and the cameras.
	/// </summary>
	public static float m_landscapewidth = 1890f;
	public static float m_landscape_ratio = 1f;
	public static bool m_touchenabled = true;

	private const float MOVESPEED = 150;
	private const float YPOSITION = -405;
	private const float TIMECHECK = 1.0f;

	/// <summary>
	/// Near attack reach in world units along x. Far attacks and several skills use multiples of
	/// it, for example 3 × 70 = 210.
	/// </summary>
	private float m_range = 70;
	/// <summary>
	/// Cooldown timers, index 0 for the far attack and index 1 for the near attack. Each grows up
	/// to TIMECHECK, and an attack may only start once its timer has reached that value.
	/// </summary>
	private float[] m_timer_attack = new float[2];

	public Camera m_camera01;
	public Camera m_camera02;
	public Camera m_camera03;
	/// <summary>
	/// Starting y of the three cameras, saved in Start and used as the base height for the screen
	/// shake.
	/// </summary>
	private float[] m_camy = new float[3];

	public UISprite m_bloodscreen;
	public UISprite m_failtext;
	public UISprite m_resultandscape;
	public UISprite m_successtext;

	public UISlider m_sliderHP;
	/// <summary>
	/// Sprite tint saved in Awake, so the red damage flash can be undone in LateUpdate.
	/// </summary>
	private float[] m_origincolor = new float[3];

	private GameObject m_shadow;
	private SpriteRenderer m_shadowrender;
	public static Camera m_cameraLayer01;
	public static Camera m_cameraLayer02;
	public static Texture2D m_texhp;
	public static GameObject m_obj_shadow;
	private bool m_isMoveKey = false;
	private string m_aniname;
	/// <summary>
	/// True while the grow skill plays its scale-up steps. Update does nothing else in that time.
	/// </summary>
	private bool m_isGrowing = false;
	/// <summary>
	/// Seconds left on the boost that follows growing. While it is above zero, attacks and skills
	/// deal more damage.
	/// </summary>
	public static float m_timer_cake = 0;
	public static int m_gameover = 0;
	/// <summary>
	/// m_state is the state in effect. m_changestate is the requested one, which OnGUI copies over
	/// and then plays m_aniname for.
	/// </summary>
	public static PlayerState m_state = PlayerState.State_Idle;
	public static PlayerState m_changestate = PlayerState.State_Idle;
	/// <summary>
	/// Movement factor from 0 to 1. A touch sets it to 1, and after release it falls at 5 per
	/// second, so the player glides for about 0.2 s.
	/// </summary>
	private float m_moveaccel = 0;
	private float m_timer_idle = 0;
	private float m_timer_shake = 0;
	/// <summary>
	/// Scale steps for the grow skill, one every 0.1 s for indices 0–7. Index 8 is the full boosted
	/// size that the shrink eases down from.
	/// </summary>
	private float[] _scale = new float[] {1.1f, 1, 1.15f, 1.1f, 1.2f, 1.15f, 1.25f, 1.2f, 1.28f};
	private float m_originscale = 1;
	/// <summary>
	/// Runs from 1 to 0 over one second once the boost ends, and is used as the lerp weight for the
	/// scale.
	/// </summary>
	private float m_timer_shrink = 0;
	/// <summary>
	/// Time left on the red blood overlay. LateUpdate turns it into the overlay's alpha.
	/// </summary>
	private float m_bloodtimer = 0;
	// 자동힐
	float m_timer_autoheal = 0;
	// 무적
	float m_unrivaltimer = 0;

	string m_strIdle;
	string m_strMove;
	string m_strAtk0;
	string m_strAtk1;
	string m_strDie;
	string m_strSklSword;
	string m_strSklGun;
	string m_strTrain;

	/// <summary>
	/// Index into _scale and the timer for the current grow step.
	/// </summary>
	private int _scindex;
	private float _sctimer;

	/// <summary>
	/// Works out a weapon set number from the two weapon purchase levels, for example (200, 100)
	/// gives 5 and (100, 200) gives 7. If that number is above 0, it swaps every base animation
	/// clip for the numbered version. Each base clip is removed by its mode-adjusted name and the
	/// new clip is loaded from the pad or the phone folder. If no pair matches, m stays 0 and the
	/// clips from Awake are kept.
	/// </summary>
	void set_change_weapon() {
		int m = 0;
		if (define._alice_weapon_buy [0] == 100 && define._alice_weapon_buy [1] == 0) {
			m = 1;
		}
		else if (define._alice_weapon_buy [0] == 0 && define._alice_weapon_buy [1] == 100) {
			m = 2;
		}
		// This chain is separate from the one above. (100, 0) and (0, 100) match nothing here, so
		// m keeps 1 or 2.
		if(define._alice_weapon_buy [0] == 100 && define._alice_weapon_buy [1] == 100) {
			m = 3;
		}
		else if(define._alice_weapon_buy [0] == 200 && define._alice_weapon_buy [1] == 0) {
			m = 4;
		}
		else if(define._alice_weapon_buy [0] == 200 && define._alice_weapon_buy [1] == 100) {
			m = 5;
		}
		else if(define._alice_weapon_buy [0] == 0 && define._alice_weapon_buy [1] == 200) {
			m = 6;
		}
		else if(define._alice_weapon_buy [0] == 100 && define._alice_weapon_buy [1] == 200) {
			m = 7;
		}
		else if(define._alice_weapon_buy [0] == 200 && define._alice_weapon_buy [1] == 200) {
			m = 8;
		}
		if (m > 0) {
			m_strIdle = define.Instance.get_namemode (string.Format ("Heroidle_{0}", m));
			m_strMove = define.Instance.get_namemode (string.Format ("Heromove_{0}", m));
			m_strAtk0 = define.Instance.get_namemode (string.Format ("Heroattack00_{0}", m));
			m_strAtk1 = define.Instance.get_namemode (string.Format ("Heroattack01_{0}", m));
			m_strDie = define.Instance.get_namemode (string.Format ("Herodie_{0}", m));
			m_strSklSword = define.Instance.get_namemode (string.Format ("Heroskill00_{0}", m));
			m_strSklGun = define.Instance.get_namemode (string.Format ("Heroskill01_{0}", m));
			m_strTrain = define.Instance.get_namemode (string.Format ("Heroskill_{0}", m));
			// str and ani line up by index: each base clip name in str is replaced by the clip
			// named at the same index in ani.
			string[] str = new string[]{ "Heroidle", "Heromove", "Heroattack00", "Heroattack01", "Herodie", "Heroskill00", "Heroskill01", "Heroskill_0"};
			string[] ani = new string[] {m_strIdle, m_strMove, m_strAtk0, m_strAtk1, m_strDie, m_strSklSword, m_strSklGun, m_strTrain};
			for (int i = 0; i < 8; ++i) {
				SpriteAnimationClip mclip;
				if (define.Instance.isPadMode ()) {
					mclip = Resources.Load ("char/army2/animation/" + ani [i]) as SpriteAnimationClip;
				} else {
					mclip = Resources.Load ("char/army/animation/" + ani [i]) as SpriteAnimationClip;
				}
				m_anim.RemoveClip (define.Instance.get_namemode(str[i]));
				m_anim.AddClip (mclip);
			}
			// Plays directly here rather than through set_anim, so the new idle clip shows at
			// once.
			m_anim.Play (m_strIdle);
		}
	}


	/// <summary>
	/// Caches components and the base clip names. It also resets the static game state, because
	/// static fields keep their values across scene loads. The shadow prefab loaded here is
	/// instantiated later in Start, so Awake must run first.
	/// </summary>
	void Awake() {
		m_anim = GetComponent<SpriteAnimation>();
		m_spriterender = GetComponent<SpriteRenderer>();
		m_origincolor [0] = m_spriterender.color.r;
		m_origincolor [1] = m_spriterender.color.g;
		m_origincolor [2] = m_spriterender.color.b;

		m_strIdle = define.Instance.get_namemode ("Heroidle");
		m_strMove = define.Instance.get_namemode ("Heromove");
		m_strAtk0 = define.Instance.get_namemode ("Heroattack00");
		m_strAtk1 = define.Instance.get_namemode ("Heroattack01");
		m_strDie = define.Instance.get_namemode ("Herodie");
		m_strSklSword = define.Instance.get_namemode ("Heroskill00");
		m_strSklGun = define.Instance.get_namemode ("Heroskill01");
		m_strTrain = define.Instance.get_namemode ("Heroskill_0");

		m_gameover = 0;
		m_state = PlayerState.State_Idle;
		m_changestate = PlayerState.State_Idle;
		GameObject obj = GameObject.Find ("Camera2DLayer01");
		m_cameraLayer01 = obj.GetComponent<Camera>();
		obj = GameObject.Find ("Camera2DLayer02");
		m_cameraLayer02 = obj.GetComponent<Camera>();
		m_texhp = Resources.Load("data/hp") as Texture2D;
		m_obj_shadow = Resources.Load("prefabs/shadow") as GameObject;

		m_timer_cake = 0;
	}

	/// <summary>
	/// Creates the shadow, then applies weapon clips and records camera heights and the original
	/// scale. Max HP grows with the level in define._alice_skillLv[0].
	/// </summary>
	void Start() {
		
		m_runs = GameObject.FindWithTag("GameState");
		m_shadow = (GameObject)Instantiate(m_obj_shadow, transform.position, Quaternion.identity);
		m_shadow.transform.localScale = new Vector3(0.7f, 0.7f, 1);
		m_shadowrender = m_shadow.GetComponent<SpriteRenderer>();
		m_sliderHP.sliderValue = 1;
		
		set_change_weapon ();

		m_camy [0] = m_camera01.transform.position.y;
		m_camy [1] = m_camera02.transform.position.y;
		m_camy [2] = m_camera03.transform.position.y;
		m_originscale = transform.localScale.y;

		m_chp = m_mhp = GameRoom.get_pointtype2 (100, 1.45f, define._alice_skillLv [0], 1.1f, 10);
	}

	/// <summary>
	/// Returns 1 and requests an attack state when a living enemy ahead of the player is in reach.
	/// It returns 0 when touch is disabled, when the player is in Damage or a later state, or when
	/// no target qualifies. Type 1 (near) needs a target within 0–70. Type 0 (far) needs one within
	/// 70–210, and it gives up at once if any enemy ahead is within 70. For example, an enemy at dx
	/// = 50 allows a near attack but blocks a far one.
	/// </summary>
	int check_attack(int atk_type) {
		if (!m_touchenabled) {
			return 0;
		}
		if (m_changestate > PlayerState.State_Damage) {
			return 0;
		}
		float target_dist = 10000;
		GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
		if (mobs.Length > 0) {
			float maxdist = atk_type == 0 ? m_range * 3f : m_range;
			float minx = atk_type == 0 ? 70 : 0;
			foreach(GameObject _mobobj in mobs) {
				GEnemy _mob = _mobobj.GetComponent<GEnemy>();
				float dx1 = _mobobj.transform.position.x - transform.position.x;
				// Enemies behind the player are never targets.
				if (dx1 < 0) {
					continue;
				}
				if(atk_type == 0 && dx1 <= minx) {
					return 0;
				}
				// A negative x scale means the player faces right, so enemies only count while the
				// player faces them.
				if(_mob.m_chp > 0 && transform.localScale.x < 0 && dx1 >= minx) {
					if(dx1 <= maxdist) {
						if(dx1 < target_dist) {
							target_dist = dx1;
						}
					}
				}
			}
			if(target_dist >= minx && target_dist <= maxdist) {
				if(atk_type == 0) {
					set_anim(PlayerState.State_FarAttack, m_strAtk0);
				}
				else {
					set_anim(PlayerState.State_NearAttack, m_strAtk1);
				}
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Clears shared statics and cached assets when the player is destroyed. Awake sets them again
	/// for the next player.
	/// </summary>
	void OnDestroy() {
		m_cameraLayer01 = null;
		m_texhp = null;
		m_obj_shadow = null;
		m_origincolor = null;
	}
	
	// Update is called once per frame
	void Update () {
		// All per-frame logic stops once the player is down, the game state has passed BRun, or
		// game over has been set.
		if (m_state == PlayerState.State_Down || GameRuns.m_state > GameRuns.GameState.BRun || m_gameover > 0) {
			return;
		}
		int atk_type;
		float _scx, _scy;
		// During growing, each 0.1 s step moves to the next _scale entry and keeps the facing
		// sign. After 8 steps (about 0.8 s), a 15 s boost starts and the player returns to idle.
		if (m_isGrowing) {
			_scx = (transform.localScale.x < 0 ? -1 : 1);
			_scy = _scale[_scindex] * define.rbd;
			set_scale(_scy * _scx, _scy);
			_sctimer += Time.smoothDeltaTime;
			if (_sctimer > 0.1f) {
				if(++_scindex >= 8) {
					m_isGrowing = false;
					m_timer_cake = 15;
					m_changestate = m_state = PlayerState.State_Idle;
				}
				_sctimer = 0;
			}
			return;
		}
		move_player ();
		move_camera ();
		// Auto-heal only runs outside invulnerability. Each second it queues 2.5% of max HP, so
		// 400 max HP heals 10 per second.
		if (m_unrivaltimer > 0) {
			m_unrivaltimer -= Time.smoothDeltaTime;
			if (m_unrivaltimer <= 0) {
				m_unrivaltimer = 0;
			}
		} else {
			m_timer_autoheal += Time.smoothDeltaTime;
			if (m_timer_autoheal > 1f) {
				m_timer_autoheal = 0;
				m_healpoint = (int)(m_mhp * 0.025f);
			}
		}
		// The queued heal is applied here and capped at max HP, and the HP bar is updated.
		if (m_healpoint > 0) {
			m_chp += m_healpoint;
			if (m_chp > m_mhp) {
				m_chp = m_mhp;
			}
			m_healpoint = 0;
			m_sliderHP.sliderValue = (float)m_chp / (float)m_mhp;
		}
		// When idle, the near attack (index 1) is tried before the far one. The first attack that
		// starts resets its own cooldown and ends the loop.
		if (m_state == PlayerState.State_Idle) {
			m_timer_idle += Time.smoothDeltaTime;
			if(m_timer_idle >= 0) {
				m_timer_idle = 0;
				for (atk_type = 1; atk_type >= 0; --atk_type) {
					if (m_timer_attack [atk_type] >= TIMECHECK) {
						if (check_attack (atk_type) > 0) {
							m_timer_attack[atk_type] = 0;
							break;
						}
					}
				}
			}
		}
		// The near cooldown advances in None, Idle, Move and FarAttack. The far cooldown advances
		// in None, Idle, Move and NearAttack. So neither one recharges while its own attack is
		// playing or while a skill or damage state is active.
		if (m_state == PlayerState.State_FarAttack || m_state < PlayerState.State_NearAttack) {
			m_timer_attack [1] += Time.smoothDeltaTime;
			if(m_timer_attack[1] >= TIMECHECK) {
				m_timer_attack [1] = TIMECHECK;
			}
		}
		if (m_state < PlayerState.State_FarAttack) {
			m_timer_attack [0] += Time.smoothDeltaTime;
			if(m_timer_attack[0] >= TIMECHECK) {
				m_timer_attack [0] = TIMECHECK;
			}
		}
		// When the boost ends, m_timer_shrink runs from 1 to 0 so the scale below eases from
		// _scale[8] back to the original.
		if (m_timer_cake > 0) {
			m_timer_cake -= Time.smoothDeltaTime;
			if(m_timer_cake <= 0) {
				m_timer_shrink = 1;
				m_timer_cake = 0;
			}
		}
		if (m_timer_shrink > 0) {
			m_timer_shrink -= Time.smoothDeltaTime;
			if(m_timer_shrink <= 0) {
				m_timer_shrink = 0;
			}
			_scx = (transform.localScale.x < 0 ? -1 : 1);
			// With m_timer_shrink at 1 the scale is _scale[8] × define.rbd, and at 0 it is
			// m_originscale. Halfway through, it is the midpoint of the two.
			_scy = Mathf.Lerp(m_originscale, _scale[8] * define.rbd, m_timer_shrink);
			set_scale(_scy * _scx, _scy);
		}
	}

	/// <summary>
	/// Runs after Update each frame and handles the timed visual effects and the result screens.
	/// </summary>
	void LateUpdate() {
		// The red hit tint lasts m_damagetimer seconds (0.1 after a hit) and is then replaced by
		// the saved original colour.
		if (m_chp > 0 && m_damagetimer > 0) {
			m_damagetimer -= Time.smoothDeltaTime;
			if(m_damagetimer <= 0) {
				m_damagetimer = 0;
				m_spriterender.color.r = m_origincolor[0];
				m_spriterender.color.g = m_origincolor[1];
				m_spriterender.color.b = m_origincolor[2];
			}
		}
		if (m_state == PlayerState.State_Down || m_gameover > 0) {
			// The fail text fades in at 0.3 alpha per second, taking about 3.3 s. When it is fully
			// shown, the game state object gets set_gameover. The result backdrop follows the same
			// alpha.
			if(m_failtext.gameObject.activeSelf && m_failtext.alpha < 1) {
				m_failtext.alpha += Time.smoothDeltaTime * 0.3f;
				if(m_failtext.alpha >= 1.0f) {
					m_failtext.alpha = 1.0f;
					m_runs.SendMessage("set_gameover", SendMessageOptions.DontRequireReceiver);
				}
				m_resultandscape.alpha = m_failtext.alpha;
			}
		}
		if (m_chp > 0 && m_bloodtimer > 0) {
			m_bloodtimer -= Time.smoothDeltaTime;
			if(m_bloodtimer <= 0) {
				m_bloodtimer = 0;
				m_bloodscreen.gameObject.SetActive(false);
			}
			// Alpha stays at the 0.8 cap until the timer drops below about 0.33, then fades
			// linearly. For example, a timer of 0.2 gives 0.16 × 3 = 0.48.
			float f = Mathf.Lerp(0, 0.8f, m_bloodtimer)*3;
			if(f > 0.8f) {
				f = 0.8f;
			}
			m_bloodscreen.alpha = f;
		}
		// The success text fades in over 2 s, then the game state object is asked to show the
		// clear window.
		if (m_successtext.gameObject.activeSelf && m_successtext.alpha < 1) {
			m_successtext.alpha += Time.smoothDeltaTime * 0.5f;
			if(m_successtext.alpha >= 1.0f) {
				m_successtext.alpha = 1.0f;
				m_runs.SendMessage("show_clearwindow", SendMessageOptions.DontRequireReceiver);
			}
			m_resultandscape.alpha = m_successtext.alpha;
		}
	}

	/// <summary>
	/// Applies a requested state change together with its animation. Because of this, set_anim
	/// requests show up one OnGUI pass later.
	/// </summary>
	void OnGUI() {
		if (m_state != m_changestate) {
			m_state = m_changestate;
			m_anim.Play(m_aniname);
		}
    }

	/// <summary>
	/// Only records the request; OnGUI applies it. Repeating the state that is already requested is
	/// ignored, so its animation is not restarted.
	/// </summary>
	void set_anim(PlayerState state, string animname) {
		if (m_changestate == state) {
			return;
		}
		m_changestate = state;
		m_aniname = animname;
	}

	void set_scale(float x, float y) {
		Vector3 scale = transform.localScale;
		scale.Set(x, y, 1);
		transform.localScale = scale;
	}

	/// <summary>
	/// Reads touch input into direction and acceleration, then moves the player and its shadow,
	/// with x kept between 60 and the landscape width minus 50. With default values that range is
	/// 60–1840.
	/// </summary>
	void move_player() {
		
		if (m_touchenabled) {
			if (Input.touchCount > 0) {  // 모바일 터치
				// If the first touch hits any object in GameRuns.m_touchexception, it does not
				// count as movement. Any movement in progress stops, the player turns right and
				// idles, and the method returns before the position is updated.
				foreach (GameObject obj in GameRuns.m_touchexception) {
					Ray c = UICamera.currentCamera.ScreenPointToRay (Input.touches [0].position);
					RaycastHit h;
					if (obj.collider.Raycast (c, out h, 1000.0f)) {
						if (m_isMoveKey || m_moveaccel > 0) {
							m_isMoveKey = false;
							m_moveaccel = 0;
							m_direction.x = 1;
							set_scale (-m_direction.x * Mathf.Abs (transform.localScale.x), transform.localScale.y);
							set_anim (PlayerState.State_Idle, m_strIdle);
						}
						return;
					}
				}
			}
		}
		
		// The screen centre is the default pivot for left/right touches. When the player's screen
		// x is more than 40 px from the centre, the player's own screen position becomes the
		// pivot.
		float touch_center = Screen.width/2;
		if (Input.GetMouseButton (0) || Input.touchCount > 0) {
			float center2D = m_cameraLayer02.WorldToScreenPoint(transform.position).x;
			float mean = center2D - touch_center;
			if(Mathf.Abs(mean) > 40) {
				touch_center = center2D;
			}
		}
		// Movement needs a touch, enabled touch input, positive HP, and both the current and
		// requested states below Damage, so attacks in progress are not cut off by movement.
		if (m_touchenabled && m_changestate < PlayerState.State_Damage && m_state < PlayerState.State_Damage && m_chp > 0 && Input.touchCount > 0) {  // 모바일 터치
			Touch touch = Input.touches[0];
			m_isMoveKey = true;
			m_moveaccel = 1;
			m_direction.x = (touch.position.x < touch_center)?-1:1;
			set_scale(-m_direction.x * Mathf.Abs(transform.localScale.x), transform.localScale.y);
			// If a move clip was already requested, it is resumed and both states are set
			// directly. This skips OnGUI, so the move animation is not restarted.
			if(m_aniname != null && m_aniname.Contains("move")) {
				m_anim.Resume(m_strMove);
				m_state = PlayerState.State_Move;
				m_changestate = PlayerState.State_Move;
			}
			else {
				set_anim(PlayerState.State_Move, m_strMove);
			}
		}
		else {
			m_isMoveKey = false;
		}
		
		Vector3 pos = transform.position;
		if (m_chp > 0) {
		// After release the factor decays. When it reaches zero, the player goes idle and turns
		// back to face right.
		if (!m_isMoveKey && m_moveaccel > 0) {
			m_moveaccel -= Time.smoothDeltaTime * 5.0f;
			if(m_moveaccel <= 0) {
				m_moveaccel = 0;
				set_anim(PlayerState.State_Idle, m_strIdle);
				m_direction.x = 1;
				set_scale(-m_direction.x * Mathf.Abs(transform.localScale.x), transform.localScale.y);
			}
		}
		if (m_moveaccel > 0) {
			pos.x += MOVESPEED * m_direction.x * Time.smoothDeltaTime * m_moveaccel;
			if (pos.x < 60) {
				pos.x = 60;	
			}
			if (pos.x > m_landscapewidth * m_landscape_ratio - 50) {
				pos.x = m_landscapewidth * m_landscape_ratio - 50;
			}
		}
		}
		m_shadow.transform.position = pos;
		m_shadowrender.depth = m_spriterender.depth + 1;
		transform.position = pos;
	}

	void set_vector3(Vector3 pos, float x, float y, float z) {
		Vector3 o = pos;
		o.x = x;
		o.y = y;
		o.z = z;
		pos = o;
	}

	/// <summary>
	/// Moves three cameras as parallax layers. Camera 1 follows the player's x, clamped to [240,
	/// width − 240] and eased 10% per frame. Cameras 2 and 3 use that eased x scaled by 1892/1890
	/// and 1440/1890, each with its own clamp. For example, x = 1000 puts camera 3 at about 762.
	/// </summary>
	void move_camera() {
		float margin = 240;
		Vector3 pos = transform.position;
		if (pos.x < margin) {
			pos.x = margin;	
		}
		if (pos.x > m_landscapewidth * m_landscape_ratio - margin) {
			pos.x = m_landscapewidth * m_landscape_ratio - margin;
		}
		pos.x = Mathf.Lerp (m_camera01.transform.position.x, pos.x, 0.1f);
		if (m_timer_shake > 0) {
			// During a shake the height is raised above the saved base in proportion to the timer,
			// for example 30 × 0.3 = 9 units at the start, and it settles back as the timer runs
			// out.
			pos.y = Mathf.LerpAngle(m_camy[0], m_camy[0]+30, m_timer_shake);
		}
		Vector3 v;
		float _width = 1892f;
		float _mul = _width / m_landscapewidth;
		float camx = pos.x * _mul;
		if (camx < margin) {
			camx = margin;	
		}
		if (camx > _width * m_landscape_ratio - margin) {
			camx = _width * m_landscape_ratio - margin;
		}
		v = m_camera01.transform.position;
		v.Set(pos.x, m_timer_shake > 0 ? pos.y : m_camera01.transform.position.y, m_camera01.transform.position.z);
		m_camera01.transform.position = v;
		v = m_camera02.transform.position;
		if (m_timer_shake > 0) {
			v.y = Mathf.LerpAngle(m_camy[1], m_camy[1]+30, m_timer_shake);
		}
		v.Set(camx, v.y, v.z);
		m_camera02.transform.position = v;
		_width = 1440f;
		_mul = _width / m_landscapewidth;
		camx = pos.x * _mul;
		if (camx < margin) {
			camx = margin;	
		}
		if (camx > _width * m_landscape_ratio - margin) {
			camx = _width * m_landscape_ratio - margin;
		}
		v = m_camera03.transform.position;
		if (m_timer_shake > 0) {
			v.y = Mathf.LerpAngle(m_camy[2], m_camy[2]+30, m_timer_shake);
		}
		v.Set(camx, v.y, v.z);
		m_camera03.transform.position = v;
		if (m_timer_shake > 0) {
			m_timer_shake -= Time.smoothDeltaTime;
			if (m_timer_shake <= 0) {
				m_timer_shake = 0;
			}
		}
	}

	/// <summary>
	/// Received when the game is lost without the player dying. It freezes Update through
	/// m_gameover, shows the full blood overlay, and opens the fail text at alpha 0 so LateUpdate
	/// can fade it in.
	/// </summary>
	void set_gameover() {
		m_gameover = 1;
		m_bloodtimer = 1;
		m_bloodscreen.gameObject.SetActive(true);
		m_bloodscreen.alpha = 1;
		m_failtext.gameObject.SetActive(true);
		m_resultandscape.gameObject.SetActive(true);
		m_failtext.alpha = 0;
		m_resultandscape.alpha = 0;

		set_anim (PlayerState.State_Idle, m_strIdle);
	}

	/// <summary>
	/// Applies incoming damage. The first hit that would kill the player leaves 1 HP and grants 5 s
	/// of invulnerability, and all hits in its first second are ignored. A killing hit during the
	/// remaining 4 s sends the player down. Once the timer is back at 0, the next killing hit is
	/// saved the same way.
	/// </summary>
	void set_damage(int p) {
		if (m_unrivaltimer > 4) {
			return;
		}
		if (m_chp <= 0 || m_gameover > 0) {
			return;
		}
		if (m_timer_cake > 0 && define._alice_skillLv [4] > 0) {
			p = p / (int)((150 + (define._alice_skillLv [4] - 1) * 10f)/100f);
		}
		m_chp -= p;
		if (m_chp <= 0) {
			if (m_unrivaltimer == 0) {
				m_chp = 1;
				m_unrivaltimer = 5;
			} else {
				m_chp = 0;
				set_anim (PlayerState.State_Down, m_strDie);
				play_wave (40);
			}
		} else {
			m_spriterender.color.r = 1;
			m_spriterender.color.g = 0.2f;
			m_spriterender.color.b = 0.2f;
			m_damagetimer = 0.1f;
		}

		// Below a third of max HP, the blood overlay flashes and there is a 50% chance of a hurt
		// sound.
		if (m_chp < (m_mhp/3)) {
			m_bloodtimer = 1;
			m_bloodscreen.gameObject.SetActive(true);
			m_bloodscreen.alpha = 0.8f;
			if( m_chp > 0 && Random.Range(0, 100) < 50) {
				play_wave(39);
			}
		}
		

		m_sliderHP.sliderValue = (float)m_chp / (float)m_mhp;
		// Forwards the damage amount to the game state object after the HP bar has been updated.
		m_runs.SendMessage("set_damage", p, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Stops movement, turns the player to face right, and requests the state and clip for the
	/// chosen skill. Index 3 also starts the grow sequence that Update steps through. Other index
	/// values only stop movement and set the facing.
	/// </summary>
	public void action_skill(int skillidx) {
		if (m_chp <= 0) {
			return;
		}
		m_isMoveKey = false;
		m_moveaccel = 0;
		if (transform.localScale.x > 0) {
			set_scale(-transform.localScale.x, transform.localScale.y);
		}
		if (skillidx == 0) {
			set_anim (PlayerState.State_SwordSkill, m_strSklSword);
		} else if (skillidx == 1) {
			set_anim (PlayerState.State_GunSkill, m_strSklGun);
		} else if (skillidx == 2) {
			set_anim (PlayerState.State_MachineGun, define.Instance.get_namemode("Heroskill02"));
		} else if (skillidx == 3) {
			_scindex = 0;
			_sctimer = 0;
			m_isGrowing = true;
			set_anim (PlayerState.State_Giant, m_strIdle);
			play_wave(46);
		} else if (skillidx == 4) {
			set_anim (PlayerState.State_Hammer, define.Instance.get_namemode("Heroskill03"));
		} else if (skillidx == 5) {
			set_anim (PlayerState.State_Train, m_strTrain);
		}
	}

	void set_gameclear() {
		m_successtext.gameObject.SetActive(true);
		m_resultandscape.gameObject.SetActive(true);
		m_successtext.alpha = 0;
		m_resultandscape.alpha = 0;
		m_timer_idle = 0;
		set_anim (PlayerState.State_Idle, m_strIdle);
	}

	/// <summary>
	/// Scales attack damage by pointbase percent plus 10 per skill level above 1. For example,
	/// pointbase 150 at level 3 gives 170%, so 100 becomes 170.
	/// </summary>
	int get_increase_cake(int pointbase, int baseatk) {
		int ret = baseatk;
		ret = (int)(ret * ((pointbase + (define._alice_skillLv [4] - 1) * 10f)/100f));
		return ret;
	}
	
	/// <summary>
	/// Animation event for a normal attack hit. It computes damage from evt.intParameter, the boost
	/// and the weapon level (×1.3 at 100, ×1.5 at 200; near attacks use weapon slot 0 and others
	/// slot 1). It then picks the nearest living enemy ahead within 70 (near) or 210 (far) and hits
	/// every enemy within 30 units of that target's x.
	/// </summary>
	void StartAttack(SpriteAnimationEvent evt) {
		int inx = evt.intParameter;
		int atk = 0;
		if (inx == 0) {
			atk = GameRoom.get_pointtype2 (5, 1.4f, define._alice_skillLv [0], 1.1f, 10);
		} else if (inx == 1) {
			atk = GameRoom.get_pointtype2 (9, 1.45f, define._alice_skillLv [0], 1.1f, 10);
		}
		if (m_timer_cake > 0) {
			atk = get_increase_cake(150, atk);
		}
		if (m_state == PlayerState.State_NearAttack) {
			if (define._alice_weapon_buy [0] == 100) {
				atk = (int)(atk * 1.3f);
			} else if (define._alice_weapon_buy [0] == 200) {
				atk = (int)(atk * 1.5f);
			}
		} else {
			if (define._alice_weapon_buy [1] == 100) {
				atk = (int)(atk * 1.3f);
			} else if (define._alice_weapon_buy [1] == 200) {
				atk = (int)(atk * 1.5f);
			}
		}
		float range = m_state == PlayerState.State_NearAttack ? m_range : m_range * 3f;
		GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
		if (mobs.Length > 0) {
			float mindist = 100000f;
			GameObject mobobj = null;
			foreach(GameObject _mobobj in mobs) {
				GEnemy _mob = _mobobj.GetComponent<GEnemy>();
				float dx1 = _mobobj.transform.position.x - transform.position.x;
				if (dx1 > 0) {
					if (dx1 < range && dx1 < mindist && _mob.m_chp > 0) {
						mindist = dx1;
						mobobj = _mobobj;
					}
				}
			}
			if (mobobj != null) {
				foreach(GameObject _mobobj in mobs) {
					float dx = _mobobj.transform.position.x - mobobj.transform.position.x;
					if (Mathf.Abs (dx) < 30) {
						Vector3 bp = _mobobj.transform.position;
						GameObject blood;
						if (m_state == PlayerState.State_NearAttack) {
							blood = GameRuns.find_charobj(define.Instance.get_namemode("prefabs/blood00"));
							blood.transform.position = new Vector3(bp.x, bp.y + 40f, bp.z);
							blood.SendMessage("initialize", false, SendMessageOptions.DontRequireReceiver);
							play_wave(define._alice_weapon_buy [0] == 100 ? 4 : 3);
						} else {
							blood = GameRuns.find_charobj(define.Instance.get_namemode("prefabs/blood01"));
							blood.transform.position = new Vector3(bp.x, bp.y + 40f, bp.z);
							blood.SendMessage("initialize", false, SendMessageOptions.DontRequireReceiver);
							play_wave(define._alice_weapon_buy [1] == 100 ? 6 : 5);
						}
						_mobobj.SendMessage("set_damage", atk, SendMessageOptions.DontRequireReceiver);
						blood.transform.localScale = new Vector3(1 * define.rbd, 1 * define.rbd, 1);
					}
				}
				// Only the main target of a near attack gets EF_BLOW.
				if (m_state == PlayerState.State_NearAttack) {
					if (mobobj != null) {
						GEnemy emob = mobobj.GetComponent<GEnemy>();
						emob.m_flag |= EF_BLOW;
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends the sound to GameRuns, or to GameTutorial when the game state object's name does not
	/// contain "GameRuns".
	/// </summary>
	void play_wave(int idx) {
		if (m_runs.name.Contains("GameRuns")) {
			GameRuns run = m_runs.GetComponent<GameRuns>();
			if (run != null) {
				run.play_wave(idx);
			}
		} else {
			GameTutorial run = m_runs.GetComponent<GameTutorial>();
			if (run != null) {
				run.play_wave(idx);
			}
		}
	}

	void set_idle() {
		m_timer_idle = 0;
		set_anim(PlayerState.State_Idle, m_strIdle);
	}
	
	/// <summary>
	/// Animation event at the end of an attack. The skill states, which come after State_Down in
	/// the enum, are left running; lower states return to idle.
	/// </summary>
	void EndAttack(SpriteAnimationEvent evt) {
		if (m_changestate > PlayerState.State_Down) {
			return;
		}
		set_idle();
	}
	
	/// <summary>
	/// Animation event at the end of the death clip. It shows the fail text at alpha 0, and
	/// LateUpdate fades it in because the state is Down.
	/// </summary>
	void EndDown(SpriteAnimationEvent evt) {
		m_failtext.gameObject.SetActive(true);
		m_resultandscape.gameObject.SetActive(true);
		m_failtext.alpha = 0;
		m_resultandscape.alpha = 0;
	}

	/// <summary>
	/// The order is part of the logic: code compares with &lt; and &gt; against Damage, Down,
	/// NearAttack and FarAttack. Inserting or reordering members changes which states allow
	/// movement, attacks and cooldowns.
	/// </summary>
	public enum PlayerState {
		State_None,
		State_Idle,
		State_Move,
		State_NearAttack,
		State_FarAttack,
		State_Damage,
		State_Down,
		State_SwordSkill,
		State_GunSkill,
		State_MachineGun,
		State_Hammer,
		State_Giant,
		State_Train
	}

	/// <summary>
	/// Animation event for a skill hit, chosen by evt.intParameter. 0 hits the nearest living enemy
	/// ahead within 210 and every living enemy within 100 of it. 1 hits all living enemies ahead
	/// within 105. 2 hits one random living enemy ahead within 210. 3 hits all living enemies ahead
	/// within 175 and shakes the cameras. 5 spawns the train prefab. Under the boost, damage is
	/// ×1.5.
	/// </summary>
	void StartSkill(SpriteAnimationEvent evt) {
		int inx = evt.intParameter;
		if (inx == 0) {
			play_wave(43);
			GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
			if (mobs.Length > 0) {
				int atk = GameRoom.get_pointtype2 (20, 1.4f, define._alice_skillLv [1], 1.1f, 10);

				if (m_timer_cake > 0) {
					atk = (int)(atk * 1.5f);
				}
				int range = (int)(m_range * 3);
				float mindist = 100000f;
				GameObject mobobj = null;
				foreach(GameObject _mobobj in mobs) {
					GEnemy _mob = _mobobj.GetComponent<GEnemy>();
					float dx1 = _mobobj.transform.position.x - transform.position.x;
					if (dx1 > 0) {
						if (dx1 < range && dx1 < mindist && _mob.m_chp > 0) {
							mindist = dx1;
							mobobj = _mobobj;
						}
					}
				}
				if (mobobj != null) {
					foreach(GameObject _mobobj in mobs) {
						GEnemy _mob = _mobobj.GetComponent<GEnemy>();
						float dx = _mobobj.transform.position.x - mobobj.transform.position.x;
						if (Mathf.Abs (dx) < 100 && _mob.m_chp > 0) {
							_mobobj.SendMessage("set_damage", atk, SendMessageOptions.DontRequireReceiver);
							Vector3 bp = _mobobj.transform.position;
							GameObject blood = GameRuns.find_charobj(define.Instance.get_namemode("prefabs/blood01"));
							blood.transform.position = new Vector3(bp.x, bp.y + 40f, bp.z);
							blood.SendMessage("initialize", false, SendMessageOptions.DontRequireReceiver);
							blood.transform.localScale = new Vector3(-1 * define.rbd, 1 * define.rbd, 1);
						}
					}
					GEnemy emob = mobobj.GetComponent<GEnemy>();
					// Only the main target is blown back.
					emob.addFlag(EF_BLOW);
				}
			}
		} else if (inx == 1) {
			play_wave(44);
			GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
			if (mobs.Length > 0) {
				int atk = GameRoom.get_pointtype2 (36, 1.4f, define._alice_skillLv [2], 1.1f, 10);
				if (m_timer_cake > 0) {
					atk = (int)(atk * 1.5f);
				}
				int range = (int)(m_range * 1.5f);
				foreach(GameObject _mobobj in mobs) {
					GEnemy _mob = _mobobj.GetComponent<GEnemy>();
					float dx = _mobobj.transform.position.x - transform.position.x;
					if (dx > 0 && dx < range && _mob.m_chp > 0) {
						_mobobj.SendMessage("set_damage", atk, SendMessageOptions.DontRequireReceiver);
						if (Random.Range(0, 100) < 50) {
							_mob.addFlag(EF_BLOW);
						}
						Vector3 bp = _mobobj.transform.position;
						GameObject blood = GameRuns.find_charobj(define.Instance.get_namemode("prefabs/blood00"));
						blood.transform.position = new Vector3(bp.x, bp.y + 40f, bp.z);
						blood.SendMessage("initialize", false, SendMessageOptions.DontRequireReceiver);
						blood.transform.localScale = new Vector3(1 * define.rbd, 1 * define.rbd, 1);
					}
				}
			}
		} else if (inx == 2) {
			play_wave(45);
			GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
			if (mobs.Length > 0) {
				int atk = GameRoom.get_pointtype2 (18, 1.3f, define._alice_skillLv [3], 1.1f, 10);
				int range = (int)(m_range * 3);
				List<GameObject> l = new List<GameObject>();
				foreach(GameObject _mobobj in mobs) {
					GEnemy _mob = _mobobj.GetComponent<GEnemy>();
					float dx = _mobobj.transform.position.x - transform.position.x;
					if (dx > 0 && dx < range && _mob.m_chp > 0) {
						l.Add (_mobobj);
					}
				}
				if (l.Count > 0) {
					if (m_timer_cake > 0) {
						atk = (int)(atk * 1.5f);
					}
					int _inx = Random.Range (0, l.Count);
					l [_inx].SendMessage ("set_damage", atk, SendMessageOptions.DontRequireReceiver);
					GEnemy emob = l [_inx].GetComponent<GEnemy>();
					if (Random.Range (0, 100) < 30) {
						emob.addFlag (EF_BLOW);
					}

					Vector3 bp = l [_inx].transform.position;
					GameObject blood = GameRuns.find_charobj (define.Instance.get_namemode ("prefabs/blood01"));
					blood.transform.position = new Vector3 (bp.x, bp.y + 40f, bp.z);
					blood.SendMessage ("initialize", false, SendMessageOptions.DontRequireReceiver);
					blood.transform.localScale = new Vector3 (-1 * define.rbd, 1 * define.rbd, 1);
				}
				l = null;
			}
		} else if (inx == 3) {
			play_wave(47);
			GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
			if (mobs.Length > 0) {
				int atk = GameRoom.get_pointtype2 (200, 1.3f, define._alice_skillLv [5], 1.1f, 10);
				if (m_timer_cake > 0) {
					atk = (int)(atk * 1.5f);
				}
				int range = (int)(m_range * 2.5f);
				foreach(GameObject _mobobj in mobs) {
					GEnemy _mob = _mobobj.GetComponent<GEnemy>();
					float dx = _mobobj.transform.position.x - transform.position.x;
					if (dx > 0 && dx < range && _mob.m_chp > 0) {
						_mobobj.SendMessage("set_damage", atk, SendMessageOptions.DontRequireReceiver);
						// Each enemy hit has a 30% chance of being knocked down; the others are
						// blown back.
						_mob.addFlag(Random.Range(0, 100) < 30 ? EF_KNOCKDOWN : EF_BLOW);
						Vector3 bp = _mobobj.transform.position;
						GameObject blood = GameRuns.find_charobj(define.Instance.get_namemode("prefabs/blood00"));
						blood.transform.position = new Vector3(bp.x, bp.y + 40f, bp.z);
						blood.SendMessage("initialize", false, SendMessageOptions.DontRequireReceiver);
						blood.transform.localScale = new Vector3(1 * define.rbd, 1 * define.rbd, 1);
					}
				}
			}
			// Starts a 0.3 s camera shake, which move_camera counts down.
			m_timer_shake = 0.3f;
		} else if (inx == 4) {

		} else if (inx == 5) {
			m_runs.SendMessage("play_wave", 48, SendMessageOptions.DontRequireReceiver);
			Object train = Resources.Load(define.Instance.get_namemode("prefabs/train"));
			Instantiate (train, new Vector3 (0, 1620, 0), Quaternion.identity);
		}
	}

	/// <summary>
	/// Animation event at the end of a skill. It always returns to idle, unlike EndAttack.
	/// </summary>
	void EndSkill(SpriteAnimationEvent evt) {
		set_idle();
	}

	void OnClickButtonUp(string type) {
	}

	void OnClickButtonDown(string type) {
	}
}
