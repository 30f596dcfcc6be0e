/*
 * Moves a projectile rightward across the field, hitting each mob it passes at most once and
 * spending a damage budget on them, then fades it out and destroys it. Start snapshots the ids of
 * existing mobs; Update advances the object, consumes those ids through find_target, and stops it
 * when the budget is spent or the right edge is reached. The animation-end event then starts a
 * two-second fade that ends by setting m_life to -1.
 */
using UnityEngine;
using EasyMotion2D;
using System.Collections.Generic;

public class GTrain : GObject {
	private float m_killtimer;
	private int m_stopmove;
	/// <summary>
	/// Ids of mobs present at Start that have not been hit yet; mobs spawned later are never in it
	/// and so are never hit.
	/// </summary>
	private List< int > m_targets;

	// Use this for initialization
	void Start () {
		m_speed = 180.0f;
		m_atk = GameRoom.get_pointtype2( 6000, 1.2f, define._alice_skillLv[6], 1.1f, 5 );
		m_spriterender = GetComponent<EasyMotion2D.SpriteRenderer> ();
		m_anim = GetComponent<SpriteAnimation> ();
		m_runs = GameObject.FindWithTag( "GameState" );
		m_targets = new List< int >( );
		GameObject[] targets = GameObject.FindGameObjectsWithTag( "Mob" );
		foreach ( GameObject target in targets )
		{
			GObject gm = target.GetComponent<GObject>();
			m_targets.Add( gm.m_idnr );
		}
	}

	void OnDestroy( )
	{
		m_targets = null;
	}

	/// <summary>
	/// Removes the match so each mob is hit only once; false means the mob was already hit or was
	/// never recorded.
	/// </summary>
	private bool find_target( int idnr )
	{
		for ( int i=0; i<m_targets.Count; i++ )
		{
			if ( m_targets[ i ] == idnr )
			{
				m_targets.RemoveAt( i );
				return true;
			}
		}
		return false;
	}

	// Update is called once per frame
	void Update () {
		GameObject[] targets = GameObject.FindGameObjectsWithTag( "Mob" );
		Vector3 pos = transform.position;
		if ( m_stopmove == 0 )
		{
			pos.x += (m_speed * Time.smoothDeltaTime);
			foreach ( GameObject target in targets )
			{
                if ( target.transform.position.x <= pos.x )
                {
					GObject gm = target.GetComponent<GObject>();

					if ( find_target( gm.m_idnr ) == false ) continue;

					// The budget drops by the mob's full current hp even when the damage sent
					// below is reduced.
					m_atk -= gm.m_chp;

					int damage = gm.m_chp;

					if ( gm.m_kind == 8 || gm.m_kind == 9 || gm.m_kind == 10 || gm.m_kind == 11 || gm.m_kind == 12 )
					{
						damage /= 3;
					}
					target.SendMessage( "set_damage", damage, SendMessageOptions.DontRequireReceiver );
					Vector3 vec = target.transform.position;
					GameObject ef = ( GameObject )Instantiate(Resources.Load( define.Instance.get_namemode( "prefabs/blood00" ) ), new Vector3( vec.x, vec.y + 40.0f, vec.z ), Quaternion.identity);
					ef.transform.localScale = new Vector3( 1.0f * define.rbd, 1.0f * define.rbd, 1.0f );
					if ( m_atk < 1 )
					{
						m_stopmove = 1;
						m_anim.StopAll();
						m_anim.Play( "Heroskill04_1" );
						break;
					}
                }
			}
		}
		if ( m_killtimer == 0.0f )
		{
			if ( ( pos.x) > ( GPlayer.m_landscapewidth * GPlayer.m_landscape_ratio - 100.0f ) )
			{
				m_stopmove = 1;
				m_anim.StopAll();
				m_anim.Play( "Heroskill04_1" );				
				pos.x = GPlayer.m_landscapewidth * GPlayer.m_landscape_ratio - 100.0f;
			}
		}
		transform.position = pos;

		if ( m_killtimer > 0.0f )
		{
			m_killtimer -= Time.smoothDeltaTime;
			if ( m_killtimer <= 0.0f )
			{
				m_killtimer = 0.0f;
				m_life = -1;
			}
			// Lerp clamps its factor, so alpha stays 2 until under one second remains and is then
			// twice the timer, e.g. 0.25 s left gives 0.5.
			m_spriterender.color.a = Mathf.Lerp( 0.0f, 2.0f, m_killtimer );
		}
		if ( m_life == -1 )
		{
			DestroyImmediate( this.gameObject );
		}
	}

	void EndAnimation (SpriteAnimationEvent evt)
	{
		m_killtimer = 2.0f;
	}	
}
