/*
 * Plays the prologue as a series of images and text lines separated by fades through black, then
 * records it as seen and loads scene 11 in pad mode or 7 otherwise. Update shows each step for
 * four seconds, fades m_blackfade in, swaps the content while the screen is fully black, then
 * fades it out again; m_step selects the content. A skip button ends the prologue early through
 * OnClickButtonUp.
 */
using UnityEngine;

public class GamePrologue : GameBasic {
	
	private const float m_maxblack_time = 2.5f;
	
	public UIPanel m_panel;
	public UISprite[] m_sprite;
	public UISysFontLabel m_text;
	public UISprite m_blackfade;
	public UISprite m_blackscreen;
	public AudioSource m_bgm;
	public AudioClip[] m_snd;
	private int m_step;
	/// <summary>
	/// 0 while fading to black, 1 while fading back in.
	/// </summary>
	private int m_fadetype;
	private float m_timer;
	private float m_timer_black;
	
	void OnApplicationFocus(bool focus)
	{
	}
	
	void Awake( )
	{
	}
	
	// Use this for initialization
	void Start () {
		define.Instance.PlayBGM( m_bgm );

		Vector2 scalepoint = define.Instance.get_scalepoint( );
		m_panel.transform.localScale = new Vector3( scalepoint.x, scalepoint.y, 1.0f );
		m_blackfade.alpha = 0.0f;
		m_blackfade.gameObject.SetActive( true );
		m_text.Text = define.Instance.get_string( 0 );
	}
	
	// Update is called once per frame
	void Update () {
		if ( m_step >= 7 ) return;
		if ( m_timer_black > 0.0f )
		{
			m_timer_black -= Time.smoothDeltaTime;
			if ( m_timer_black <= 0.0f )
			{
				m_timer_black = 0.0f;
				
				if ( m_fadetype == 0 )
				{
					// Fade to black is done: start the fade back in and switch the content for the
					// new step; the return skips the alpha update for this frame.
					m_timer_black = m_maxblack_time;
					m_fadetype = 1;
					m_step++;
					if ( m_step == 1 )
					{
						m_sprite[ 0 ].gameObject.SetActive( false );
						m_sprite[ 1 ].gameObject.SetActive( true );
						m_text.Text = define.Instance.get_string( 1 );
					}
					else if ( m_step == 2 )
					{
						m_blackscreen.gameObject.SetActive( true );
						m_sprite[ 1 ].gameObject.SetActive( false );
						m_text.Text = define.Instance.get_string( 2 );
					}
					else if ( m_step == 3 )
					{
						m_blackscreen.gameObject.SetActive( false );
						m_sprite[ 2 ].gameObject.SetActive( true );
						m_text.Text = define.Instance.get_string( 3 );
					}
					else if ( m_step == 5 )
					{
						m_sprite[ 3 ].gameObject.SetActive( true );
						m_sprite[ 2 ].gameObject.SetActive( false );
						m_text.Text = define.Instance.get_string( 5 );
					}
					else if ( m_step == 6 )
					{
						m_blackscreen.gameObject.SetActive( true );
						m_sprite[ 3 ].gameObject.SetActive( false );
						m_text.Text = define.Instance.get_string( 6 );
					}
					else if ( m_step == 7 )
					{
						define._prologue = 1;
						define.Instance.save_information( );
						AutoFade.Instance.start_loading();
						AutoFade.LoadLevel( define.Instance.isPadMode( ) ? 11 : 7, 1.5f, 1.5f, Color.black);
					}
					return;
				}
			}
			if ( m_fadetype == 0 )
			{
				// The ratio goes from 1 to 0 over 2.5 s, so this branch darkens from 0 to 1 and
				// the other lightens from 1 to 0.
				m_blackfade.alpha = Mathf.Lerp( 1.0f, 0.0f, m_timer_black / m_maxblack_time );
			}
			else
			{
				m_blackfade.alpha = Mathf.Lerp( 0.0f, 1.0f, m_timer_black / m_maxblack_time );
			}
		}
		else
		{
			if ( m_step < 7 )
			{
				m_timer += Time.smoothDeltaTime;
				if ( m_timer > 4.0f )
				{
					m_timer = 0.0f;
					m_timer_black = m_maxblack_time;
					m_fadetype = 0;
					// Step 3 moves to step 4 without a fade, changing only the text; step 4's
					// later fade leads to step 5.
					if ( m_step == 3 )
					{
						m_step = 4;
						m_timer_black = 0.0f;
						m_text.Text = define.Instance.get_string( 4 );
					}
				}
			}
		}
	}
	
	void onClickSkip( )
	{
		// Skipping does nothing once the prologue flag is set, which also blocks repeat presses.
		if ( define._prologue > 0 ) return;
		define.Instance.PlayWave( audio, m_snd[ 0 ] );
		define._prologue = 1;
		define.Instance.save_information( );
		AutoFade.Instance.start_loading();
		AutoFade.LoadLevel( define.Instance.isPadMode( ) ? 11 : 7, 1.5f, 1.5f, Color.black );
	}
	
	public override void GUIGameEndMode_Destory()
	{
	}
	
	public override void did_fade_end()
	{
	}
	
	void OnClickButtonUp(string type)
	{
		if ( type.CompareTo( "butSkip" ) == 0 ) onClickSkip( );
	}
	
	void OnClickButtonDown(string type)
	{
		
	}
	
	void OnActivate(UICheckbox check)
	{
	}
}
