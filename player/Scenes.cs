// Part of the program that plays the game: the logo, title, prologue and ending scenes, as the
// engine's scene files would hold them.
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// No sizes are given here, so Wire would throw on any controller array field other than m_snd
	/// and m_bgmclip.
	/// </summary>
	public static void Logo()
	{
		new SceneBuilder( "GameLogo", typeof( GameLogo ), "UI Root" ).Wire();
	}

	public static void Title()
	{
		// m_panel[0] is the only panel left active. m_hardmode, m_sound_on and m_music_on go under
		// their panels through Place.
		var b = new SceneBuilder( "GameTitle", typeof( GameTitle ), "UI Root" )
			.Size( "m_panel", 5 ).Size( "m_mist", 2 )
			.Place( "m_panel[0]", "m_hardmode" )
			.Place( "m_panel[1]", "m_sound_on", "m_music_on" )
			.Inactive( "m_panel[1]", "m_panel[2]", "m_panel[3]", "m_panel[4]" );
		foreach ( string name in new[] { "butPlay", "butOption", "butMoreGame" } ) SceneBuilder.Button( name, b["m_panel[0]"] );
		// CheckButton sets m_ischeckbutton on the button's GameButtonClick and adds a UICheckbox.
		SceneBuilder.CheckButton( "butSound", b["m_panel[1]"] );
		SceneBuilder.CheckButton( "butMusic", b["m_panel[1]"] );
		foreach ( string name in new[] { "butReset", "butBackToMain" } ) SceneBuilder.Button( name, b["m_panel[1]"] );
		foreach ( string name in new[] { "butResetYES", "butResetNO" } ) SceneBuilder.Button( name, b["m_panel[2]"] );
		foreach ( string name in new[] { "butLinkMonkey", "butLinkLastHero", "butMoreExit" } ) SceneBuilder.Button( name, b["m_panel[4]"] );
		// This button's parent is the UI root itself, so it is not hidden with any panel.
		SceneBuilder.Button( "butTouchScreen", b.root );
		b.Wire();
	}

	public static void Prologue()
	{
		// Only m_sprite[0] starts visible. Elements 1 to 3 and m_blackscreen are deactivated at
		// the end of Wire.
		var b = new SceneBuilder( "GamePrologue", typeof( GamePrologue ), "UI Root" )
			.Size( "m_sprite", 4 )
			.Inactive( "m_sprite[1]", "m_sprite[2]", "m_sprite[3]", "m_blackscreen" );
		SceneBuilder.Button( "butSkip", b.root );
		b.Wire();
	}

	public static void Ending()
	{
		// Wire returns the controller, so the cast gives the GameEnding instance whose fields were
		// just filled.
		var ending = (GameEnding)new SceneBuilder( "GameEnding", typeof( GameEnding ), "UI Root" )
			.Size( "m_ending", 6 )
			.Inactive( "m_ending[1]", "m_ending[2]", "m_ending[3]", "m_ending[4]", "m_ending[5]", "m_endtext", "m_txtHardmode" )
			.Wire();
		// The text is set on an object that Wire has already deactivated, so it only shows once
		// something activates it.
		ending.m_txtHardmode.text = "Hard mode unlocked!";
	}

	/// <summary>The alert window prefab: its panel, comment label and the YES and NO buttons.</summary>
	public static GameObject AlertWindow( string name )
	{
		// name is the asked leaf, such as "alertwindow@2x", so the prefab keeps that form.
		GameObject prefab = Engine.Asset( name );
		// The prefab's root is not in Engine.sceneObjects, so Node builds this panel and
		// everything under it with Engine.Asset as well.
		Transform panel = SceneBuilder.Widget<UIPanel>( "Panel - AlertWindow", prefab.transform ).transform;
		SceneBuilder.Widget<UILabel>( "strComment", panel );
		foreach ( string button in new[] { "butAlertYES", "butAlertNO" } )
		{
			// Unlike SceneBuilder.Button, these buttons get an AlertWindow component and no
			// GameButtonClick.
			GameObject go = SceneBuilder.Node( button, panel );
			go.AddComponent<UIImageButton>().target = SceneBuilder.Widget<UISprite>( "Background", go.transform );
			go.AddComponent<BoxCollider>();
			go.AddComponent<AlertWindow>();
		}
		return prefab;
	}
}
