/*
 * Holds the game's global state and shared helpers: screen metrics, player progress and options as
 * static fields, plus a lazily created singleton for the methods. initialize derives screen ratios
 * against a 480x320 base, seeds starting levels and loads localized strings. read_information and
 * save_information move the progress fields to and from PlayerPrefs under matching keys, and
 * read_option and save_option do the same for sound settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class define {
	// 단말 조정
	public static bool debug=false;
	public static bool tstore=false;
	public static int app_idnr = 590367631;
	public static int screenwidth = 480;
	public static int screenheight = 320;
	public static int screenhalfx = screenwidth/2;
	public static int screenhalfy = screenheight/2;
	public static float ratiox = screenwidth/480f;
	public static float ratioy = screenheight/320f;
	
	public static float rbd=1;	// 레티나 단말에서 0.5 로 지정
	
	static define m_instance;
	public static int _isreview;
	
	public static int _ispurchase=0;
	
	// sound
	public static int _viarate=1;
	
	// global option
	public static int _prologue=0;
	public static int _hard=0;
	
	// 체력
	public static int _mhp=100;
	
	// 샷 파워
	public static int _satk=9;
	
	// grenade_bomb 파워
	public static int _gatk=5;
	
	// 시간당 체력회복
	public static float _recoveryhp=2.5f;
	
	// 코인
	public static int _coin=0;
	
	public static string _debugtext1;
	public static string _debugtext2;
	
	//alice1 의 스킬레벨
	public static int _stageno=0;
	/// <summary>
	/// Array lengths must match the loop counts in save_information and read_information (7, 10, 4
	/// and 5).
	/// </summary>
	public static int[] _alice_skillLv = new int[7];
	
	//alice2 무기 구매여부
	public static int[] _alice_weapon_buy = new int[2];
	
	public static int[] _armyLv = new int[10];
		
		
	public static int[] _headLv = new int[4];
	
	public static int[] _selected_army = new int[5];
	
	public static int[] _selected_skill = new int[2];
	
	public static bool _enablesound=true;
	public static bool _enablemusic=true;
	
	private define() {}
	
	public static define Instance {
		get {
			if(m_instance == null) 
			{
				m_instance = new define();
			}
			return m_instance;
		}
	}
	
	private string[] m_texts;
	
	public void initialize() {
		
		screenwidth = Screen.width;
		screenheight = Screen.height;
		
		// High-resolution iPhone screens are halved, so 2048x1536 becomes 1024x768, giving ratiox
		// 1024/480 ≈ 2.13 and ratioy 768/320 = 2.4; a 960x640 screen is left as is, giving 2 and
		// 2.
		if(Application.platform==RuntimePlatform.IPhonePlayer && Screen.width>=2048) {
			screenwidth/=2;
			screenheight/=2;
		}
		
		screenhalfx = screenwidth/2;
		screenhalfy = screenheight/2;
		ratiox = screenwidth/480f;
		ratioy = screenheight/320f;
		
		_alice_skillLv[0]=_alice_skillLv[1]=_alice_skillLv[2]=1;
		
		_armyLv[0]=1;
		
		_headLv[0]=1;
		
		_selected_army[0]=1;
		
		_selected_skill[0]=1;
		
		string langfile="data/lang_en";
		
		switch(Application.systemLanguage) {
			case SystemLanguage.Korean:			langfile="data/lang_ko";	break;
			case SystemLanguage.Japanese:		langfile="data/lang_ja";	break;
			case SystemLanguage.Chinese:
											langfile="data/lang_zh-Hans";	break;
			default:							langfile="data/lang_en";	break;
		}
		
		TextAsset data = Resources.Load(langfile) as TextAsset;
		
		// Strings are indexed by line, so the line order in each language file defines the ids
		// used by get_string.
		Load_Language(data.text);
	}
	
	void Load_Language(string texts) {
		
		char[] delimiterChars = {'\n'};
		
		string[] lines = texts.Split(delimiterChars);
		
		m_texts=null;
		
		m_texts = new string[lines.Length];
		
		for(int i=0;i<lines.Length;i++) {
			// Everything up to and including the first comma is dropped, so '5,Hello$World' stores
			// 'Hello' and 'World' on two lines; with no comma IndexOf gives -1 and the whole line
			// is kept.
			int index = lines[i].IndexOf(',');
			m_texts[i] = lines[i].Remove(0,index+1);
			
			int index1 = m_texts[i].IndexOf("$");
			
			if(index1>-1) {
				m_texts[i] = m_texts[i].Replace("$","\n");
			}
		}
	}
	

	public Vector2 get_scalepoint() {
		// Pad screens are measured against 1024x768, others against 480x320; a 2048x1536 pad gives
		// (2, 2).
		float x = Screen.width / 		(Instance.isPadMode()?1024f:480f);
		float y = Screen.height / 	(Instance.isPadMode()?768f:320f);
		
		return new Vector2(x,y);
	}
	
	public string get_string(int index) {
		
		if(m_texts == null) {
			// The first lookup triggers initialize, which also resets screen ratios and starting
			// levels.
			initialize();
		}
		
		if(index>=m_texts.Length) return string.Empty;
		
		return m_texts[index];
	}
	
	public void set_string(int index, string str) {
		// Unlike get_string this does no lazy load, so m_texts must already be filled.
		if(index<m_texts.Length) {
			m_texts[index] = str;
		}
	}
	
	public bool isPadMode() {
		// Both sides must exceed 960x640, so exactly 960x640 is not a pad; when true it also sets
		// rbd to 0.5, and this method never sets it back to 1.
		bool isPad = (Screen.width > 960 && Screen.height > 640);
		
		if(isPad) rbd=0.5f;
		
		return isPad;
	}
	
	public string get_namemode(string name) {
		
		if(!isPadMode()) return name;
		
		// Pad mode loads a parallel resource, so 'prefabs/alertwindow' becomes
		// 'prefabs/alertwindow@2x'.
		return name+"@2x";
		
	}
	
	public void set_image_NGUISlider(UISlider slider, string background, string foreground) {
		UISprite sprite = slider.GetComponentInChildren<UISprite>();
		
		sprite.spriteName = background;
		sprite.MakePixelPerfect();
		
		UIFilledSprite fillSprite = slider.GetComponentInChildren<UIFilledSprite>();

		fillSprite.spriteName=foreground;
		fillSprite.MakePixelPerfect();
	}
	
	public void set_image_NGUIImageButton(UIImageButton button, string normal, string pressed) {
		
		float tempx=0;
		float tempy=0;
		float posx=0;
		float posy=0;
		
		UISprite sprite = button.target;
		
		// MakePixelPerfect below resizes the sprite to its new image, so in pad mode the current
		// scale and position are saved first and put back after, changing only the image.
		if(isPadMode() && sprite!=null) {
			tempx = sprite.transform.localScale.x;
			tempy = sprite.transform.localScale.y;
			
			posx = sprite.transform.localPosition.x;
			posy = sprite.transform.localPosition.y;
		}
		
		button.normalSprite = normal;
		button.hoverSprite = normal;
		button.pressedSprite = pressed;
		
		button.target.spriteName = normal;
		button.target.MakePixelPerfect();
		
		if(isPadMode()) {
			
			sprite = button.target;
			
			if(sprite!=null) {
				sprite.transform.localScale=new Vector3(tempx,tempy,1);
				
				Vector3 pos = sprite.transform.localPosition;
				pos.x=posx;
				pos.y=posy;
				
				sprite.transform.localPosition = pos;
			}
		}
	}
	
	public void set_collider(GameObject obj, bool enable) {
		Collider[] cols = obj.GetComponentsInChildren<Collider>();
		
		foreach(Collider each in cols) {
			each.enabled=enable;
		}
	}
	
	public void set_active_collider(GameObject obj, bool enable) {
		// Activating first lets set_collider find the children's colliders when enabling.
		obj.SetActive(enable);
		set_collider(obj, enable);
	}
	
	public float increase_clamp(float fvalue, float min, float max, float increasevalue) {
		// Adds then clamps: 95 plus 10 with range 0 to 100 gives 100; if min exceeds max the
		// result is max.
		fvalue+=increasevalue;
		
		if(fvalue<min) fvalue=min;
		if(fvalue>max) fvalue=max;
		
		return fvalue;
	}
	
	public void save_option() {
		PlayerPrefs.SetInt("viarate",_viarate);
		PlayerPrefs.SetInt("enablesound",_enablesound?1:0);
		PlayerPrefs.SetInt("enablemusic",_enablemusic?1:0);
	}
	public void save_information() {
		PlayerPrefs.SetInt("review",_isreview);
		
		PlayerPrefs.SetInt("prologue",_prologue);
		PlayerPrefs.SetInt("hard",_hard);
		
		PlayerPrefs.SetInt("mhp",_mhp);
		PlayerPrefs.SetInt("satk",_satk);
		PlayerPrefs.SetInt("gatk",_gatk);
		PlayerPrefs.SetFloat("recoveryhp",_recoveryhp);
		
		PlayerPrefs.SetInt("coin",_coin);
		PlayerPrefs.SetInt("stageno",_stageno);
		
		PlayerPrefs.SetInt("ispurchase",_ispurchase);
		
		PlayerPrefs.SetInt("alice_weapon_buy0",_alice_weapon_buy[0]);
		PlayerPrefs.SetInt("alice_weapon_buy1",_alice_weapon_buy[1]);
		
		PlayerPrefs.SetInt("selected_skill0",_selected_skill[0]);
		PlayerPrefs.SetInt("selected_skill1",_selected_skill[1]);
		
		// Keys use two-digit indices, such as alice_skillLv03, and read_information builds the
		// same names.
		for(int i=0;i<7;i++) {
			PlayerPrefs.SetInt(string.Format("alice_skillLv{0:00}",i),_alice_skillLv[i]);
		}
		for(int i=0;i<10;i++) {
			PlayerPrefs.SetInt(string.Format("armyLv{0:00}",i),_armyLv[i]);
		}
		for(int i=0;i<4;i++) {
			PlayerPrefs.SetInt(string.Format("headLv{0:00}",i),_headLv[i]);
		}
		for(int i=0;i<5;i++) {
			PlayerPrefs.SetInt(string.Format("selected_army{0:00}",i),_selected_army[i]);
		}
	}
	
	public void read_option() {
		
		_viarate=PlayerPrefs.GetInt("viarate",1);
		int value1=PlayerPrefs.GetInt("enablesound",1);
		_enablesound=value1==1?true:false;
		
		int value2=PlayerPrefs.GetInt("enablemusic",1);
		_enablemusic=value2==1?true:false;
	}
	
	public void read_information() {
		_isreview=PlayerPrefs.GetInt("review",0);
		
		_prologue=PlayerPrefs.GetInt("prologue",0);
		_hard=PlayerPrefs.GetInt("hard",0);
		
		_mhp=PlayerPrefs.GetInt("mhp",100);
		_satk=PlayerPrefs.GetInt("satk",9);
		_gatk=PlayerPrefs.GetInt("gatk",5);
		_recoveryhp=PlayerPrefs.GetFloat("recoveryhp",2.5f);
		
		_coin=PlayerPrefs.GetInt("coin",0);
		_stageno = PlayerPrefs.GetInt("stageno",0);
		
		_ispurchase=PlayerPrefs.GetInt("ispurchase",0);
		
		_alice_weapon_buy[0]=PlayerPrefs.GetInt("alice_weapon_buy0",0);
		_alice_weapon_buy[1]=PlayerPrefs.GetInt("alice_weapon_buy1",0);
		
		_selected_skill[0]=PlayerPrefs.GetInt("selected_skill0",1);
		_selected_skill[1]=PlayerPrefs.GetInt("selected_skill1",0);
		
		for(int i=0;i<7;i++) {
			_alice_skillLv[i]=PlayerPrefs.GetInt(string.Format("alice_skillLv{0:00}",i),0);
		}
		
		for(int i=0;i<10;i++) {
			_armyLv[i]=PlayerPrefs.GetInt(string.Format("armyLv{0:00}",i),0);
		}
		
		for(int i=0;i<4;i++) {
			_headLv[i]=PlayerPrefs.GetInt(string.Format("headLv{0:00}",i),0);
		}
		
		// Zero means no saved value, so first slots fall back to the starting levels that
		// initialize sets.
		if(_alice_skillLv[0]==0) {
			_alice_skillLv[0]=_alice_skillLv[1]=_alice_skillLv[2]=1;
		}
		
		if(_armyLv[0]==0) {
			_armyLv[0]=1;
		}
	
		if(_headLv[0]==0) {
			_headLv[0]=1;
		}
		
		for(int i=0;i<5;i++) {
			_selected_army[i]=PlayerPrefs.GetInt(string.Format("selected_army{0:00}",i),0);
		}
		
		if(_selected_army[0]==0) {
			_selected_army[0]=1;
		}
		
		if(_selected_skill[0]==0) {
			_selected_skill[0]=1;
		}
	}

	
	public float get_angle(float ax, float ay, float bx, float by) {
		// Signed angle in radians from atan2 of cross and dot terms; for a=(1,0), b=(0,1) the
		// cross term is -1 and dot is 0, giving -π/2, so a counterclockwise turn from a to b comes
		// out negative.
		return Mathf.Atan2(bx*ay-by*ax,bx*ax+by*ay);
	}
	
	Rect m_rect0;
	Rect m_coods;
	
	public void DrawTextureWithTexCoords( Texture tex, float x, float y, float w, float h, float u, float v, float uw, float vw ) {
		
			float iw = tex.width;
			float ih = tex.height;
			m_rect0.Set( x, y, w, h );
			// Converts a pixel rectangle measured from the texture's top into normalized
			// coordinates measured from the bottom: for a 256-high texture, v=0 and vw=64 give y
			// 0.75 and height 0.25.
			m_coods.Set( u / iw, ( tex.height - ( v + vw ) ) / ih, uw / iw, vw / ih );
			GUI.DrawTextureWithTexCoords( m_rect0, tex, m_coods, true );
	}
	
	public void PlayWave(AudioSource source, AudioClip clip) {
		// Volume is reset to full even when sound is off; only the one-shot play depends on
		// _enablesound.
		source.volume=1;
		
		if(_enablesound)
			source.PlayOneShot(clip);
	}
	public void PlayBGM(AudioSource source) {
		if(_enablemusic) {
			source.Play();
		} else {
			source.Pause();
		}
	}
	public void ConnectReviewPage_IOS(int app_idnr) {
		Application.OpenURL("http://phobos.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + app_idnr);
	}
	
	public int GetIndexFromString(string str, string token) {
		// TrimStart removes any leading characters found in token, not the token as a prefix:
		// 'army12' with 'army' gives 12; int.Parse throws if what is left is not a number.
		string trim = str.TrimStart(token.ToCharArray());
		int value = int.Parse(trim);
		return value;
	}
}
