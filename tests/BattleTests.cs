/*
 * Drives whole battles through Player. Battle resets the save and the static GEnemy and GPlayer
 * switches, lets a setup action change define values, saves them, starts level 3 and returns its
 * GameRuns. The tests then advance simulated time with Player.Wait, press buttons by name with
 * Player.Click and poll with Until. Spawned, Mob and Army create single units by message or
 * reflection and place them at fixed x, so damage, healing and movement rules can be checked.
 * Statics such as GEnemy.m_enabled outlive each test, so Battle sets them back every time.
 */
using System;
using System.Reflection;
using EasyMotion2D;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static GameRuns Battle( int stage, Action setup = null )
	{
		PlayerPrefs.UseFile( null );
		GameTitle.reset_gameinfo();
		// Stages are passed 1-based and stored 0-based: Battle(2) stores 1, and clearing it is
		// expected to save stageno 2.
		define._stageno = stage - 1;
		// Tests that turn m_enabled off restore it at their end, but a failed assertion skips that
		// line, so all three switches are set here before every battle.
		GEnemy.m_enabled = GEnemy.m_drapitem = GPlayer.m_touchenabled = true;
		if ( setup != null ) setup();
		// Saving runs after setup, so the values setup changed are the ones stored when the battle
		// starts.
		define.Instance.save_information();
		// Level 3 is the battle here; the flows below expect 2 after leaving a battle, 1 for the
		// title and 5 for the ending.
		Player.Start( 480, 320, null, 3 );
		Player.Wait( 0.1f );
		return GameObject.Find( "GameRuns" ).GetComponent<GameRuns>();
	}

	/// <summary>
	/// Polls done every half second of simulated time and checks before each wait, so a condition
	/// that is already true costs no time. With seconds 10 it checks at 0, 0.5 … 10, 21 times, and
	/// returns false if none passes. done may act, as Player.Click does, so a click is retried
	/// until the button accepts it.
	/// </summary>
	static bool Until( Func<bool> done, float seconds )
	{
		for ( float t = 0; t <= seconds; t += 0.5f )
		{
			if ( done() ) return true;
			Player.Wait( 0.5f );
		}
		return false;
	}

	static GEnemy Spawned( string tag, Action create, float x )
	{
		// The new unit is found by comparing the objects carrying tag before and after create; if
		// create adds none, Array.Find gives null and GetComponent throws.
		GameObject[] before = GameObject.FindGameObjectsWithTag( tag );
		create();
		GEnemy unit = Array.Find( GameObject.FindGameObjectsWithTag( tag ), o => Array.IndexOf( before, o ) < 0 ).GetComponent<GEnemy>();
		// Every spawned unit goes on the same row, y 977 and z 250, so only x differs and
		// distances between units are plain x differences.
		unit.transform.position = new Vector3( x, 977, 250 );
		return unit;
	}

	static GEnemy Mob( GameRuns runs, int kind, float x )
	{
		return Spawned( "Mob", () => runs.SendMessage( "create_enemy", kind ), x );
	}

	/// <summary>An army unit summoned as the game does, without paying bread.</summary>
	static GEnemy Army( GameRuns runs, int kind, float x )
	{
		// create_army is non-public, so it is reached by reflection with kind and true; it runs
		// inside Spawned so that the comparison sees the new unit.
		return Spawned( "Army", () => typeof( GameRuns ).GetMethod( "create_army", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( runs, new object[] { kind, true } ), x );
	}

	static GPlayer Hero { get { return GameObject.Find( "Player" ).GetComponent<GPlayer>(); } }

	[Fact]
	public void StageSpawnsFromItsTableFillsBreadSummonsUpgradesAndDefends()
	{
		GameRuns runs = Battle( 3, () => { define._headLv[1] = 1; define._headLv[2] = 1; } );
		Player.Wait( 12 );
		// After 12 seconds of stage 3 exactly three mobs exist, each named mob00(Clone) or
		// mob01(Clone), and at least 12 bread has built up.
		GameObject[] mobs = GameObject.FindGameObjectsWithTag( "Mob" );
		Assert.Equal( 3, mobs.Length );
		Assert.All( mobs, m => Assert.Matches( "^mob0[01]\\(Clone\\)$", m.name ) );
		Assert.Equal( "0%", runs.m_txtEnemyPer.text );
		Assert.True( int.Parse( runs.m_labelBreadPoint.text ) >= 12 );
		Assert.True( Player.Click( "butArmyCreate0" ) );
		Assert.Equal( "Army", GameObject.Find( "army00(Clone)" ).tag );
		// The upgrade click is retried for up to 40 seconds until enough bread has built up; the
		// bread level then reads 2 and the second gauge slider replaces the first.
		Assert.True( Until( () => Player.Click( "butUpgradeBread" ), 40 ) );
		Assert.Equal( "2", runs.m_labelBreadLv.text );
		Assert.True( runs.m_gageSlider[1].gameObject.activeSelf && !runs.m_gageSlider[0].gameObject.activeSelf );
		// Defencers and arrows are looked up by name in Engine.sceneObjects; two defencer clones
		// must exist and an arrow00 clone must appear within 60 seconds.
		Assert.Equal( 2, Array.FindAll( Engine.sceneObjects, o => o.name == "defencer(Clone)" ).Length );
		Assert.True( Until( () => Array.Exists( Engine.sceneObjects, o => o.name == "arrow00(Clone)" ), 60 ) );
	}

	[Fact]
	public void HeroWalksTurnsAndFiresHisSkill()
	{
		GameRuns runs = Battle( 2 );
		Player.Wait( 2 );
		// After touch 100 the hero must walk to x below 110 with a positive x scale. After release
		// the scale turns negative and he is idle; the sign of the scale is how facing is checked.
		Player.Command( "touch 100" );
		Player.Wait( 1 );
		Assert.True( Hero.transform.position.x < 110 && Hero.transform.localScale.x > 0 );
		Player.Command( "release" );
		Player.Wait( 1 );
		Assert.True( Hero.transform.localScale.x < 0 && GPlayer.m_state == GPlayer.PlayerState.State_Idle );
		// The skill button is retried for up to 10 seconds until it is ready. Firing it empties
		// its slider below 0.05, and the sword state is over within a second.
		Assert.True( Until( () => Player.Click( "butSkill0" ), 10 ) );
		Assert.Equal( GPlayer.PlayerState.State_SwordSkill, GPlayer.m_state );
		Assert.True( runs.m_sliderSkills[0].sliderValue < 0.05f );
		Player.Wait( 1 );
		Assert.Equal( GPlayer.PlayerState.State_Idle, GPlayer.m_state );
	}

	[Fact]
	public void ArmyMarchesAndFightsTheEnemyDown()
	{
		GameRuns runs = Battle( 2 );
		Assert.True( Until( () => Player.Click( "butArmyCreate0" ), 10 ) );
		GEnemy army = GameObject.Find( "army00(Clone)" ).GetComponent<GEnemy>();
		// Waits until the enemy percentage leaves 0%, then expects the army past x 500 and a
		// killed mob among GameRuns.m_prefabs, inactive and with m_life -1.
		Assert.True( Until( () => runs.m_txtEnemyPer.text != "0%", 60 ) );
		Assert.True( army.transform.position.x > 500 );
		Assert.Contains( GameRuns.m_prefabs, o => o.name.StartsWith( "mob" ) && o.GetComponent<GEnemy>().m_life == -1 && !o.activeSelf );
	}

	[Fact]
	public void ClearedStageAddsItsGoldAndGoesToTheRoom()
	{
		// With the first skill at level 10, the stage is expected to be cleared within 200
		// seconds; panel 3 is the clear window.
		GameRuns runs = Battle( 2, () => define._alice_skillLv[0] = 10 );
		Assert.True( Until( () => runs.m_panels[3].gameObject.activeSelf, 200 ) );
		Player.Wait( 0.1f );
		// Stage 2 rewards 27 and each pickup pays 11, so the total is 27 plus the pickups: two
		// pickups give 22 and a total of 49.
		Assert.Equal( "27", runs.m_labelSuccess[0].text );
		int take = int.Parse( runs.m_labelSuccess[1].text );
		Assert.Equal( 0, take % 11 );
		Assert.Equal( ( 27 + take ).ToString(), runs.m_labelSuccess[2].text );
		Assert.True( Player.Click( "butClearNext" ) );
		Player.Wait( 4 );
		// Leaving saves the total as coin, moves stageno from 1 to 2 and loads level 2.
		Assert.Equal( 2, Engine.loadedLevel );
		Assert.Equal( 27 + take, PlayerPrefs.GetInt( "coin", -1 ) );
		Assert.Equal( 2, PlayerPrefs.GetInt( "stageno", -1 ) );
	}

	[Fact]
	public void LastStageClearedGoesToTheEndingThenTheTitle()
	{
		GameRuns runs = Battle( 50 );
		// Stage 50 is the last one. show_clearwindow is sent directly, without fighting; its Next
		// loads level 5, which moves on to level 1 by itself within 60 seconds.
		runs.SendMessage( "show_clearwindow" );
		Player.Wait( 0.1f );
		Assert.True( Player.Click( "butClearNext" ) );
		Player.Wait( 4 );
		Assert.Equal( 5, Engine.loadedLevel );
		Assert.True( Until( () => Engine.loadedLevel == 1, 60 ) );
	}

	[Fact]
	public void LostStageShowsThePickupsAndGoesToTheRoom()
	{
		GameRuns runs = Battle( 40 );
		// Stage 40 is expected to be lost within 120 seconds; panel 2 is the failure window. Only
		// the pickups are added to coin, and stageno stays 39, the stored value for stage 40.
		Assert.True( Until( () => runs.m_panels[2].gameObject.activeSelf, 120 ) );
		Player.Wait( 0.1f );
		Assert.Equal( GameRuns.GameState.BFailed, GameRuns.m_state );
		int take = int.Parse( runs.m_labelFailedCollected.text );
		Assert.True( Player.Click( "butClearNext" ) );
		Player.Wait( 4 );
		Assert.Equal( 2, Engine.loadedLevel );
		Assert.Equal( take, PlayerPrefs.GetInt( "coin", -1 ) );
		Assert.Equal( 39, PlayerPrefs.GetInt( "stageno", -1 ) );
	}

	[Fact]
	public void PauseStopsTimeTogglesSoundAndMusicAndQuits()
	{
		GameRuns runs = Battle( 2 );
		Player.Wait( 2 );
		Assert.True( Player.Click( "butPause" ) );
		Assert.Equal( 0f, Time.timeScale );
		// While the game is paused, the pause button refuses a second click.
		Assert.False( Player.Click( "butPause" ) );
		// butPause0 and butPause1 turn sound and music off, saved as 0. butPause2 resumes at time
		// scale 1, and butPause3 loads level 1.
		Assert.True( Player.Click( "butPause0" ) && Player.Click( "butPause1" ) );
		Assert.Equal( 0, PlayerPrefs.GetInt( "enablesound", 1 ) );
		Assert.Equal( 0, PlayerPrefs.GetInt( "enablemusic", 1 ) );
		Assert.False( runs.m_bgm.isPlaying || runs.m_sound_on.gameObject.activeSelf );
		Assert.True( Player.Click( "butPause2" ) );
		Assert.Equal( 1f, Time.timeScale );
		Assert.True( Player.Click( "butPause" ) && Player.Click( "butPause3" ) );
		Player.Wait( 4 );
		Assert.Equal( 1, Engine.loadedLevel );
	}

	[Fact]
	public void EnemyDamageRulesAndKnockFlags()
	{
		GameRuns runs = Battle( 2 );
		GEnemy shield = Mob( runs, 12, 1000 ), imp = Mob( runs, 0, 1200 );
		Player.Wait( 0.1f );
		// m_hitpoint holds the damage recorded by the last set_damage. For mob kind 12 it is not
		// the amount sent: 10 records 3 and 2 records 4.
		shield.SendMessage( "set_damage", 10 );
		Assert.Equal( 3, shield.m_hitpoint );
		shield.SendMessage( "set_damage", 2 );
		Assert.Equal( 4, shield.m_hitpoint );
		// With EF_BLOW and m_blowed 20, a hit clears every flag and plays no damage clip. With
		// EF_BLOWPER and m_blowed 100, the damage clip plays, and a hit straight after it records
		// 0.
		imp.m_blowed = 20;
		imp.addFlag( GObject.EF_BLOW );
		imp.SendMessage( "set_damage", 1 );
		Player.Wait( 0.1f );
		Assert.Equal( 0u, imp.m_flag );
		Assert.NotEqual( "M00damage", imp.m_anim.playingClip );
		imp.m_blowed = 100;
		imp.addFlag( GObject.EF_BLOWPER );
		imp.SendMessage( "set_damage", 1 );
		Player.Wait( 0.1f );
		Assert.Equal( "M00damage", imp.m_anim.playingClip );
		imp.SendMessage( "set_damage", 1 );
		Assert.Equal( 0, imp.m_hitpoint );
		Player.Wait( 1 );
		// A second later, EF_KNOCKDOWN makes a 1 damage hit play the die clip while m_chp stays
		// above 0, and the next hit records 0. Three seconds on, a 100 hit brings m_chp to 0, and
		// a later hit again records 0.
		imp.addFlag( GObject.EF_KNOCKDOWN );
		imp.SendMessage( "set_damage", 1 );
		Player.Wait( 0.1f );
		Assert.Equal( "M00die", imp.m_anim.playingClip );
		Assert.True( imp.m_chp > 0 );
		imp.SendMessage( "set_damage", 1 );
		Assert.Equal( 0, imp.m_hitpoint );
		Player.Wait( 3 );
		imp.SendMessage( "set_damage", 100 );
		Player.Wait( 0.1f );
		Assert.Equal( 0, imp.m_chp );
		imp.SendMessage( "set_damage", 1 );
		Assert.Equal( 0, imp.m_hitpoint );
	}

	[Fact]
	public void HeroSurvivesOneLethalHitForFiveSecondsAndTheGiantHalvesDamage()
	{
		// The fifth skill is at level 6. While m_timer_cake is above 0, a 40 hit leaves m_chp at
		// 80. At 0, a 500 hit leaves 1 and a second one straight after also leaves 1, but one 1.2
		// seconds later brings 0 and the down state.
		Battle( 2, () => define._alice_skillLv[4] = 6 );
		GPlayer hero = Hero;
		GPlayer.m_timer_cake = 10;
		hero.SendMessage( "set_damage", 40 );
		Assert.Equal( 80, hero.m_chp );
		GPlayer.m_timer_cake = 0;
		hero.SendMessage( "set_damage", 500 );
		Assert.Equal( 1, hero.m_chp );
		hero.SendMessage( "set_damage", 500 );
		Assert.Equal( 1, hero.m_chp );
		Player.Wait( 1.2f );
		hero.SendMessage( "set_damage", 500 );
		Assert.Equal( 0, hero.m_chp );
		Player.Wait( 0.1f );
		Assert.Equal( GPlayer.PlayerState.State_Down, GPlayer.m_state );
	}

	[Fact]
	public void HammerShakesEveryCameraLayer()
	{
		Battle( 2 );
		string[] layers = { "Camera2DLayer01", "Camera2DLayer02", "Camera2DLayer03" };
		float[] before = Array.ConvertAll( layers, n => GameObject.Find( n ).transform.position.y );
		// StartSkill is sent with intParameter 3, as an animation event would send it. Within 0.05
		// seconds each camera layer must rise more than 5 in y, and the layer name is the failure
		// message.
		Hero.SendMessage( "StartSkill", new SpriteAnimationEvent { intParameter = 3 } );
		Player.Wait( 0.05f );
		for ( int i = 0; i < 3; i++ ) Assert.True( GameObject.Find( layers[i] ).transform.position.y > before[i] + 5, layers[i] );
	}

	[Fact]
	public void TrainSpendsItsPoolOnMobsPresentAndArrowsHitOnlyTheirTarget()
	{
		// With the seventh skill at level 1, skill 5 hits the mobs present. a with 4000 takes
		// 4000, b with 3000 takes the remaining 1000 and c takes none, so the recorded damage sums
		// to 5000.
		GameRuns runs = Battle( 2, () => define._alice_skillLv[6] = 1 );
		GEnemy.m_enabled = false;
		GEnemy a = Mob( runs, 0, 600 ), b = Mob( runs, 8, 700 ), c = Mob( runs, 0, 800 ), d = Mob( runs, 1, 800 );
		a.m_chp = 4000; b.m_chp = 3000;
		Hero.SendMessage( "StartSkill", new SpriteAnimationEvent { intParameter = 5 } );
		Player.Wait( 6 );
		Assert.Equal( new[] { 4000, 1000, 0 }, new[] { a.m_hitpoint, b.m_hitpoint, c.m_hitpoint } );
		// An arrow00 at x 500 targets d with attack 7. After a second d has taken 7, c at the same
		// x still shows 0, and the arrow is inactive.
		GameObject arrow = (GameObject)UnityEngine.Object.Instantiate( Resources.Load( "prefabs/arrow00" ), new Vector3( 500, 1000, 0 ), Quaternion.identity );
		arrow.SendMessage( "set_target", d );
		arrow.SendMessage( "set_atkpoint", 7 );
		Player.Wait( 1 );
		Assert.Equal( new[] { 0, 7 }, new[] { c.m_hitpoint, d.m_hitpoint } );
		Assert.False( arrow.activeSelf );
		GEnemy.m_enabled = true;
	}

	[Fact]
	public void HeroPicksUpNearDropsAndFarOnesVanishAfterTenSeconds()
	{
		GameRuns runs = Battle( 2 );
		// The coin at x 270 must be picked up within 2 seconds, while the one at 1000 stays and is
		// gone after 11 seconds in all. The clear window then counts 11, the one picked up only.
		GameObject near = GameRuns.find_charobj( "prefabs/dropitem_coin" ), far = GameRuns.find_charobj( "prefabs/dropitem_coin" );
		near.transform.position = new Vector3( 270, 977, 0 );
		far.transform.position = new Vector3( 1000, 977, 0 );
		near.SendMessage( "initialize" );
		far.SendMessage( "initialize" );
		Player.Wait( 2 );
		Assert.False( near.activeSelf );
		Assert.True( far.activeSelf );
		Player.Wait( 9 );
		Assert.False( far.activeSelf );
		runs.SendMessage( "show_clearwindow" );
		Assert.Equal( "11", runs.m_labelSuccess[1].text );
	}

	[Fact]
	public void PickupsAndKillsPayByStageOrHardMode()
	{
		GameRuns runs = Battle( 5 );
		// At stage 5 the two pickups give 2 bread. With three die_actor calls they give a reward
		// of 18, a take of 14 and 32 in all, and the window moves _stageno from 4 to 5.
		runs.SendMessage( "taking_item", 0 );
		runs.SendMessage( "taking_item", 1 );
		Assert.Equal( "2", runs.m_labelBreadPoint.text );
		for ( int i = 0; i < 3; i++ ) runs.SendMessage( "die_actor", (object)null );
		runs.SendMessage( "show_clearwindow" );
		Assert.Equal( new[] { "18", "14", "32" }, Array.ConvertAll( runs.m_labelSuccess, l => l.text ) );
		Assert.Equal( 5, define._stageno );
		// Battle resets everything, so hard mode is set inside setup; there one pickup and one
		// kill give 51, 60 and 111.
		runs = Battle( 5, () => define._hard = 1 );
		runs.SendMessage( "taking_item", 0 );
		runs.SendMessage( "die_actor", (object)null );
		runs.SendMessage( "show_clearwindow" );
		Assert.Equal( new[] { "51", "60", "111" }, Array.ConvertAll( runs.m_labelSuccess, l => l.text ) );
	}

	[Fact]
	public void HealersHealTheWeakestTheirHealReaches()
	{
		GameRuns runs = Battle( 2 );
		GEnemy.m_enabled = false;
		GEnemy priestess = Army( runs, 6, 600 ), ahead = Army( runs, 0, 700 ), behind = Army( runs, 0, 300 );
		// Each healer heals only the ally at higher x for the army side, and at lower x for the
		// mob side, by its m_atk, though the other ally has 1 hp: 600 heals 700, not 300, and 1200
		// heals 1100, not 1220.
		ahead.m_chp = ahead.m_mhp / 2;
		behind.m_chp = 1;
		GEnemy witch = Mob( runs, 5, 1200 ), back = Mob( runs, 0, 1100 ), front = Mob( runs, 0, 1220 );
		back.m_chp = back.m_mhp / 2;
		front.m_chp = 1;
		foreach ( GEnemy healer in new[] { priestess, witch } )
		{
			healer.SendMessage( "check_attack" );
			healer.SendMessage( "StartAttack", new SpriteAnimationEvent() );
		}
		Assert.Equal( new[] { priestess.m_atk, 0, witch.m_atk, 0 }, new[] { ahead.m_healpoint, behind.m_healpoint, back.m_healpoint, front.m_healpoint } );
		GEnemy.m_enabled = true;
	}

	[Fact]
	public void FlagBearerWaitsUntilAnyAllyIsFarAhead()
	{
		GameRuns runs = Battle( 2 );
		GEnemy.m_enabled = false;
		GEnemy flag = Army( runs, 4, 300 ), soldier = Army( runs, 0, 340 );
		Player.Wait( 0.1f );
		// With the soldier 40 ahead the flag bearer stays on its idle clip; once the soldier is
		// moved 300 ahead, it switches to the move clip.
		flag.SendMessage( "check_attack" );
		Player.Wait( 0.1f );
		Assert.Equal( "A04idle", flag.m_anim.playingClip );
		soldier.transform.position = new Vector3( 600, 977, 250 );
		flag.SendMessage( "check_attack" );
		Player.Wait( 0.1f );
		Assert.Equal( "A04move", flag.m_anim.playingClip );
		GEnemy.m_enabled = true;
	}
}
