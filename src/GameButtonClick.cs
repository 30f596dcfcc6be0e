/*
 * Forwards NGUI button events by SendMessage to the object named Player and to the
 * GameState-tagged object, passing the button's name so receivers can branch on it. In pad mode
 * Awake records the target sprite's scale and position, and set_scale_toOrigin restores them on
 * every event, undoing any press or hover scaling. Checkbox buttons also mirror stored options in
 * Start and forward their toggle to the game-state object.
 */
using UnityEngine;

public class GameButtonClick : MonoBehaviour {

	private GameObject m_player;
	private GameObject m_sender;
	private bool m_isdown;
	private UICheckbox m_checked;
	/// <summary>
	/// Recorded pad-mode scale and position; a zero scale means nothing was recorded, so the
	/// restore is skipped.
	/// </summary>
	public float m_scx, m_scy, m_pox, m_poy;
	
	public bool m_ischeckbutton;

	void Awake( )
	{
		if ( define.Instance.isPadMode( ) )
		{
			UISprite sp = this.GetComponent<UIImageButton>( ).target;
			if ( sp != null )
			{
				m_scx = sp.transform.localScale.x;
				m_scy = sp.transform.localScale.y;
				m_pox = sp.transform.localPosition.x;
				m_poy = sp.transform.localPosition.y;
			}
		}
	}
	// Use this for initialization
	void Start () {
		m_player = GameObject.Find( "Player" );
		m_sender = GameObject.FindWithTag( "GameState" );
		if ( m_ischeckbutton )
		{
			m_checked = this.GetComponent< UICheckbox >( );
			// The object's name decides which stored option the checkbox shows.
			if ( this.name.CompareTo( "butMusic" ) == 0 )
			{
				m_checked.isChecked = define._enablemusic;
			}
			if ( this.name.CompareTo( "butSound" ) == 0 )
			{
				m_checked.isChecked = define._enablesound;
			}
			if ( this.name.CompareTo( "butVibrate" ) == 0 )
			{
				m_checked.isChecked = ( define._viarate > 0 ) ? true : false;
			}
		}

		set_scale_toOrigin( );
	}
	
	void OnEnable( )
	{
		set_scale_toOrigin( );
	}
	
	void OnDisable( )
	{
		set_scale_toOrigin( );
	}

	// Update is called once per frame
	void Update () {
		if ( Input.touchCount == 0 )
		{
			// Releasing all touches rearms OnPress, so a held press sends OnClickButtonDown only
			// once.
			m_isdown = false;
		}
	}

	public void set_scale_toOrigin( )
	{
		if ( !define.Instance.isPadMode( ) ) return;

		UISprite sp = this.GetComponentInChildren< UISprite >( );
		if ( sp != null && m_scx > 0.0f && m_scy > 0.0f )
		{
			sp.transform.localScale = new Vector3( m_scx, m_scy, 1.0f );
			Vector3 pos = sp.transform.localPosition;
			pos.x = m_pox;
			pos.y = m_poy;
			sp.transform.localPosition = pos;
		}
	}

	void OnClick()
	{
		// Input during a screen fade is ignored, here and in OnPress and OnActivate.
		if ( AutoFade.Instance.m_Fading ) return;
		set_scale_toOrigin( );
		m_isdown = false;
		if ( m_player != null )
		{
			m_player.SendMessage( "OnClickButtonUp", this.name, SendMessageOptions.DontRequireReceiver );
		}
		if ( m_sender != null )
		{
			m_sender.SendMessage( "OnClickButtonUp", this.name, SendMessageOptions.DontRequireReceiver );
		}
	}

	void OnPress( )
	{
		if ( AutoFade.Instance.m_Fading ) return;
		set_scale_toOrigin( );
		// Unlike OnClick, the down event goes only to the player object.
		if ( m_isdown == false )
		{
			m_isdown = true;
			if ( m_player != null )
			{
				m_player.SendMessage( "OnClickButtonDown", this.name, SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	void OnHover( bool isOver )
	{
		set_scale_toOrigin( );
	}
	
	void OnActivate( )
	{
		if ( AutoFade.Instance.m_Fading ) return;
		set_scale_toOrigin( );
		if ( m_checked != null && m_sender != null )
		{
			m_sender.SendMessage( "OnActivate", m_checked, SendMessageOptions.DontRequireReceiver );
		}
	}
}
