/*
 * Drives the title flow, options, prologue and ending scenes through the Player harness and checks
 * the resulting scene, shared define statics and saved PlayerPrefs. SaveGame writes a chosen
 * progress state, while StartIn and OpenMenu put the game in a given scene. Tests build on state
 * that earlier steps leave in statics, so each test sets up what it reads before starting.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests
{
	static void SaveGame( int stage, int coin, int hard )
	{
		// Detaches PlayerPrefs from any file a previous test pointed it at, then saves the
		// requested stage, coin and hard values.
		PlayerPrefs.UseFile( null );
		GameTitle.reset_gameinfo();
		define._stageno = stage;
		define._coin = coin;
		define._hard = hard;
		define.Instance.save_information();
	}

	static void StartIn( int scene )
	{
		Player.Start( 480, 320, null, scene );
		Player.Wait( 1 );
	}

	static void OpenMenu()
	{
		// Scene 1 needs seven waited units before the touch-screen button is clickable, and the
		// assert makes a missed click fail here rather than later.
		Player.Start( 480, 320, null, 1 );
		Player.Wait( 7 );
		Assert.True( Player.Click( "butTouchScreen" ) );
	}

	[Fact]
	public void LogoSetsTheScreenRatiosAndFadesToTheTitle()
	{
		// 960x640 is twice the 480x320 the other tests use, so both ratios are expected to come
		// out as 2.
		Player.Start( 960, 640, null, 0 );

		Assert.Equal( 2f, define.ratiox );
		Assert.Equal( 2f, define.ratioy );
		Assert.NotEqual( "", define.Instance.get_string( 0 ) );
		Player.Wait( 4 );
		Assert.Equal( 1, Engine.loadedLevel );
	}

	[Fact]
	public void SoundAndMusicOptionsAreSavedForTheNextRun()
	{
		string file = Path.GetTempFileName();
		try
		{
			define._enablesound = define._enablemusic = true;
			// Prefs are read from and written to the temp file, so a second start on the same file
			// shows what was persisted.
			Player.Start( 480, 320, file, 0 );
			Player.Wait( 9 );
			Player.Click( "butTouchScreen" );
			Player.Click( "butOption" );
			Player.Click( "butSound" );
			Player.Click( "butMusic" );

			Assert.False( define._enablesound );
			Assert.Null( GameObject.Find( "m_sound_on" ) );
			Assert.Null( GameObject.Find( "m_music_on" ) );
			Player.Click( "butBackToMain" );
			Assert.NotNull( Player.FindButton( "butPlay" ) );

			// Both flags are forced back to true, so the false values asserted below can only come
			// from the saved file.
			define._enablesound = define._enablemusic = true;
			Player.Start( 480, 320, file, 1 );
			Assert.False( define._enablesound );
			Assert.False( define._enablemusic );
		}
		finally
		{
			File.Delete( file );
			PlayerPrefs.UseFile( null );
			define._enablesound = define._enablemusic = true;
		}
	}

	[Fact]
	public void ResetAsksAndOnlyYesWipesTheProgress()
	{
		SaveGame( 3, 500, 0 );
		OpenMenu();
		Player.Click( "butOption" );

		Player.Click( "butReset" );
		// While the reset confirmation is open, the back button is blocked and Click reports
		// false.
		Assert.False( Player.Click( "butBackToMain" ) );
		Player.Click( "butResetNO" );
		Assert.Equal( 500, define._coin );
		Player.Click( "butReset" );
		Player.Click( "butResetYES" );

		Assert.Equal( 0, define._coin );
		Assert.Equal( 0, PlayerPrefs.GetInt( "stageno", -1 ) );
		Assert.True( Player.Click( "butBackToMain" ) );
	}

	[Fact]
	public void MoreGamesShowsTheLinksUntilClosed()
	{
		OpenMenu();
		// The link buttons print their targets to the console, so the output is captured to check
		// them.
		string printed = Output.Of( () =>
		{
			Player.Click( "butMoreGame" );
			// The more-games panel blocks the menu underneath until it is closed.
			Assert.False( Player.Click( "butOption" ) );
			Player.Click( "butLinkMonkey" );
			Player.Click( "butLinkLastHero" );
			Player.Click( "butMoreExit" );
		} );

		Assert.Contains( "id=111111111", printed );
		Assert.Contains( "id=222222222", printed );
		Assert.Null( Player.FindButton( "butLinkMonkey" ) );
		Assert.True( Player.Click( "butOption" ) );
	}

	[Fact]
	public void EscapeAsksBeforeQuitting()
	{
		OpenMenu();

		Player.Command( "key escape" );
		Assert.Equal( "Are you sure quit?", GameObject.Find( "strComment" ).GetComponent<UILabel>().text );
		// The quit prompt is modal: menu buttons stay blocked until NO closes it.
		Assert.False( Player.Click( "butPlay" ) );
		Player.Click( "butAlertNO" );
		Assert.Null( GameObject.Find( "strComment" ) );
		Assert.True( Player.Click( "butOption" ) );
		Player.Command( "key escape" );
		Player.Click( "butAlertYES" );

		Assert.True( Player.quit );
	}

	[Fact]
	public void PlayStartsANewGameWithThePrologueAndContinuesASavedOneInTheRoom()
	{
		SaveGame( 0, 300, 0 );
		OpenMenu();
		Player.Click( "butPlay" );
		Player.Wait( 2 );
		// Stage 0 means a new game, which goes to the prologue scene 6 and zeroes the coins; a
		// saved stage 4 goes to scene 2 and keeps them.
		Assert.Equal( 6, Engine.loadedLevel );
		Assert.Equal( 0, define._coin );

		SaveGame( 4, 300, 0 );
		OpenMenu();
		Player.Click( "butPlay" );
		Player.Wait( 2 );
		Assert.Equal( 2, Engine.loadedLevel );
		Assert.Equal( 300, define._coin );
	}

	[Fact]
	public void ClicksAreDroppedWhileTheScreenFades()
	{
		SaveGame( 4, 0, 0 );
		OpenMenu();

		Player.Click( "butPlay" );
		// Play starts a fade, so this second click is ignored and the option panel never opens.
		Player.Click( "butOption" );

		Assert.Null( Player.FindButton( "butSound" ) );
	}

	[Fact]
	public void CheckButtonsTakeTheSavedOption()
	{
		define._enablesound = false;
		define._enablemusic = true;
		define.Instance.save_option();
		OpenMenu();
		Player.Click( "butOption" );

		Assert.False( Player.FindButton( "butSound" ).GetComponent<UICheckbox>().isChecked );
		Assert.True( Player.FindButton( "butMusic" ).GetComponent<UICheckbox>().isChecked );
		// Restores the shared sound flag for later tests.
		define._enablesound = true;
	}

	[Fact]
	public void PrologueTellsItsStepsThenLoadsTheTutorial()
	{
		SaveGame( 0, 0, 0 );
		StartIn( 6 );
		UISysFontLabel text = GameObject.Find( "m_text" ).GetComponent<UISysFontLabel>();
		Assert.Equal( define.Instance.get_string( 0 ), text.Text );

		// The prologue advances its text over time, then loads the tutorial scene 7 and records
		// that it was seen.
		Player.Wait( 10 );
		Assert.Equal( define.Instance.get_string( 1 ), text.Text );
		Player.Wait( 50 );

		Assert.Equal( 7, Engine.loadedLevel );
		Assert.Equal( 1, PlayerPrefs.GetInt( "prologue", 0 ) );
	}

	[Fact]
	public void SkipGoesToTheTutorialAndMarksThePrologueSeen()
	{
		SaveGame( 0, 0, 0 );
		StartIn( 6 );

		Player.Click( "butSkip" );
		Player.Wait( 2 );

		Assert.Equal( 7, Engine.loadedLevel );
		Assert.Equal( 1, PlayerPrefs.GetInt( "prologue", 0 ) );
	}

	[Fact]
	public void AFirstClearTurnsOnHardModeAndReturnsToTheTitle()
	{
		SaveGame( 49, 0, 0 );
		// Entering scene 5 with stage 49 saved sets hard mode and resets the stage at once, before
		// any waiting.
		StartIn( 5 );
		Assert.Equal( 1, PlayerPrefs.GetInt( "hard", 0 ) );
		Assert.Equal( 0, define._stageno );

		Player.Wait( 43 );
		Assert.NotNull( GameObject.Find( "m_txtHardmode" ) );
		Assert.Contains( "label m_txtHardmode: Hard mode unlocked!", Player.Show() );
		Player.Wait( 10 );

		Assert.Equal( 1, Engine.loadedLevel );
	}
}
