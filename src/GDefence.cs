/*
 * Runs a stationary defender of one of two types. Type 0 shoots arrows at the first living Mob
 * found in range on either side. Type 1 fires a cannon only to its right and damages every Mob
 * near the impact. set_anim queues a state and animation name, and Update applies the queued
 * change with a cross-fade. While idle, a timer gates check_attack, which picks a target and
 * switches to the attack animation; StartAttack and EndAttack take animation events, deliver the
 * hit and return to idle.
 */
using UnityEngine;

public class GDefence : GObject
{
	enum DefenceState
	{
		BNone = 0,
		BIdle,
		BMove,
		BAttack,
		BDamage,
		BDied,
	};
	
	DefenceState	m_state = DefenceState.BIdle;
	DefenceState	m_changestate;
	
	int m_type;
	
	string	m_aniname;
	
	float	m_timer_idle;
	float	m_max_idletime;
	
	int		m_target_idx;
	int		m_depth;
	
	int		m_range = 300;
	int 	m_minrange = 80;
	
	void Awake()
	{
		m_spriterender = GetComponent<EasyMotion2D.SpriteRenderer>();
		m_anim = GetComponent<EasyMotion2D.SpriteAnimation>();
		// Starting equal to m_state means Update does not cross-fade until set_anim has supplied
		// an animation name.
		m_changestate = m_state;
	} 
	
	void Start ()
	{
		if(m_type == 1)
		{
			m_anim.StopAll();
			m_anim.Play(define.Instance.get_namemode("Cannonidle"));
		}
		
		set_scale(-1.0f, 1.0f);
	}
	
	void set_depth(int depth)
	{
		m_depth = depth;	
	}
	
	void set_scale(float x, float y)
	{
		Vector3 scale = transform.localScale;
		if(define.Instance.isPadMode())
		{
			scale.Set(x*0.5f, y*0.5f, 1);		
		}
		else
		{
			scale.Set(x, y, 1);	
		}
		transform.localScale = scale;	
	}
	
	void initialize(int type)
	{
		m_type = type;
		if(type == 0)
		{
			m_max_idletime = 1.0f;
			m_atk = GameRoom.get_pointtype2(4, 1.4f, define._headLv[1], 1.1f, 10);
		}
		else if(type == 1)
		{
			m_max_idletime = 5.0f;
			// Only type 1 widens the default 300-unit range.
			m_range = 340;
			m_atk = GameRoom.get_pointtype2(100, 1.4f, define._headLv[2], 1.1f, 3);
		}
	}
	
	void set_anim(DefenceState state, string anim)
	{
		// A request for the state that is already current or queued is ignored.
		if(state == m_changestate)
			return;
			
		if(null != m_aniname && m_aniname.Length > 0)
			m_anim.Pause(m_aniname);
		
		m_changestate = state;
		m_aniname = anim;
	}
	
	int check_attack()
	{
		GameObject[] ens = GameObject.FindGameObjectsWithTag("Mob");
        foreach (GameObject enemy in ens)
        {
            float ex = enemy.transform.position.x - transform.position.x;

			if(m_type==1 && ex<0)
				continue;
			
            // A Mob counts when 80 < |dx| <= range. For example, dx=-150 qualifies for type 0 but
            // not type 1, and dx=50 is too close for both.
            if(Mathf.Abs(ex)<=m_range && Mathf.Abs(ex)>m_minrange)
            {
                GObject go = enemy.GetComponent<GObject>();
                if(go.m_chp>0)
                {
					m_target_idx = go.m_idnr;
					if(m_type==0)
					{
						// The sign of the x scale turns the archer to face the target.
						set_scale((ex < 0) ? 1.0f : -1.0f,1);
						set_anim(DefenceState.BAttack, define.Instance.get_namemode("Ambushattack"));
					}
					else
					{
						GameObject gamestate = GameObject.FindWithTag("GameState");
		                if(gamestate != null)
		                    gamestate.SendMessage("play_wave", 43, SendMessageOptions.DontRequireReceiver);
						set_anim(DefenceState.BAttack, define.Instance.get_namemode("Cannon"));
					}
					return 1;
                }
            }
        }
		
		return 0;
	}
	
	void Update ()
	{
		if(m_state != m_changestate)
		{
			m_state = m_changestate;
			
			m_anim.CrossFade(m_aniname,0.3f);
		}
		
		if(m_state == DefenceState.BIdle)
		{
			m_timer_idle += Time.smoothDeltaTime;
			// On a miss the timer drops to one second below the limit, so the search repeats about
			// every second. Type 1 retries at 4 s instead of waiting 5 more, and for type 0 this
			// is the same as a reset to 0.
			if(m_timer_idle >= m_max_idletime)
			{
				if(check_attack()>0)	
				{
					m_timer_idle = 0.0f;
				}
				else
				{
					m_timer_idle = m_max_idletime-1.0f;
				}
			}	
		}
		
		// A positive depth is reapplied every frame, and zero leaves the renderer's depth alone.
		if(m_depth>0) 
			m_spriterender.depth = m_depth;
	}
	
	/// <summary>
	/// Only the target's id was kept, so the Mob is looked up again here; if none matches, nothing
	/// is fired.
	/// </summary>
	void StartAttack(EasyMotion2D.SpriteAnimationEvent evt)
	{
		GObject target = null;
		
		GameObject[] ens = GameObject.FindGameObjectsWithTag("Mob");
		foreach (GameObject enemy in ens)
        {
			GEnemy ge = enemy.GetComponent<GEnemy>();
            if(ge.m_idnr == m_target_idx)
            {
                target = ge;
                break;
            }
        }
		
		if(target != null)
		{
			if(m_type==0)
			{
				GameObject arrow = GameRuns.find_charobj("prefabs/arrow00");
				// Position must be set before set_target, which takes the aim direction from the
				// arrow's current position.
				arrow.transform.position = new Vector3(transform.position.x, transform.position.y+32, transform.position.z);
				arrow.SendMessage("set_target",target,SendMessageOptions.DontRequireReceiver);
				arrow.SendMessage("set_atkpoint",m_atk,SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				Vector3 org = target.transform.position;
				Object.Instantiate(Resources.Load(define.Instance.get_namemode("prefabs/cannonEF")), new Vector3(org.x, org.y+40, org.z), Quaternion.identity); 
				
				foreach (GameObject enemy in ens)
		        {   
					GEnemy ge = enemy.GetComponent<GEnemy>();
					
					float ex = target.transform.position.x - enemy.transform.position.x;
                    // The splash hits every Mob within 40 x-units of the target, the target
                    // included.
                    if(Mathf.Abs(ex)<40)
                    {
		                enemy.SendMessage("set_damage",m_atk,SendMessageOptions.DontRequireReceiver); 
						// Random.Range with ints excludes 100, so values 0 to 29 give a 30%
						// chance.
						if(Random.Range(0, 100) < 30)
						{
							ge.addFlag(GObject.EF_BLOW);
						}
						
						Vector3 pos = enemy.transform.position;
						GameObject effect_obj = GameRuns.find_charobj(define.Instance.get_namemode("prefabs/blood00"));
						effect_obj.transform.position = new Vector3(pos.x, pos.y+40, pos.z); 
						effect_obj.transform.localScale = new Vector3(1.0f*define.rbd, 1.0f*define.rbd, 1);
						effect_obj.SendMessage("initialize", false, SendMessageOptions.DontRequireReceiver);
					}
                }
			}
		}
	}
	
	void EndAttack(EasyMotion2D.SpriteAnimationEvent evt)
	{
		// Returning to idle lets Update's idle timer resume the search.
		if(m_type==0)
			set_anim(DefenceState.BIdle, define.Instance.get_namemode("Ambushidle"));
		else
			set_anim(DefenceState.BIdle, define.Instance.get_namemode("Cannonidle"));
	}
}
