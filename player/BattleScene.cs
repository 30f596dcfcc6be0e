// Part of the program that plays the game: the battle and tutorial scenes, as the engine's scene
// files would hold them: the HUD and window panels, the hero "Player" with his three layer cameras.
using System;
using UnityEngine;
using EasyMotion2D;

/// <summary>
/// Build makes the battle or tutorial scene in a fixed order. The Size, Name, Place and Inactive
/// calls record rules, and the first b[...] lookup makes that object under whatever parent is
/// recorded then. Wire then fills the controller's fields from the same cache. The hero, his
/// cameras and hidden sprites are made last, because they are not controller fields.
/// </summary>
public static class BattleScene
{
	/// <summary>
	/// After get_namemode, MakeClip turns "Heroattack01" into StartAttack with 1 at 0.3 s,
	/// "Heroskill03" into StartSkill with 3, and "Heroskill_0" into StartSkill with 5. "Herodie"
	/// ends with EndDown, and "Heroidle" and "Heromove" are one-second loops with no events.
	/// </summary>
	static readonly string[] s_heroClips = { "Heroidle", "Heromove", "Heroattack00", "Heroattack01", "Herodie",
		"Heroskill00", "Heroskill01", "Heroskill02", "Heroskill03", "Heroskill_0" };

	public static void Build( string stateName, Type controller )
	{
		// An array field's length comes only from Size, and Wire throws for an array field with
		// none, apart from m_snd and m_bgmclip, which the constructor presets. Name formats the
		// index, so m_butCreateArmys[2] is named "butArmyCreate2". Place on a bare field name puts
		// every element under that parent.
		var b = new SceneBuilder( stateName, controller, "UI Root" )
			.Size( "m_panels", 5 ).Size( "m_butCreateArmys", 5 ).Size( "m_sliderArmys", 5 ).Size( "m_gageBack", 4 ).Size( "m_gageSlider", 4 )
			.Size( "m_sliderSkills", 2 ).Size( "m_butSkills", 2 ).Size( "m_labelSuccess", 3 ).Size( "m_headquarter", 3 )
			.Size( "m_anchor", 8 ).Size( "m_comments", 8 )
			.Name( "m_butCreateArmys", "butArmyCreate{0}" ).Name( "m_butSkills", "butSkill{0}" ).Name( "m_butUpgradeBread", "butUpgradeBread" )
			.Place( "m_panels[0]", "m_butCreateArmys", "m_sliderArmys", "m_butSkills", "m_sliderSkills", "m_gageBack", "m_gageSlider",
				"m_labelBreadLv", "m_labelBreadPoint", "m_upgradebread", "m_txtEnemyPer", "m_txtWave", "m_wavespr", "m_heroarrive", "m_zbreadboard" )
			.Place( "m_upgradebread", "m_butUpgradeBread" )
			.Place( "m_panels[1]", "m_sound_on", "m_music_on" )
			.Place( "m_panels[2]", "m_labelFailedCollected" )
			.Place( "m_panels[3]", "m_labelSuccess" );
		// Each comment goes under the anchor of the same index. A rule for an element key is
		// checked before the rule for its field name.
		for ( int i = 0; i < 8; i++ ) b.Place( "m_anchor[" + i + "]", "m_comments[" + i + "]" );
		// The indexer finds a field by reflection and fails if it is absent, so a key is only
		// marked inactive when this controller declares that field.
		foreach ( string key in new[] { "m_panels[1]", "m_panels[2]", "m_panels[3]", "m_panels[4]", "m_heroarrive", "m_headquarter[1]", "m_headquarter[2]" } )
			if ( controller.GetField( key.Split( '[' )[0] ) != null ) b.Inactive( key );
		for ( int i = 0; i < 8 && controller.GetField( "m_anchor" ) != null; i++ ) b.Inactive( "m_anchor[" + i + "]" );
		for ( int i = 0; i < 4; i++ ) b.Inactive( "m_gageBack[" + i + "]", "m_gageSlider[" + i + "]" );
		for ( int i = 0; i < 5; i++ ) b.Inactive( "m_butCreateArmys[" + i + "]" );
		// Inactive only records keys, and Wire deactivates them after every field object exists.
		b.Inactive( "m_butSkills[0]", "m_butSkills[1]" );

		// b["m_panels[0]"] makes and caches the panel now, so Wire later stores this same object
		// in m_panels[0].
		SceneBuilder.Button( "butPause", b["m_panels[0]"] );
		for ( int i = 0; i < 4; i++ ) SceneBuilder.Button( "butPause" + i, b["m_panels[1]"] );
		// Both panels get a button named "butClearNext". Player.FindButton returns the first
		// active one.
		SceneBuilder.Button( "butClearNext", b["m_panels[2]"] );
		SceneBuilder.Button( "butClearNext", b["m_panels[3]"] );
		b.Wire();
		// The cast gives null for GameTutorial. For GameRuns, m_bgmclip already holds Wire's two
		// clips.
		GameRuns runs = b.controller as GameRuns;
		if ( runs != null ) runs.m_bgm.clip = runs.m_bgmclip[0];

		GameObject player = new GameObject( "Player" );
		player.tag = "Army";
		// In pad mode the scale is (-0.5, 0.5, 1), otherwise (-1, 1, 1). The negative x mirrors
		// the sprite.
		float scale = define.Instance.isPadMode() ? 0.5f : 1f;
		player.transform.position = new Vector3( 240, 977, 0 );
		player.transform.localScale = new Vector3( -scale, scale, 1 );
		player.AddComponent<SpriteRenderer>();
		SpriteAnimation anim = player.AddComponent<SpriteAnimation>();
		foreach ( string clip in s_heroClips ) anim.AddClip( BattleAssets.MakeClip( define.Instance.get_namemode( clip ) ) );
		GPlayer hero = player.AddComponent<GPlayer>();
		hero.m_camera01 = LayerCamera( "Camera2DLayer01" );
		hero.m_camera02 = LayerCamera( "Camera2DLayer02" );
		hero.m_camera03 = LayerCamera( "Camera2DLayer03" );
		hero.m_bloodscreen = Hidden( "m_bloodscreen", b.root );
		hero.m_failtext = Hidden( "m_failtext", b.root );
		hero.m_resultandscape = Hidden( "m_resultandscape", b.root );
		hero.m_successtext = Hidden( "m_successtext", b.root );
		// This slider is made after Wire, under the panel object that Wire already cached.
		hero.m_sliderHP = SceneBuilder.Slider( "m_sliderHP", b["m_panels[0]"] );
	}

	/// <summary>
	/// orthographicSize is half the screen height, so each camera sees the whole height. With a
	/// height of 320 it sits at y 1077 and shows 917 to 1237, which is 60 below the hero's y up to
	/// 260 above it. A z of -10 puts it in front of the objects at 0.
	/// </summary>
	static Camera LayerCamera( string name )
	{
		Camera cam = new GameObject( name ).AddComponent<Camera>();
		cam.orthographicSize = Screen.height / 2f;
		cam.transform.position = new Vector3( 240, 977 + Screen.height / 2f - 60, -10 );
		return cam;
	}

	/// <summary>
	/// b.root is a scene object, so Node makes a plain new object rather than an asset.
	/// </summary>
	static UISprite Hidden( string name, Transform parent )
	{
		UISprite sprite = SceneBuilder.Widget<UISprite>( name, parent );
		sprite.gameObject.SetActive( false );
		return sprite;
	}
}
