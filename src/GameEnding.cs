/*
 * Plays the ending as a timed slideshow, then loads the next scene. Start turns on hard mode after
 * a first clear, resets the stage and saves; Update alternates four-second waits with cross-fades
 * stepped by m_step, shows the ending text, adds the hard-mode notice after a first clear, and
 * finally loads scene 8 in pad mode or 1 otherwise.
 */
using UnityEngine;

public class GameEnding : GameBasic {
	public UISprite[] m_ending;
	public UISprite m_endtext;
	public UILabel m_txtHardmode;
	public UIPanel m_panel;
	public AudioSource m_bgm;
	private int m_step;
	private float m_timer;
	private float m_alpha_timer;
	private float m_maxalpha_time;
	private int m_prevHardmode;

	void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
		}
	}

	void Awake( )
	{
		define.Instance.read_option( );
	}

	// Use this for initialization
	void Start () {
		define.Instance.PlayBGM( m_bgm );
		m_panel.transform.localScale = new Vector3( define.ratiox, define.ratioy, 1.0f );
		m_ending[ 1 ].alpha = 0.0f;
		m_ending[ 2 ].alpha = 0.0f;
		m_ending[ 3 ].alpha = 0.0f;
		m_ending[ 4 ].alpha = 0.0f;
		m_endtext.alpha = 0.0f;
		m_prevHardmode = define._hard;
		// First clear: hard mode starts from stage 0 with regens cleared; a clear already in hard
		// mode sets stage 49 instead.
		if ( define._hard == 0 )
		{
			define._hard = 1;
			define._stageno = 0;
			GameRuns.m_regens.Clear( );
		}
		else
		{
			define._stageno = 49;
		}
		define.Instance.save_information( );
	}
	
	// Update is called once per frame
	void Update () {
		if ( m_step > 6 ) return;
		if ( m_alpha_timer > 0.0f )
		{
			m_alpha_timer -= Time.smoothDeltaTime;
			if ( m_alpha_timer <= 0.0f )
			{
				m_alpha_timer = 0.0f; m_timer = 0.0f;
			}
			if ( m_step < 5 )
			{
				// The ratio runs from 1 to 0, so the previous image fades out while the new one
				// fades in over four seconds.
				m_ending[ m_step - 1 ].alpha = Mathf.Lerp( 0.0f, 1.0f, m_alpha_timer / m_maxalpha_time );
				m_ending[ m_step ].alpha = Mathf.Lerp( 1.0f, 0.0f, m_alpha_timer / m_maxalpha_time );
			}
			else if ( m_step == 5 )
			{
				m_endtext.alpha = Mathf.Lerp( 1.0f, 0.0f, m_alpha_timer / m_maxalpha_time );
			}
		}
		else
		{
			m_timer += Time.smoothDeltaTime;
			if ( m_timer > 4.0f )
			{
				if ( ++m_step > 6 )
				{
					AutoFade.LoadLevel( define.Instance.isPadMode( ) ? 8 : 1, 1.5f, 1.5f, Color.black );
				}
				else if ( m_step == 5 )
				{
					m_alpha_timer = m_maxalpha_time = 2.0f;
					m_endtext.gameObject.SetActive( true );
				}
				else if ( m_step == 6 )
				{
					// When hard mode was already on, m_timer is not reset here, so the next frame
					// moves past step 6 and loads the next scene.
					if ( m_prevHardmode == 0 )
					{
						NGUITools.SetActive(m_ending[ 5 ].gameObject, true );
						NGUITools.SetActive(m_txtHardmode.gameObject, true );
						m_alpha_timer = m_maxalpha_time = 2.0f;
					}
					else
					{
					}
				}
				else
				{
					m_alpha_timer = m_maxalpha_time = 4.0f;
					m_ending[ m_step ].gameObject.SetActive( true );
				}
			}
		}
	}

	public override void GUIGameEndMode_Destory()
	{
	}

	public override void did_fade_end()
	{
	}

	void OnClickButtonUp(string type)
	{

	}

	void OnClickButtonDown(string type)
	{

	}
	
	void OnActivate(UICheckbox check)
	{

	}
}
