/*
 * Runs the title screen: a title sprite fades in, then a blinking prompt waits for a touch that
 * brings up the main menu. NGUI button-up events are routed by button name to handlers. These
 * handlers switch which panel takes input, toggle the saved sound and music options, reset saved
 * progress or fade to another scene. Options and progress live in static fields on define, and
 * m_state orders the sequence: 0 is the fade-in, 1 the blinking prompt, 2 the menu.
 */
using UnityEngine;

public class GameTitle : GameBasic
{
    public UISprite m_hardmode;
    public UISprite m_txtAlice;
    public UISprite m_pressanykey;
    public UIPanel[] m_panel;
    public UISprite m_sound_on;
    public UISprite m_music_on;
    public UISprite[] m_mist;
    public AudioSource m_bgm;
    public AudioClip[] m_snd;
    
    /// <summary>
    /// Only Update and onClickTouchScreen change this. Update has no case for 2, so once the menu
    /// opens the fade and blink stop.
    /// </summary>
    int m_state = 0;
    /// <summary>
    /// Counts up and wraps to 0 at 1 second, giving the prompt a one-second blink cycle.
    /// </summary>
    float m_timer_pressanykey = 0f;
    
    private void OnApplicationFocus(bool focus)
    {
    }
   
   //==========================================
    void Awake() 
    {
        // Awake runs before Start, so saved options and progress are loaded before the music
        // starts and before any button reads _stageno or _hard.
        define.Instance.read_option();
        define.Instance.read_information();
    }
    //==========================================
    // Use this for initialization
    void Start () 
    {
        define.Instance.PlayBGM(m_bgm);
        
        m_txtAlice.alpha = 0;
        m_pressanykey.alpha = 0;
        for(int i = 0; i < m_panel.Length; i++)
        {
            m_panel[i].transform.localScale = new Vector3(define.ratiox, define.ratioy, 1);
        }
        
        // Panels 0 to 2 start with no input; panel 0 is re-enabled only by onClickTouchScreen.
        define.Instance.set_active_collider(m_panel[0].gameObject, false);
        define.Instance.set_active_collider(m_panel[1].gameObject, false);
        define.Instance.set_active_collider(m_panel[2].gameObject, false);
    }
    
    void OnGUI()
    {
    	GUI.Label(new Rect(100, 350, 250, 50), define._debugtext1);
    }
    
    void Update()
    {
    	switch(m_state)
    	{
    		case 0:	// 타이틀로고 페이드인
    			// Alpha grows by 0.2 per second, so the logo takes about 5 seconds (1 / 0.2) to
    			// become fully opaque.
    			m_txtAlice.alpha = define.Instance.increase_clamp(m_txtAlice.color.a, 0f, 1f, Time.smoothDeltaTime* 0.2f);
    			if( m_txtAlice.color.a >= 1f )
    			{
    				m_state = 1;
    			}
    			break;
    		case 1:
    			m_timer_pressanykey += Time.smoothDeltaTime;
    			if( m_timer_pressanykey >= 1f )
    			{
    				m_timer_pressanykey = 0;
    			}
    			
    			// The prompt shows for the first 0.6 s of each cycle and hides for the last 0.4 s;
    			// with the timer at 0.75 it is hidden.
    			m_pressanykey.alpha = (m_timer_pressanykey < 0.6f)?1:0;
    			break;
    	}
    	
    	// Only the first two mist sprites move, so m_mist needs at least two entries.
    	for(int i = 0; i < 2; i ++)
    	{
    		Vector3 v3 = m_mist[i].transform.position;
    		v3.x -= Time.smoothDeltaTime * 0.05f;
    		// The wrap test uses local x below -530, but the reset writes world x = 3.48, so the
    		// two values are in different spaces.
    		if( m_mist[i].transform.localPosition.x < -530 )
    		{
    			v3.x = 3.48f;
    		}
    		m_mist[i].transform.position = v3;
    	}
    	
		// Checking for an open alert first keeps a held Escape key from opening a new quit dialog
		// every frame.
		if(AlertWindow.m_alertobject == null && Input.GetKey(KeyCode.Escape))
		{
			AlertWindow.create_alertviewWithType("Are you sure quit?", AlertWindow.AlertType.Alert_GameEnd);
		}
    }
    void onClickGamePlay()
    {
    	define.Instance.PlayWave(audio, m_snd[0]);
    	// Stage 0 on normal difficulty counts as a fresh start: progress is reset and scene 9
    	// (pad) or 6 loads. Any other save goes to scene 10 or 2.
    	if(define._stageno == 0 && define._hard == 0)
    	{
    		reset_gameinfo();
    		AutoFade.LoadLevel((define.Instance.isPadMode()?9:6), 1.5f, 1.5f, Color.black);
    	}
    	else
    	{
    		AutoFade.LoadLevel((define.Instance.isPadMode()?10:2), 1.5f, 1.5f, Color.black);
    	}
    }
    void onClickOption()
    {
    	define.Instance.PlayWave(audio, m_snd[0]);
    	define.Instance.set_active_collider(m_panel[0].gameObject, false);
    	define.Instance.set_active_collider(m_panel[1].gameObject, true);
    	// The toggle sprites are synced to the current flags each time the options panel opens.
    	m_sound_on.gameObject.SetActive(define._enablesound);
   		m_music_on.gameObject.SetActive(define._enablemusic);
    }
    void onClickMoreGame()
    {
    	define.Instance.PlayWave(audio, m_snd[0]);
    	// Panel 0 loses input while panel 4 is shown; onClickExitMoreGame reverses both steps.
    	define.Instance.set_collider(m_panel[0].gameObject, false);
    	define.Instance.set_active_collider(m_panel[4].gameObject, true);
    }
    void onClickReset()
    {
    	define.Instance.PlayWave(audio, m_snd[0]);
    	// The confirm panel 2 opens over the options panel, which loses input until
    	// onClickResetYESNO restores it.
    	define.Instance.set_collider(m_panel[1].gameObject, false);
    	define.Instance.set_active_collider(m_panel[2].gameObject, true);
    }
    void onClickSound()
    {
    	define._enablesound = !define._enablesound;
    	m_sound_on.gameObject.SetActive(define._enablesound);
    	define.Instance.save_option();
    }
    void onClickMusic()
    {
    	define.Instance.PlayWave(audio, m_snd[0]);
    	define._enablemusic= !define._enablemusic;
    	m_music_on.gameObject.SetActive(define._enablemusic);
    	define.Instance.save_option();
    	
    	// Besides saving the flag, the background music source is paused or resumed at once.
    	if(define._enablemusic) {
    		m_bgm.Play();
    	} else {
    		m_bgm.Pause();
    	}
    }
    void onClickBackToMain()
    {
    	define.Instance.PlayWave(audio, m_snd[0]);
    	define.Instance.set_active_collider(m_panel[0].gameObject, true);
    	define.Instance.set_active_collider(m_panel[1].gameObject, false);
    	// The hard-mode sprite stays hidden unless a hard game is recorded.
    	if( define._hard == 0 )
    	{
    		NGUITools.SetActive(m_hardmode.gameObject, false);
    	}
    }
    
    /// <summary>
    /// Static, so it can run without a title instance. The zeroing loops must come before the
    /// starting levels below, or they would wipe them. The result is saved at the end.
    /// </summary>
    public static void reset_gameinfo()
    {
    	GameRuns.m_regens.Clear();
    	define._mhp = 100;
    	define._satk = 9;
    	define._gatk = 5;
    	define._recoveryhp = 2.5f;
    	define._coin = 0;
    	define._stageno = 0;
    	define._alice_weapon_buy[0] = 0;
   		define._alice_weapon_buy[1] = 0;
   		define._prologue = 0;
   		define._hard = 0;
   		for(int i = 0; i < define._alice_skillLv.Length; i ++)
    	{
    		define._alice_skillLv[i] = 0;
    	}
   		for(int i = 0; i < define._armyLv.Length ; i++)
    	{
    		define._armyLv[i] = 0;
    	}
    	for(int i = 0; i < define._headLv.Length; i ++)
    	{
    		define._headLv[i] = 0;
    	}
    	
   		define._alice_skillLv[0] = define._alice_skillLv[1] = 1;
    	define._armyLv[0] = 1;
    	define._headLv[0] = 1;
    	// Assumes _selected_army has at least five slots.
    	for(int i = 0; i < 5 ; i ++)
    	{
    		define._selected_army[i] = 0;
    	}
    	define._selected_army[0] = 1;
    	define._selected_skill[0] = define._selected_skill[1] = 0;
    	define.Instance.save_information();
    }
    
    void onClickResetYESNO(int type)
    {
    	define.Instance.PlayWave(audio, m_snd[0]);
    	define.Instance.set_collider(m_panel[1].gameObject, true);
    	define.Instance.set_active_collider(m_panel[2].gameObject, false);
    	// Either button closes the dialog, but only type 0 (YES) erases progress.
    	if(type == 0)
    	{
    		reset_gameinfo();
    	}
    }
    void onClickTouchScreen()
    {
    	// Touches during the fade-in or after the menu opens are ignored, so this runs once.
    	if( m_state == 1 )
    	{
			define.Instance.PlayWave(audio, m_snd[0]);
    		GameObject gobj = GameObject.Find("butTouchScreen");
    		if( gobj != null )
    		{
    			// The touch button's collider is turned off so it cannot fire again.
    			define.Instance.set_collider(gobj, false);
    		}
    		
    		m_pressanykey.gameObject.SetActive(false);
    		m_state = 2;
    		define.Instance.set_active_collider(m_panel[0].gameObject, true);
    		if( define._hard == 0 )
    		{
    			NGUITools.SetActive(m_hardmode.gameObject, false);
    		}
    	}
    }
    void onClickGameLink(int type)
    {
    	// The index comes from the two link buttons, 0 or 1; any other value would be out of
    	// range.
    	int[] GameId = {111111111, 222222222};
    	Application.OpenURL("http://phobos.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=" + GameId[type] + "&mt=8");
    }
    void onClickExitMoreGame()
    {
    	define.Instance.set_active_collider(m_panel[4].gameObject, false);
    	define.Instance.set_collider(m_panel[0].gameObject, true);
    }
    
	public override void GUIGameEndMode_Destory()
	{
	}
		
	public override void did_fade_end()
	{
	}
		
    private void OnClickButtonUp(string type)
    {
    	// CompareTo returning 0 means an exact name match; names not listed here do nothing.
    	if( type.CompareTo("butPlay") == 0 )
    	{
    		onClickGamePlay();
    	}
    	else if( type.CompareTo("butOption") == 0)
    	{
    		onClickOption();
    	}
    	else if( type.CompareTo("butMoreGame") == 0 )
    	{
    		onClickMoreGame();
    	}
    	else if( type.CompareTo("butReset") == 0 )
    	{
    		onClickReset();
    	}
    	else if( type.CompareTo("butSound") == 0)
    	{
    		onClickSound();
    	}
    	else if( type.CompareTo("butMusic") == 0)
    	{
    		onClickMusic();
    	}
    	else if( type.CompareTo("butBackToMain") == 0)
    	{
    		onClickBackToMain();
    	}
    	else if( type.CompareTo("butResetYES") == 0 )
    	{
    		onClickResetYESNO(0);
    	}
    	else if( type.CompareTo("butResetNO") == 0 )
    	{
    		onClickResetYESNO(1);
    	}
    	else if( type.CompareTo("butTouchScreen") == 0 )
    	{
    		onClickTouchScreen();
    	}
    	else if( type.CompareTo("butLinkMonkey") == 0 )
    	{
    		onClickGameLink(0);
    	}
    	else if( type.CompareTo("butLinkLastHero") == 0 )
    	{
    		onClickGameLink(1);
    	}
    	else if( type.CompareTo("butMoreExit") == 0)
    	{
    		onClickExitMoreGame();
    	}
    }
    private void OnClickButtonDown(string type)
    {
    }
    void OnActivate(UICheckbox check){}
}
