// The program that plays the game in place of the game engine: it loads the scenes, runs the
// frames at 1/30 s, takes typed commands (clicks, touches, keys) and prints what the screen shows.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using EasyMotion2D;

public static class Player
{
	public const float FRAME = 1f / 30f;

	static readonly string[] s_sceneNames = { "GameLogo", "GameTitle", "GameRoom", "GameRuns", "", "GameEnding", "GamePrologue", "GameTutorial",
		"GameTitle", "GamePrologue", "GameRoom", "GameTutorial", "GameRuns", "GameEnding" };

	public static TextWriter output = Console.Out;

	/// <summary>A fresh start: the screen size, where the preferences are kept, then scene 0.</summary>
	public static void Start( int width, int height, string prefsFile )
	{
		Start( width, height, prefsFile, 0 );
	}

	/// <summary>A fresh start straight into one scene; with no file the preferences stay as they are in memory.</summary>
	public static void Start( int width, int height, string prefsFile, int scene )
	{
		Engine.Reset();
		Screen.width = width;
		Screen.height = height;
		if ( prefsFile != null ) PlayerPrefs.UseFile( prefsFile );
		Engine.sceneLoader = LoadScene;
		Engine.assetSource = Assets.Load;
		Engine.LoadLevel( scene );
	}

	public static bool quit { get { return Engine.quitRequested; } }

	static void LoadScene( int index )
	{
		string name = index >= 0 && index < s_sceneNames.Length ? s_sceneNames[index] : "";
		switch ( name )
		{
		case "GameLogo": Scenes.Logo(); break;
		case "GameTitle": Scenes.Title(); break;
		case "GamePrologue": Scenes.Prologue(); break;
		case "GameEnding": Scenes.Ending(); break;
		case "GameRoom": RoomScene.Build(); break;
		case "GameRuns": BattleScene.Build( "GameRuns", typeof( GameRuns ) ); break;
		case "GameTutorial": BattleScene.Build( "GameTutorial", typeof( GameTutorial ) ); break;
		default: output.WriteLine( "scene " + index + ": none" ); return;
		}
		output.WriteLine( "scene " + index + ": " + name );
	}

	/// <summary>Runs the frames of that many seconds, stopping if the game quits.</summary>
	public static void Wait( float seconds )
	{
		int frames = (int)Math.Round( seconds / FRAME );
		for ( int i = 0; i < frames && !quit; i++ ) Engine.Frame( FRAME );
	}

	/// <summary>The active object of that name that takes clicks, or null.</summary>
	public static GameObject FindButton( string name )
	{
		foreach ( GameObject o in Engine.sceneObjects )
			if ( o.activeInHierarchy && o.name == name && o.GetComponent<Collider>() != null ) return o;
		return null;
	}

	/// <summary>
	/// Presses and clicks the button, as a tap on it does, then runs the frame the tap took; false
	/// when it doesn't respond.
	/// </summary>
	public static bool Click( string name )
	{
		GameObject button = FindButton( name );
		if ( button == null || !button.GetComponent<Collider>().enabled ) return false;
		button.SendMessage( "OnPress", true, SendMessageOptions.DontRequireReceiver );
		button.SendMessage( "OnClick", SendMessageOptions.DontRequireReceiver );
		if ( !quit ) Engine.Frame( FRAME );
		return true;
	}

	/// <summary>Runs one typed command and returns what it prints.</summary>
	public static string Command( string line )
	{
		string[] words = line.Trim().Split( new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );
		if ( words.Length == 0 ) return "";
		string arg = words.Length > 1 ? words[1] : "";
		float number;
		switch ( words[0] )
		{
		case "wait":
			if ( !float.TryParse( arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number ) ) return "wait takes seconds";
			Wait( number );
			return "";
		case "click":
			return Click( arg ) ? "" : arg + " doesn't respond";
		case "touch":
			if ( !float.TryParse( arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number ) ) return "touch takes a screen x";
			Input.touchPosition = new Vector2( number, Screen.height / 2f );
			return "";
		case "release":
			Input.touchPosition = null;
			return "";
		case "key":
			if ( arg != "escape" ) return "only key escape is known";
			Input.escape = true;
			Engine.Frame( FRAME );
			return "";
		case "show":
			return Show();
		}
		return "commands: wait S, click NAME, touch X, release, key escape, show";
	}

	/// <summary>What the screen shows: labels, sprites, responding buttons, sliders and the units.</summary>
	public static string Show()
	{
		var sb = new StringBuilder();
		foreach ( GameObject o in Engine.sceneObjects )
		{
			if ( !o.activeInHierarchy ) continue;
			UILabel label = o.GetComponent<UILabel>();
			UISysFontLabel sys = o.GetComponent<UISysFontLabel>();
			UISprite sprite = o.GetComponent<UISprite>();
			UISlider slider = o.GetComponent<UISlider>();
			Collider col = o.GetComponent<Collider>();
			if ( label != null && label.alpha > 0 ) sb.AppendLine( "label " + o.name + ": " + label.text.Replace( "\n", " / " ) );
			if ( sys != null ) sb.AppendLine( "label " + o.name + ": " + sys.Text.Replace( "\n", " / " ) );
			if ( sprite != null && sprite.alpha > 0 && !InButtonOrSlider( o ) ) sb.AppendLine( "sprite " + o.name + ( sprite.spriteName != "" ? " (" + sprite.spriteName + ")" : "" ) );
			if ( slider != null ) sb.AppendLine( string.Format( System.Globalization.CultureInfo.InvariantCulture, "slider {0}: {1:0.00}", o.name, slider.sliderValue ) );
			if ( col != null && col.enabled && o.GetComponent<UIImageButton>() != null ) sb.AppendLine( "[" + o.name + "]" );
			GObject unit = o.GetComponent<GObject>();
			if ( unit != null && ( o.name == "Player" || o.tag == "Mob" || o.tag == "Army" ) )
				sb.AppendLine( string.Format( System.Globalization.CultureInfo.InvariantCulture, "{0} x {1:0} hp {2}/{3}", o.name, o.transform.position.x, unit.m_chp, unit.m_mhp ) );
		}
		return sb.ToString().TrimEnd( '\n', '\r' );
	}

	static bool InButtonOrSlider( GameObject o )
	{
		Transform p = o.transform.parent;
		return p != null && ( p.gameObject.GetComponent<UIImageButton>() != null || p.gameObject.GetComponent<UISlider>() != null );
	}

	public static int Main( string[] args )
	{
		int width = 480, height = 320;
		if ( args.Length > 0 )
		{
			string[] size = args[0].ToLowerInvariant().Split( 'x' );
			if ( size.Length != 2 || !int.TryParse( size[0], out width ) || !int.TryParse( size[1], out height ) )
			{
				Console.Error.WriteLine( "usage: Player [WIDTHxHEIGHT]" );
				return 2;
			}
		}
		Start( width, height, "playerprefs.txt" );
		string line;
		while ( !quit && ( line = Console.ReadLine() ) != null )
		{
			output.WriteLine( "> " + line );
			string said = Command( line );
			if ( said != "" ) output.WriteLine( said );
		}
		if ( quit ) output.WriteLine( "quit" );
		return 0;
	}
}
