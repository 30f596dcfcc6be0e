/*
 * Flies a projectile straight at a point above a target and, on arrival or overshoot, damages the
 * Mob with the matching id and spawns a blood effect. set_target fixes its direction, facing and
 * rotation, and set_atkpoint sets its damage and lifetime. After 3 seconds the object deactivates
 * whether it hit or not.
 */
using UnityEngine;

public class GArrow : MonoBehaviour
{
	const float m_movespeed = 700;
	
	int		m_targetIdnr;
	int		m_atk;
	float	m_livetimer;
	Vector3	m_target;
	Vector3	m_velocity;
	
	void Start ()
	{
		m_livetimer = 3;
	}
	
	void Update ()
	{
		Vector3 org_v = m_target - transform.position;
		
		Vector3 new_pos = transform.position;
		// With a unit velocity the arrow covers 700 units per second, about 11.7 per 1/60 s frame,
		// which is less than the 40-unit hit radius.
		new_pos.x += m_velocity.x * Time.smoothDeltaTime * m_movespeed;
		new_pos.y += m_velocity.y * Time.smoothDeltaTime * m_movespeed;
		transform.position = new_pos;
		
		Vector3 fin_v = m_target - new_pos;
		
		// The second test catches overshoot: if this step left the arrow farther from the target
		// than before, it has passed it.
		if((fin_v.magnitude <= 40 || org_v.magnitude < fin_v.magnitude))
		{
			// Zeroing the timer makes the check below deactivate the arrow in this same frame, so
			// a hit lands only once.
			m_livetimer = 0;
			
			GameObject[] ens = GameObject.FindGameObjectsWithTag("Mob");
	        foreach (GameObject enemy in ens)
	        {   
	            GEnemy ge = enemy.GetComponent<GEnemy>();
	            if(ge.m_idnr == m_targetIdnr)
	            {
	                enemy.SendMessage("set_damage",m_atk,SendMessageOptions.DontRequireReceiver); 
					
					GameObject obj = (GameObject)Object.Instantiate(Resources.Load(define.Instance.get_namemode("prefabs/blood00")),
						new Vector3(enemy.transform.position.x, enemy.transform.position.y+40, enemy.transform.position.z), Quaternion.identity);
					obj.transform.localScale = new Vector3(1.0f*define.rbd, 1.0f*define.rbd, 1);
					
	                break;
	            }
	        }
		}
		
		m_livetimer -= Time.smoothDeltaTime;
		if(m_livetimer <= 0)
		{
			m_livetimer = 0;
			gameObject.SetActive(false);	
		}
	}   
	
	void set_atkpoint(int atk)
	{
		m_atk = atk;
		// Start runs only once per component, so this reset is what gives each later shot a fresh
		// 3-second lifetime.
		m_livetimer = 3;
	}
	
	void set_target(GObject target) 
	{
		m_targetIdnr = target.m_idnr;
		
		m_target = new Vector3(target.transform.position.x, target.transform.position.y+30, target.transform.position.z);
		m_velocity.x = m_target.x - transform.position.x;
		m_velocity.y = m_target.y - transform.position.y;
		m_velocity.z = 0;
		m_velocity.Normalize();
		
		float scale = transform.localScale.x;
		transform.localScale = new Vector3(m_velocity.x>0.0f?scale:-scale, scale, scale);
		  
		float angle = Mathf.Rad2Deg * define.Instance.get_angle(transform.position.x, transform.position.y, m_target.x, m_target.y);
		transform.localRotation = Quaternion.AngleAxis(-angle, Vector3.forward);
	} 
}
