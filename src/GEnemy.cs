/*
 * Drives one battlefield unit, either an enemy (m_type 0) that walks toward lower x and targets
 * objects tagged "Army", or a mirrored army unit (m_type 1) that walks toward higher x and targets
 * "Mob". A create_* call sets side, kind and position. After that, Update runs a small state
 * machine in which the idle and move states poll check_attack on timers, and check_attack fills
 * m_hits and requests attack, move or idle. Animation events StartAttack, EndAttack, EndDamage and
 * EndDown apply hits or heals and move the state on. Incoming damage is queued by set_damage and
 * applied by calc_hppoint on the next Update, and states requested through set_anim only start
 * playing in OnGUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EasyMotion2D;

public class GEnemy : GObject
{
	/// <summary>
	/// State order matters because check_attack, calc_hppoint and set_damage compare states with
	/// &lt; and &gt;=. BDamage, BDied and BVictory therefore all block retargeting and further
	/// hits, so a new state must be placed in the list with that in mind.
	/// </summary>
	private enum EnemyState
	{
		BNone,
		BIdle,
		BMove,
		BAttack,
		BDamage,
		BDied,
		BVictory //추가승리
	};

	private int m_type;	// 0-enemy 1-army;
	/// <summary>
	/// m_state is the state currently playing and m_changestate is the one requested by set_anim.
	/// They differ until OnGUI copies m_changestate over and plays m_aniname.
	/// </summary>
	private EnemyState m_state = EnemyState.BIdle;
	private EnemyState m_changestate = EnemyState.BIdle;
	/// <summary>
	/// Animation name for the pending state, including any suffixes set_anim appended.
	/// </summary>
	private string m_aniname = string.Empty;

	/// <summary>
	/// Seconds spent idle; check_attack runs each time it reaches 1.
	/// </summary>
	private float m_timer_idle = 0f;
	/// <summary>
	/// Shared by all units: false freezes every unit's Update.
	/// </summary>
	public static bool m_enabled = true;
	/// <summary>
	/// Shared switch for item drops when an enemy dies.
	/// </summary>
	public static bool m_drapitem = true;
	/// <summary>
	/// RGB captured in Awake so the red hit flash can be undone.
	/// </summary>
	private float[] m_origincolor = new float[3];

	/// <summary>
	/// Death fade countdown, which EndDown starts at 2 s once hp is 0.
	/// </summary>
	private float m_killtimer = 0f;
	/// <summary>
	/// Targets picked by check_attack and consumed by StartAttack when the attack animation fires
	/// its event; each check clears it first.
	/// </summary>
	private List<GObject> m_hits = new List<GObject>();

	/// <summary>
	/// Seconds since the last check_attack while moving; a new check runs after more than 0.3 s.
	/// </summary>
	private float m_timer_move = 0f;
	/// <summary>
	/// Reach in x units for targeting, healing and the home check.
	/// </summary>
	public float m_range = 65f;
	/// <summary>
	/// Knockdown recovery countdown; EndDown sets it to 2 s for a unit still alive.
	/// </summary>
	private float m_timer_down = 0.0f;

	/// <summary>
	/// Shadow made in initialize; it follows the unit in Update and is destroyed with it.
	/// </summary>
	private GameObject m_shadow = null;
	private SpriteRenderer m_shadowrender;
	/// <summary>
	/// x of the home that enemies attack when within m_range of it.
	/// </summary>
	private float home_pos = 80f;
	/// <summary>
	/// Caches components and the GameState object used for sounds and death messages, and keeps the
	/// starting colour.
	/// </summary>
	void Awake()
	{
		m_spriterender = GetComponent<SpriteRenderer>();
		m_anim = GetComponent<SpriteAnimation>();
		m_runs = GameObject.FindWithTag("GameState");
		m_origincolor[0] = m_spriterender.color.r;
		m_origincolor[1] = m_spriterender.color.g;
		m_origincolor[2] = m_spriterender.color.b;
	}
	void Start()
	{
		// The animation name is M or A plus the two-digit kind, e.g. enemy kind 3 gives M03move.
		if (m_type == 0) { set_anim (EnemyState.BMove, string.Format ("M{0:00}move", m_kind));}
		else {set_anim (EnemyState.BMove, string.Format ("A{0:00}move", m_kind));}
	}

	/// <summary>
	/// The shadow is a separate scene object, not a child of the unit, so it has to be removed
	/// here.
	/// </summary>
	void OnDestroy()
	{
		if (m_shadow != null) {
			DestroyImmediate(m_shadow.gameObject);
			m_shadow=null;
		}

		m_origincolor=null;
	}

	/// <summary>
	/// Unlike set_anim, this sets both states at once and cross-fades immediately instead of
	/// waiting for OnGUI, and it adds no pad-mode suffix.
	/// </summary>
	void set_anim_justly(EnemyState state, string anim)
	{
		// Army kind 0 uses its "_1" animations while GameRuns.m_no4Enable is above zero;
		// set_damage and StartAttack test the same condition.
		if (GameRuns.m_no4Enable > 0 && m_type == 1 && m_kind == 0)
		{
			anim += "_1";
		}

		m_changestate = m_state = state;
		m_aniname = anim;
		m_anim.CrossFade(m_aniname);
	}

	void set_anim(EnemyState state, string anim)
	{
		// Requesting the state that is already pending does nothing, so repeated polls do not
		// restart an animation. The name is only stored here and is played later by OnGUI.
		if (state == m_changestate) return;
		
		if (GameRuns.m_no4Enable > 0 && m_type == 1 && m_kind == 0)
		{
			anim += "_1";
		}

		// The pad suffix comes after any "_1", e.g. A00move_1@2x.
		if (define.Instance.isPadMode ()) {
			anim = anim + "@2x";
		}
		
		m_changestate = state;
		m_aniname = anim;
	}

	/// <summary>
	/// The first call instantiates the shadow at 0.7 scale; later calls reuse it, move it under the
	/// unit and reactivate it. It also resets opacity, life and all timers so a reused unit carries
	/// no leftover countdowns.
	/// </summary>
	public void initialize()
	{
		if (m_shadow == null)
		{
			m_shadow = (GameObject)Instantiate(GPlayer.m_obj_shadow, transform.position, Quaternion.identity);
			m_shadowrender = m_shadow.GetComponent<SpriteRenderer>();
			m_shadow.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f); 
		} else
		{
			Vector3 pos = m_shadow.transform.position;
			pos.Set(transform.position.x, transform.position.y, transform.position.z);
			m_shadow.SetActive(true);
			m_shadow.transform.position = pos;
		}
		if (m_spriterender != null)
		{
			// Undoes the sprite's death fade and the shadow hiding done in EndDown.
			m_spriterender.color.a = 1.0f;
			m_shadowrender.color.a = 1.0f;
		}
		// An m_life of -1 makes Update deactivate the unit, so it is reset here.
		m_life = 0;
		m_timer_idle = m_killtimer = m_timer_move = m_timer_down = 0.0f;
	}

	public void create_enemy(int kind, int idx, Vector2 pos)
	{
		m_kind = kind;
		m_idnr = idx;
		m_type = 0;
		// z is y - 727, e.g. y 977 gives z 250 and y 900 gives z 173. Update copies z into the
		// sprite depth, so units are layered by their y.
		transform.position = new Vector3(pos.x, pos.y, 250.0f - (977.0f - pos.y));
		if (define.Instance.isPadMode ()) {
			// Pad mode halves the size; enemies keep a positive x scale.
			transform.localScale = new Vector3 (0.5f, 0.5f, 1);
		} else {
			transform.localScale = new Vector3 (1, 1, 1);
		}
		initialize();
		// Enemies walk toward lower x.
		m_velocity.x = -1.0f;
		m_velocity.y = 0;
		if (m_anim != null)
		{
			set_anim(EnemyState.BIdle, string.Format("M{0:00}idle", m_kind));
		}
	}

	public void create_army(int kind, int idx, Vector2 pos)
	{
		m_kind = kind;
		m_idnr = idx;
		m_type = 1;
		transform.position = new Vector3(pos.x, pos.y, 250.0f - (977.0f - pos.y));
		if (define.Instance.isPadMode ()) {
			// A negative x scale mirrors army sprites.
			transform.localScale = new Vector3 (-0.5f, 0.5f, 1);
		} else {
			transform.localScale = new Vector3 (-1, 1, 1);
		}
		initialize();
		// Army units walk toward higher x.
		m_velocity.x = 1.0f;
		m_velocity.y = 0;
		if (m_anim != null)
		{
			set_anim(EnemyState.BIdle, string.Format("A{0:00}idle", m_kind));
		}

		// Random.Range(0, 100) yields 0 to 99, so sound 7 plays 70 times in 100 and sound 8 the
		// rest.
		play_wave(Random.Range(0, 100) < 70 ?7 : 8);
	}

	/// <summary>
	/// Coroutine for a living unit: it idles, waits 0 to 2 s, then switches to victory when the
	/// roll lands on 31 to 99, which is 69 chances in 100. It builds only A-prefixed names.
	/// </summary>
	IEnumerator set_victory()//추가승리
	{
		if(m_chp>0){
			set_anim(EnemyState.BIdle, string.Format("A{0:00}idle", m_kind));
			yield return new WaitForSeconds(Random.Range(0, 2.0f));
			if(Random.Range(0, 100)>30){
				set_anim(EnemyState.BVictory, string.Format("A{0:00}victory", m_kind));
			}
		}
	}

	/// <summary>
	/// Targets are living "Army" objects at lower x within m_range, measured in x only. With no
	/// target, a unit within m_range of home_pos attacks the home and otherwise walks on. Healers
	/// return from their own branch and never reach the home check.
	/// </summary>
	void check_attack_enemy()
	{
		m_hits.Clear();
		Vector3 pos = transform.position;

		// Healer: finds the farthest living Mob behind it. If that one is in range, it picks the
		// living Mob behind it in range with the lowest hp ratio.
		if (m_kind == 5)
		{
			float dist = 0.0f;
			GObject obj = null;
			GameObject[] objs = GameObject.FindGameObjectsWithTag("Mob");
			foreach (GameObject sobj in objs)
			{
				float range = sobj.transform.position.x - pos.x;
				if (range < 0 && Mathf.Abs(range) > dist)
				{
					GObject gobj = sobj.GetComponent<GObject>();
					if (gobj.m_chp > 0)
					{
						dist = Mathf.Abs(range);
						obj = gobj;
					}
				}
			}

			if (obj != null)
			{
				if (dist <= m_range)
				{
					GObject hitobj = obj;
					foreach (GameObject sobj in objs)
					{
						float range = sobj.transform.position.x - pos.x;
						if (range <= 0 && Mathf.Abs(range) < m_range)
						{
							GObject gobj = sobj.GetComponent<GObject>();
							if (gobj.m_chp > 0)
							{
								if ((gobj.m_chp / (float)gobj.m_mhp) < (hitobj.m_chp / (float)hitobj.m_mhp))
									hitobj = gobj;
							}
						}
					}
					m_hits.Add(hitobj);

					if (m_hits.Count > 0)
					{
						set_anim(EnemyState.BAttack, string.Format("M{0:00}attack", m_kind));
						return;
					}
				}
				else
				{
					// The farthest living Mob is beyond reach, so the healer keeps walking.
					set_anim(EnemyState.BMove, string.Format("M{0:00}move", m_kind));
					return;
				}
			}
			else
			{
				// With no living Mob at lower x, the healer idles.
				set_anim(EnemyState.BIdle, string.Format("M{0:00}idle", m_kind));
				return;
			}
		}
		else if (m_kind == 12)
		{
			// Kind 12 never attacks. A living Army in range makes it idle; otherwise it falls
			// through to the home check, which also idles it near home.
			GameObject[] objs = GameObject.FindGameObjectsWithTag("Army");
			foreach (GameObject sobj in objs)
			{
				float range = sobj.transform.position.x - pos.x;
				GObject obj = sobj.GetComponent<GObject>();
				if (range < 0 && Mathf.Abs(range) < m_range && obj.m_chp>0)
				{
					set_anim(EnemyState.BIdle, string.Format("M{0:00}idle", m_kind));
					return;
				}
			}
		}
		else
		{
			// Kinds 2 and 3 lock onto the nearest living Army in range. Kind 2 then hits every
			// living Army within 25 x of that target, e.g. a target at 400 also brings in units at
			// 380 and 420, while kind 3 hits only the nearest.
			if (m_kind == 2 || m_kind == 3)
			{
				// Start value far above m_range, so the first match wins.
				float dist = 100000f;
				GameObject gobj = null;
				GameObject[] objs = GameObject.FindGameObjectsWithTag("Army");
				foreach (GameObject sobj in objs)
				{
					float range = sobj.transform.position.x - pos.x;
					GObject gobj_check = sobj.GetComponent<GObject>();
					if (range < 0 && Mathf.Abs(range) < m_range && Mathf.Abs(range) < dist && gobj_check.m_chp>0)
					{
						gobj = sobj;
						dist = Mathf.Abs(range);
					}
				}
				if (gobj != null)
				{
					if (m_kind == 2)
					{
						foreach (GameObject sobj in objs)
						{
							GObject gobj_check = sobj.GetComponent<GObject>();
							float range = sobj.transform.position.x - gobj.transform.position.x;
							if (Mathf.Abs(range) < 25f && gobj_check.m_chp>0)
							{
								m_hits.Add(gobj_check);
							}
						}
					}
					else
					{
						m_hits.Add( gobj.GetComponent<GObject>());
					}
				}
			}
			else
			{
				// Other kinds hit every living Army in range at once.
				GameObject[] objs = GameObject.FindGameObjectsWithTag("Army");
				foreach (GameObject sobj in objs)
				{
					GObject gobj = sobj.GetComponent<GObject>();
					float range = sobj.transform.position.x - pos.x;
					if (range < 0 && Mathf.Abs(range) < m_range && gobj.m_chp>0)
					{
						m_hits.Add(gobj);
					}
				}
			}

			if (m_hits.Count > 0)
			{
				set_anim(EnemyState.BAttack, string.Format("M{0:00}attack", m_kind));
				return;
			}

			//(home is near by current position to set attacking mode)
		}
		// Reached when no target was found. E.g. at x 120 the distance to home is 40 < 65, so the
		// unit attacks and StartAttack damages the home through set_damage_home.
		float dist_home = home_pos - pos.x;
		if (Mathf.Abs(dist_home) < m_range)
		{
			if(m_kind == 12)
				set_anim(EnemyState.BIdle, string.Format("M{0:00}idle", m_kind));
			else
				set_anim(EnemyState.BAttack, string.Format("M{0:00}attack", m_kind));
		}
		else
		{
			set_anim(EnemyState.BMove, string.Format("M{0:00}move", m_kind));
		}
	}

	/// <summary>
	/// Mirror of check_attack_enemy for army units: targets are living "Mob" objects at higher x,
	/// and the range and splash limits are inclusive (&lt;=) where the enemy version uses &lt;.
	/// There is no home check, so with no target an army unit walks on.
	/// </summary>
	void check_attack_army()
	{
		m_hits.Clear();
		Vector3 pos = transform.position;

		// Healer: reaches the farthest living ally ahead, then heals the one ahead in range with
		// the lowest hp ratio.
		if (m_kind == 6)
		{
			float dist = 0.0f;
			GObject obj = null;
			GameObject[] objs = GameObject.FindGameObjectsWithTag("Army");
			foreach (GameObject sobj in objs)
			{
				float range = sobj.transform.position.x - pos.x;
				if (range > 0 && range > dist)
				{
					GObject gobj = sobj.GetComponent<GObject>();
					if (gobj.m_chp > 0)
					{
						dist = range;
						obj = gobj;
					}
				}
			}

			if (obj != null)
			{
				if (dist <= m_range)
				{
					GObject hitobj = obj;
					foreach (GameObject sobj in objs)
					{
						float range = sobj.transform.position.x - pos.x;
						if (range >= 0 && range < m_range)
						{
							GObject gobj = sobj.GetComponent<GObject>();
							if (gobj.m_chp > 0)
							{
								if ((gobj.m_chp / (float)gobj.m_mhp) < (hitobj.m_chp / (float)hitobj.m_mhp))
									hitobj = gobj;
							}
						}
					}
					m_hits.Add(hitobj);

					if (m_hits.Count > 0)
					{
						set_anim(EnemyState.BAttack, string.Format("A{0:00}attack", m_kind));
						return;
					}
				}
				else
				{
					set_anim(EnemyState.BMove, string.Format("A{0:00}move", m_kind));
					return;
				}
			}
			else
			{
				set_anim(EnemyState.BIdle, string.Format("A{0:00}idle", m_kind));
				return;
			}
		}
		else if (m_kind == 4)
		{
			// Kind 4 never attacks; it walks while any Army unit is more than 80 further along in
			// x and idles otherwise.
			GameObject[] objs = GameObject.FindGameObjectsWithTag("Army");
			foreach (GameObject sobj in objs)
			{
				float range = sobj.transform.position.x - transform.position.x;
				
				if (range > 0 &&  range > 80f)
				{
					if (m_state != EnemyState.BMove)
						set_anim(EnemyState.BMove, string.Format("A{0:00}move", m_kind));
					return;
				}
			}
			// Resetting the idle timer delays the next check by a full second.
			m_timer_idle = 0;
			set_anim(EnemyState.BIdle, string.Format("A{0:00}idle", m_kind));
			return;
		}
		else
		{
			
			// Kind 3 takes only the nearest Mob; kind 2 also takes every living Mob within 25 x of
			// it.
			if (m_kind == 2 || m_kind == 3)
			{
				float dist = 100000f;
				GameObject gobj = null;
				GameObject[] objs = GameObject.FindGameObjectsWithTag("Mob");
				foreach (GameObject sobj in objs)
				{
					GObject gobj_check = sobj.GetComponent<GObject>();
					float range = sobj.transform.position.x - pos.x;
					if ( range > 0 && range <= m_range && gobj_check.m_chp>0 && range < dist)
					{
						dist = range;
						gobj = sobj;
					}
				}
				if (gobj != null)
				{
					if (m_kind == 3)
					{
						m_hits.Add( gobj.GetComponent<GObject>());
					}
					else
					{
						foreach (GameObject sobj in objs)
						{
							GObject gobj_check = sobj.GetComponent<GObject>();
							float range = sobj.transform.position.x - gobj.transform.position.x;
							if (Mathf.Abs(range) <= 25f && gobj_check.m_chp>0)
							{
								m_hits.Add(gobj_check);
							}
						}
					}
				}
			}
			else
			{
				GameObject[] objs = GameObject.FindGameObjectsWithTag("Mob");
				foreach (GameObject sobj in objs)
				{
					GObject gobj = sobj.GetComponent<GObject>();
					float range = sobj.transform.position.x - pos.x;
					if ( range > 0 && range <= m_range && gobj.m_chp>0)
					{
						m_hits.Add(gobj);
					}
				}
			}

			if (m_hits.Count > 0)
			{
				set_anim(EnemyState.BAttack, string.Format("A{0:00}attack", m_kind));
				return;
			}
		}
		
		// Any kind that found no target walks on.
		set_anim(EnemyState.BMove, string.Format("A{0:00}move", m_kind));
	}

	/// <summary>
	/// Retargets only while alive and only when the pending state is BNone, BIdle, BMove or
	/// BAttack. A unit pending knockback, knockdown, death or victory keeps its state.
	/// </summary>
	void check_attack()
	{
		if (m_changestate < EnemyState.BDamage && m_chp>0)
		{
			if (m_type == 0) { check_attack_enemy(); }
			else { check_attack_army(); }
		}
	}

	/// <summary>
	/// Applies the pending state before the pause check, so a requested animation starts even while
	/// paused. After that, the hp bar is drawn for 2.5 s after each hit or heal.
	/// </summary>
	void OnGUI()
	{
		if (m_state != m_changestate)
		{
			m_state = m_changestate;
			m_anim.Play(m_aniname);
		}

		// While paused, or while GameRuns.m_offwith is set, the bar is neither counted down nor
		// drawn.
		if (GameRuns.m_state >= GameRuns.GameState.BPause || GameRuns.m_offwith != null)
		{
			return;
		}
		if (m_hpgage_timer > 0f)
		{
			m_hpgage_timer -= Time.smoothDeltaTime;
			if (m_hpgage_timer <= 0f)
			{
				m_hpgage_timer = 0f;
			}
			if (m_chp > 0)
			{
				// GUI y grows downward, so the camera's screen y is flipped. The bar sits 84
				// scaled pixels above the unit and is centred by its 27-pixel half-width.
				Vector3 posCam = GPlayer.m_cameraLayer02.WorldToScreenPoint(transform.position);
				float ratio = m_chp / (float)m_mhp;
				float gy = define.screenheight - posCam.y - 84f * define.ratioy;
				// The first draw is the full 54 by 6 background from texture row 0. The second
				// draws the fill from row 12 for enemies or row 6 for army, with its width scaled
				// by the hp ratio, e.g. 30 of 60 hp gives a 27-pixel fill.
				define.Instance.DrawTextureWithTexCoords(GPlayer.m_texhp, posCam.x - 27f * define.ratiox, gy, 54f * define.ratiox, 6f * define.ratioy, 0f, 0f, 54f, 6f);
				define.Instance.DrawTextureWithTexCoords(GPlayer.m_texhp, posCam.x - 27f * define.ratiox, gy, 54f * ratio * define.ratiox, 6f * define.ratioy, 0f, (m_type == 0 ? 12f : 6f), 54f * ratio, 6f);
			}
		}
	}

	/// <summary>
	/// Applies queued damage and heal, then acts on m_state. Idle and move poll check_attack,
	/// attack waits for animation events, damage slides the unit back, and died runs either
	/// knockdown recovery or the death fade. Skipped when GameRuns.m_state is above BPause or
	/// m_enabled is false.
	/// </summary>
	void Update()
	{
		if (GameRuns.m_state > GameRuns.GameState.BPause || !m_enabled)
		{
			return;
		}//return state

		// Damage queued by set_damage since the last frame is applied in one call.
		if (m_hitpoint > 0)
		{
			calc_hppoint(m_hitpoint);
			m_hitpoint = 0;
		}

		// Heals land here, capped at m_mhp, e.g. 55 of 60 hp plus 10 gives 60.
		if (m_healpoint > 0)
		{
			m_chp += m_healpoint;
			if (m_chp > m_mhp) m_chp = m_mhp;
			m_hpgage_timer = 2.5f;
			m_healpoint = 0;
		}

		if (m_state == EnemyState.BIdle)
		{
			m_timer_idle += Time.smoothDeltaTime;
			if (m_timer_idle >= 1.0f)
			{
				m_timer_idle = 0;
				check_attack();				
			}
		}
		else if (m_state == EnemyState.BMove)
		{
			Vector3 curpos = transform.position;
			// Enemies stop below x 100 and army units above x 1800, but they stay in the move
			// state and keep polling check_attack.
			if ((m_type == 0 && curpos.x < 100f)){}
			else if ((m_type == 1 && curpos.x > 1800f)){}
			else
			{
				curpos.x += m_velocity.x * m_speed * Time.smoothDeltaTime;
			}

			// Keeps the unit inside the landscape edge, with a margin of 30 for enemies and 70 for
			// army.
			float width = m_type == 0 ? 30f : 70f;
			if (curpos.x > GPlayer.m_landscapewidth * GPlayer.m_landscape_ratio - width)
			{
				curpos.x = GPlayer.m_landscapewidth * GPlayer.m_landscape_ratio - width;
			}

			transform.position = curpos;
			m_shadow.transform.position = curpos;

			m_timer_move += Time.smoothDeltaTime;
			if (m_timer_move > 0.3f)
			{
				m_timer_move = 0.0f;
				check_attack();
			}
		}//move
		else if (m_state <= EnemyState.BAttack)
		{
		}//attack
		else if (m_state == EnemyState.BDamage)
		{
			// Knockback pushes the unit opposite to m_velocity until EndDamage returns it to idle.
			Vector3 curpos = transform.position;
			curpos.x -= m_velocity.x * m_speed * Time.smoothDeltaTime;
			curpos.y -= m_velocity.y * m_speed * Time.smoothDeltaTime;
			transform.position = curpos;
			m_shadow.transform.position = curpos;
		}
		else if(m_state == EnemyState.BDied)
		{		
			// A knocked-down unit that is still alive waits out m_timer_down, then gets up to
			// idle.
			if (m_timer_down > 0)
			{
				m_timer_down -= Time.smoothDeltaTime;
				if (m_timer_down <= 0.0f)
				{
					m_timer_down = 0;
					if (m_type == 0) { set_anim(EnemyState.BIdle, string.Format("M{0:00}idle", m_kind)); }
					else { set_anim(EnemyState.BIdle, string.Format("A{0:00}idle", m_kind)); }
				}
			}
			else if (m_killtimer > 0)
			{
				// A dead unit fades over m_killtimer and is then marked with m_life -1; only
				// enemies report to GameState through die_actor.
				m_killtimer -= Time.smoothDeltaTime;
				if (m_killtimer <= 0)
				{
					m_killtimer = 0;
					m_life = -1;
					if (m_type == 0) m_runs.SendMessage("die_actor", this, SendMessageOptions.DontRequireReceiver);
				}
				// Mathf.Lerp clamps t to 0..1, so alpha holds at 2 while more than 1 s remains and
				// then falls linearly, e.g. 0.5 with 0.25 s left.
				m_spriterender.color.a = Mathf.Lerp(0, 2.0f, m_killtimer);
			}
		}
		
		// Ends the red hit flash once its 0.1 s runs out by restoring the colour saved in Awake.
		if (m_chp > 0 && m_damagetimer > 0f)
		{
			m_damagetimer -= Time.smoothDeltaTime;
			if (m_damagetimer <= 0f)
			{
				m_damagetimer = 0f;
				m_spriterender.color.r = m_origincolor[0];
				m_spriterender.color.g = m_origincolor[1];
				m_spriterender.color.b = m_origincolor[2];
			}
		}
		
		// Depth follows z, which create_* derived from y; the shadow sits one depth step from the
		// unit.
		m_spriterender.depth = (int)transform.position.z;
		m_shadowrender.depth = m_spriterender.depth + 1;

		// The unit and shadow are deactivated, not destroyed, and initialize can bring the shadow
		// back.
		if (m_life == -1)
		{
			gameObject.SetActive(false);
			m_shadow.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Applies a batch of damage. At most one flag is consumed per call, checked in the order
	/// EF_BLOW, EF_BLOWPER, EF_KNOCKDOWN. A hit that leaves hp above zero tints the unit red; one
	/// that reaches zero starts the die animation, plays a death sound and, for enemies, rolls
	/// drops.
	/// </summary>
	void calc_hppoint(int p)
	{
		// Ignores empty hits, dead units and units already down.
		if (p < 1 || m_chp <= 0 || m_changestate >= EnemyState.BDied) return;

		// The hit sound plays only when no flash is running, so hits within 0.1 s of each other do
		// not stack it.
		if (m_damagetimer == 0f)
		{
			play_wave(49);
		}

		m_damagestandtimer = 0.3f;

		if ((m_flag & GObject.EF_BLOW) != 0)
		{
			popFlag(GObject.EF_BLOW);
			{
				// EF_BLOW knocks back only units with m_blowed of 30 or more.
				if (m_blowed >= 30)
				{
					set_anim(EnemyState.BDamage, string.Format(m_type == 0 ? "M{0:00}damage" : "A{0:00}damage", m_kind));
				}
			}
		}
		else if ((m_flag & GObject.EF_BLOWPER) != 0)
		{
			popFlag(GObject.EF_BLOWPER);
			{
				// EF_BLOWPER knocks back with an m_blowed percent chance, e.g. m_blowed 25
				// succeeds on rolls 0 to 24.
				if (Random.Range(0, 100) < m_blowed)
				{
					set_anim(EnemyState.BDamage, string.Format(m_type == 0 ? "M{0:00}damage" : "A{0:00}damage", m_kind));
				}
			}
		}
		else if ((m_flag & GObject.EF_KNOCKDOWN) != 0)
		{
			// EF_KNOCKDOWN requests BDied even when hp stays positive; EndDown then starts the
			// recovery timer instead of the death fade.
			popFlag(GObject.EF_KNOCKDOWN);
			set_anim(EnemyState.BDied, string.Format(m_type == 0 ? "M{0:00}die" : "A{0:00}die", m_kind));
		}

		m_chp -= p;
		if (m_chp > 0)
		{
			m_spriterender.color.r = 1f;
			m_spriterender.color.g = 0.2f;
			m_spriterender.color.b = 0.2f;
			m_damagetimer = 0.1f;
		}

		if (m_chp <= 0)
		{
			m_chp = 0;
			// If the knockdown above already requested BDied, set_anim ignores this second
			// request.
			if (m_type == 0) { set_anim(EnemyState.BDied, string.Format("M{0:00}die", m_kind)); }
			else { set_anim(EnemyState.BDied, string.Format("A{0:00}die", m_kind)); }

			// The death sound comes from a per-side table indexed by m_kind.
			int snd = 0;
			if (m_type == 0)
			{
				int[] ss = {24, 24, 25, 25, 26, 20, 27, 26, 28, 29, 30, 31, 27, 0};
				snd = ss[m_kind];
			}
			else
			{
				int[] ss = {16 ,17 ,18 ,16 ,19 ,17 ,20 ,21 ,18 ,22};
				snd = ss[m_kind];
			}
			play_wave(snd);

			if (m_type == 0)
			{
				// Kinds 4, 5, 7 and 12 roll twice, kind 6 three times, kinds 8 to 11 six times,
				// and others once.
				int dropnr = 1;
				if (m_kind == 4 || m_kind == 5 || m_kind == 7 || m_kind == 12) dropnr = 2;
				else if (m_kind == 6) dropnr = 3;
				else if (m_kind == 8 || m_kind == 9 || m_kind == 10 || m_kind == 11) dropnr = 6;
				for (int i = 0; i<dropnr; i++)
				{
					string dropobj = "";
					// Rolls 0 to 69 give a coin and 70 to 89 bread; 90 to 99 leave dropobj empty,
					// so the length test skips the drop.
					int p1 = Random.Range(0, 100);
					if (p1 < 70)
					{
						dropobj = define.Instance.get_namemode("prefabs/dropitem_coin");
					}
					else if (p1 < 90)
					{
						dropobj =define.Instance.get_namemode("prefabs/dropitem_bread");
					}
					if (dropobj.Length > 1 && m_drapitem)
					{
						// Each item lands up to 49 units left or right of the unit.
						int dx = Random.Range(0, 50);
						dx *= Random.Range(0, 100) < 50 ? 1 : -1;
						{
							GameObject obj = GameRuns.find_charobj(dropobj);
							obj.transform.position = new Vector3(transform.position.x + dx, transform.position.y, transform.position.z);
							obj.SendMessage("initialize", SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds the hit to what the next Update applies. It is ignored during damage or death states
	/// and when dead, so a knocked-back unit cannot be hit again.
	/// </summary>
	void set_damage(int hitpoint)
	{
		if (m_state >= EnemyState.BDamage || m_chp <= 0) return;
		
		// Army kind 0 with m_no4Enable takes two thirds, truncated, e.g. 10 becomes 6; enemy kind
		// 12 takes a third by integer division, e.g. 10 becomes 3.
		if(m_type == 1 && GameRuns.m_no4Enable > 0 && m_kind == 0){
			hitpoint = (int) (hitpoint/1.5f);
		}else if(m_type == 0 && m_kind == 12){
			hitpoint /= 3;
		}
		
		// Every accepted hit deals at least 1, e.g. 2 on kind 12 would be 0 and becomes 1.
		if(hitpoint < 1) {
			hitpoint = 1;
		}
		
		// Hits within one frame add up and are applied together by the next Update.
		m_hitpoint += hitpoint;
		m_hpgage_timer = 2.5f;
	}

	public void set_scale(float x, float y)
	{
		Vector3 scale = transform.localScale;
		scale.Set(x, y, 1);
		transform.localScale = scale;
	}

	private void play_wave(int idx)
	{
		if(m_runs.name.Contains("GameRuns")){
			GameRuns gr = m_runs.GetComponent<GameRuns>();
			if(gr != null){
				gr.play_wave(idx);
			}
		}else{
			GameTutorial gt = m_runs.GetComponent<GameTutorial>();
			if(gt != null){
				gt.play_wave(idx);
			}
		}
	}

	//anim
	void StartAttack(SpriteAnimationEvent evt)
	{
		// Called by an event in the attack animation and applies the effect to the m_hits gathered
		// by the last check_attack. Enemy kind 5 and army kind 6 heal instead of damaging,
		// re-checking range and hp first.
		if (m_type == 0)
		{
			if (m_kind == 5)
			{
				foreach (GObject sobj in m_hits)
				{
					Vector3 pos = sobj.transform.position;
					float range = pos.x - transform.position.x;
					if (range <= 0 && Mathf.Abs(range) <= m_range)
					{
						GObject obj = sobj.GetComponent<GObject>();
						if (obj.m_chp > 0)
						{
							// add_hp replaces any pending heal rather than adding to it;
							// GEnemy.Update applies it, capped.
							obj.add_hp(m_atk);

							GameObject gobj = GameRuns.find_charobj(define.Instance.get_namemode("prefabs/healing"));
							gobj.transform.position = obj.transform.position;
							gobj.SendMessage("initialize", false, SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}
			else
			{
				foreach (GObject sobj in m_hits)
				{
					sobj.SendMessage("set_damage", m_atk, SendMessageOptions.DontRequireReceiver);
					if (m_blowatk > 0)
					{
						// The target reads the flag in calc_hppoint on its next Update, together
						// with this queued damage, so setting it after set_damage still takes
						// effect.
						sobj.addFlag(GObject.EF_BLOWPER);
					}

					Vector3 pos = sobj.transform.position;
					GameObject gobj = GameRuns.find_charobj(define.Instance.get_namemode("prefabs/blood00"));
					gobj.transform.position = new Vector3(pos.x, pos.y + 40.0f, pos.z);
					// The negative x scale mirrors the blood effect for hits from the enemy side.
					gobj.transform.localScale = new Vector3(-1f * define.rbd, 1f * define.rbd, 1f);
					gobj.SendMessage("initialize", false, SendMessageOptions.DontRequireReceiver);

					int sndno = 3;
					if (m_kind ==3) sndno = 5;
					else if(m_kind == 9 || m_kind == 10) sndno = 35;
					play_wave(sndno);
				}

				// The home takes damage too when in reach, even if units were hit in the same
				// swing.
				float dist = home_pos - transform.position.x;
				if (Mathf.Abs(dist) < m_range)
				{
					m_runs.SendMessage("set_damage_home", m_atk, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		else
		{
			if (m_kind == 6)
			{
				foreach (GObject sobj in m_hits)
				{
					Vector3 pos = sobj.transform.position;
					float range = pos.x - transform.position.x;
					if (range >= 0 && range <= m_range)
					{
						GObject obj = sobj.GetComponent<GObject>();
						if (obj.m_chp > 0)
						{
							obj.add_hp(m_atk);

							GameObject gobj = GameRuns.find_charobj(define.Instance.get_namemode("prefabs/healing"));
							gobj.transform.position = obj.transform.position;
							gobj.SendMessage("initialize", false, SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}
			else
			{
				
				foreach (GObject sobj in m_hits)
				{
					Vector3 pos = sobj.transform.position;

					
					int atk_final = m_atk;
					// With GameRuns.m_no4Enable above zero, army kind 0 deals 1.5 times,
					// truncated, and kind 3 double, e.g. 15 becomes 22 or 30.
					if (GameRuns.m_no4Enable > 0){
						if(m_kind == 0)
							atk_final = (int) (m_atk * 1.5f);
						else if(m_kind == 3)
							atk_final = m_atk * 2;
					}
					
					if (m_kind == 3)
					{
						// Kind 3 hands the target and damage to an arrow object instead of
						// damaging here; the arrow prefab changes with m_no4Enable.
						GameObject obj = GameRuns.find_charobj(GameRuns.m_no4Enable > 0 ? "prefabs/arrow01": "prefabs/arrow00");
						{
						obj.transform.position = new Vector3(transform.position.x, transform.position.y + 32f, transform.position.z);
						obj.SendMessage ("set_target", sobj, SendMessageOptions.DontRequireReceiver);
						obj.SendMessage ("set_atkpoint", atk_final, SendMessageOptions.DontRequireReceiver);

						play_wave (23);//soundeffect
						}
					}
					else
					{
						//sword sound
						play_wave(3);
						sobj.SendMessage("set_damage", atk_final, SendMessageOptions.DontRequireReceiver);
						
						if (m_blowatk > 0)
						{
							sobj.addFlag(GObject.EF_BLOWPER);
						}

						GameObject gobj = GameRuns.find_charobj(define.Instance.get_namemode("prefabs/blood00"));
						gobj.transform.position = new Vector3(pos.x, pos.y + 40.0f, pos.z);
						gobj.SendMessage("initialize", false, SendMessageOptions.DontRequireReceiver);
						gobj.transform.localScale = new Vector3(1f * define.rbd, 1f * define.rbd, 1f);
					}
				}
			}
		}
	}

	/// <summary>
	/// The reset timer makes the next check_attack wait a full second.
	/// </summary>
	void EndAttack(SpriteAnimationEvent evt)
	{
		m_timer_idle = 0f;
		if (m_type == 0) { set_anim(EnemyState.BIdle, string.Format("M{0:00}idle", m_kind)); }
		else { set_anim(EnemyState.BIdle, string.Format("A{0:00}idle", m_kind)); }
	}

	/// <summary>
	/// Called at the end of the down animation, which both knockdown and death reach. A living unit
	/// waits 2 s to get up, while a dead one starts the 2 s fade and has its shadow hidden at once.
	/// </summary>
	void EndDown(SpriteAnimationEvent evt)
	{
		if (m_chp > 0)
		{
			m_timer_down = 2.0f;
		}
		else
		{
			m_killtimer = 2.0f;
			m_shadowrender.color.a = 0f;
		}
	}

	/// <summary>
	/// The timer starts at 0.9, so the next check_attack comes 0.1 s after the unit returns to
	/// idle.
	/// </summary>
	void EndDamage(SpriteAnimationEvent evt)
	{
		m_timer_idle = 0.9f;
		if (m_type == 0) { set_anim(EnemyState.BIdle, string.Format("M{0:00}idle", m_kind)); }
		else { set_anim(EnemyState.BIdle, string.Format("A{0:00}idle", m_kind)); }
	}
}
