/*
 * Plays the tutorial scene through the Player harness and checks its lessons, clear and fail
 * windows, and pause menu. NewGame resets prefs, game info, respawn list and time scale, so a test
 * starts fresh after another one paused or progressed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	static void NewGame()
	{
		PlayerPrefs.UseFile( null );
		GameTitle.reset_gameinfo();
		GameRuns.m_regens.Clear();
		// A paused test can leave the time scale at 0, which would stop the tutorial.
		Time.timeScale = 1f;
		Player.Start( 480, 320, null, 7 );
	}

	static bool Shown( string name )
	{
		return GameObject.Find( name ) != null;
	}

	[Fact]
	public void LessonsComeInOrderAndEachFreezesTheFieldForAWhile()
	{
		NewGame();
		var order = new List<int>();
		bool frozeDuringALesson = false;
		bool skillChargedForItsLesson = false;
		// Steps one frame at a time, for at most 4500 frames, until the clear window shows,
		// recording which lesson anchors appear and in what order.
		for ( int frame = 0; frame < 30 * 150 && !Shown( "butClearNext" ); frame++ )
		{
			Player.Wait( Player.FRAME );
			for ( int i = 0; i < 8; i++ )
			{
				if ( !Shown( "m_anchor" + i ) ) continue;
				if ( !order.Contains( i ) ) order.Add( i );
				if ( i >= 2 && !GPlayer.m_touchenabled && !GEnemy.m_enabled ) frozeDuringALesson = true;
				if ( i == 4 && Shown( "butSkill0" ) ) skillChargedForItsLesson = true;
			}
		}

		// Anchors 3 and 7 are left out of the order check.
		Assert.Equal( new[] { 0, 1, 2, 4, 5, 6 }, order.FindAll( i => i != 3 && i != 7 ) );
		Assert.True( frozeDuringALesson );
		Assert.True( skillChargedForItsLesson );
		Assert.True( GPlayer.m_touchenabled );
		Assert.True( GEnemy.m_enabled );
		Assert.True( Shown( "butClearNext" ) );
	}

	[Fact]
	public void ClearingAddsTheGoldAndMovesToStage2()
	{
		NewGame();
		Player.Wait( 150 );
		int total = int.Parse( GameObject.Find( "m_labelSuccess2" ).GetComponent<UILabel>().text );
		Assert.True( total >= 50 );

		Assert.True( Player.Click( "butClearNext" ) );
		Player.Wait( 2 );

		Assert.Equal( 2, Engine.loadedLevel );
		Assert.Equal( 1, PlayerPrefs.GetInt( "stageno", 0 ) );
		Assert.Equal( total, PlayerPrefs.GetInt( "coin", 0 ) );
	}

	[Fact]
	public void ALostTutorialShowsTheFailedWindow()
	{
		NewGame();
		Player.Wait( 20 );

		// A damage far above any home health forces the loss directly.
		GameObject.Find( "GameTutorial" ).SendMessage( "set_damage_home", 10000 );
		Player.Wait( Player.FRAME );

		Assert.Equal( GameRuns.GameState.BFailed, GameRuns.m_state );
		Assert.Equal( "0", GameObject.Find( "m_labelFailedCollected" ).GetComponent<UILabel>().text );
		Assert.True( Player.Click( "butClearNext" ) );
	}

	[Fact]
	public void PauseStopsTimeUntilResumed()
	{
		NewGame();
		Player.Wait( 12 );
		define._enablesound = true;

		Player.Click( "butPause" );
		Assert.Equal( 0f, Time.timeScale );
		// While paused, the pause button is blocked; butPause0 toggles sound and saves it,
		// butPause2 resumes, butPause3 returns to scene 1.
		Assert.False( Player.Click( "butPause" ) );
		Player.Click( "butPause0" );
		Assert.Equal( 0, PlayerPrefs.GetInt( "enablesound", 1 ) );
		Player.Click( "butPause2" );

		Assert.Equal( 1f, Time.timeScale );
		Assert.True( Player.Click( "butPause" ) );
		Player.Click( "butPause3" );
		Player.Wait( 2 );
		Assert.Equal( 1, Engine.loadedLevel );
		define._enablesound = true;
	}
}
