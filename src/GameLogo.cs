/*
 * Shows an optional logo, then fades to the next scene. Update re-runs initialize when the screen
 * resolution changes, keeps the logo, which is looked up only when define.tstore is set, for four
 * seconds, waits half a second more, and loads scene 8 in pad mode or 1 otherwise.
 */
using UnityEngine;

public class GameLogo : GameBasic {

	public UIPanel m_panel;
	public AudioClip[] m_snd;
	private float m_timer;
	private GameObject m_logo;
	private int m_state;

	void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
		}
	}

	// Use this for initialization
	void Awake( )
	{
		define.Instance.initialize( );
	}

	void Start () {
		if ( define.tstore )
		{
			m_logo = GameObject.Find( "Logo" );
		}
		m_panel.transform.localScale = new Vector3( define.ratiox, define.ratioy, 1.0f );
	
	}
	
	// Update is called once per frame
	void Update () {
		if ( define.screenwidth != Screen.currentResolution.width ||
		    define.screenheight != Screen.currentResolution.height )
		{
			define.Instance.initialize( );
		}
		float pvtime = m_timer;
		m_timer += Time.smoothDeltaTime;
		if ( m_state == 0 )
		{
			if ( m_logo != null )
			{
				// Comparing against the previous time fires each step only on the frame the
				// threshold is crossed.
				if ( pvtime < 4.0f && m_timer >= 4.0f )
				{
					m_logo.SetActive( false );
					m_timer = 0.0f;
					m_state = 1;
				}
			}
			else
			{
				m_state = 1;
			}
		}
		else if ( m_state == 1 )
		{
			if ( pvtime < 0.5f && m_timer >= 0.5f )
			{
				m_state = 2;
				AutoFade.LoadLevel( define.Instance.isPadMode( ) ? 8 : 1, 1.5f, 1.5f, Color.black);
			}
		}
	}

	void OnGUI( )
	{
	}

	public override void GUIGameEndMode_Destory()
	{
	}
	
	public override void did_fade_end()
	{
		Debug.Log ("did_fade_end : GameLogo");
	}
}
