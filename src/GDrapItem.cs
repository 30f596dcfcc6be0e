/*
 * Drives a dropped pickup through idle, pickup and removal, using the Gold animations when m_kind
 * is 0 and the Bread ones otherwise. Animation events advance it: EndIdle arms the pickup, and
 * EndTake marks it done. Update then sends taking_item with the kind to the GameState object and
 * deactivates the pickup. set_anim only records a name, and OnGUI plays it.
 */
using UnityEngine;

public class GDrapItem : GObject
{
	int			m_step;
	GameObject	m_player;
	float		m_lifetimer;
	
	string		m_state;
	string		m_changestate;
	
	void Awake()
	{
		m_spriterender = GetComponent<EasyMotion2D.SpriteRenderer>();
		m_anim = GetComponent<EasyMotion2D.SpriteAnimation>();
		
		m_runs = GameObject.FindWithTag("GameState");
		m_player = GameObject.Find("Player");
	}
	
	void Start()
	{
		m_anim.StopAll();
		if(m_kind == 0)
		{
			set_anim("Goldidle");
		}
		else
		{
			set_anim("Breadidle");
		}
	}
	
	void set_anim(string animname)
	{
		if(null!=m_changestate && m_changestate.Length>0 && m_changestate.CompareTo(animname)==0)
			return;
		
		if(define.Instance.isPadMode()){
			animname += "@2x";
		}
		
		m_changestate = animname;	
	}
	
	void initialize()
	{
		m_life = 0;
		m_state = string.Empty;
		
		m_anim.StopAll();
		m_step = 0;
		m_lifetimer = 0;
		
		// Clearing m_state forces OnGUI to replay the idle animation even when set_anim skips an
		// unchanged name.
		Start();
	}
	
	void EndIdle(EasyMotion2D.SpriteAnimationEvent evt)
	{
		m_step = 1;
	}
	
	void EndTake(EasyMotion2D.SpriteAnimationEvent evt)
	{
		m_life = -1;
	}
	
	void Update()
	{
		if(m_step == 0)
			return;
		
		if(m_life < 0)
		{
			m_runs.SendMessage("taking_item",m_kind,SendMessageOptions.DontRequireReceiver);
			gameObject.SetActive(false);
			return;
		}
		
		float dis = Mathf.Abs(transform.position.x - m_player.transform.position.x);
		// Pickup starts once the player is within 60 x-units, and step 2 keeps it from triggering
		// again.
		if(m_step==1 && dis < 60)
		{
			m_step = 2;
			if(m_kind == 0)
			{
				set_anim("Goldtake");
				m_runs.SendMessage("play_wave",36,SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				set_anim("Breadtake");
				m_runs.SendMessage("play_wave",37,SendMessageOptions.DontRequireReceiver);
			}
		}
		
		// This time counts only from step 1 on, since step 0 returns early; an item not picked up
		// within 10 s is deactivated without sending taking_item.
		m_lifetimer += Time.smoothDeltaTime;
		if(m_lifetimer > 10.0f)
		{
			gameObject.SetActive(false);
			return;
		}
	}
	
	void OnGUI()
	{
		if(null==m_state || m_state.Length < 1 || m_state.CompareTo(m_changestate)!=0)
		{
			m_state = m_changestate;
			m_anim.Play(m_state);
		}
	}
}
