/*
 * Starts the room level with a chosen stage and coin count and drives it by button name. Room
 * resets the save and review state, stores _stageno without Battle's minus one, runs setup, saves,
 * starts level 2 and returns GameRoom. Tap clicks buttons in order and fails on the first that
 * refuses; Shown uses activeInHierarchy, so a panel under a hidden parent counts as hidden. The
 * tests cover upgrades, army selection, the coin store, notices and the review prompt.
 */
using System;
using UnityEngine;
using Xunit;

public class RoomTests
{
	static GameRoom Room( int stage, int coin, Action setup = null )
	{
		define.Instance.get_string( 0 );
		PlayerPrefs.UseFile( null );
		GameTitle.reset_gameinfo();
		GameRoom.m_isreview = false;
		// The room shows the stored stage plus one: stage 1 reads 2  WAVE, and 29 is wave 30.
		define._stageno = stage;
		define._coin = coin;
		define._isreview = 0;
		if ( setup != null ) setup();
		define.Instance.save_information();
		Player.Start( 480, 320, null, 2 );
		Player.Wait( 0.1f );
		return GameObject.Find( "GameRoom" ).GetComponent<GameRoom>();
	}

	static void Tap( params string[] buttons )
	{
		foreach ( string b in buttons )
		{
			Assert.True( Player.Click( b ), b );
			// Each click gets 0.1 seconds to take effect before the next one.
			Player.Wait( 0.1f );
		}
	}

	static bool Shown( Component c ) { return c.gameObject.activeInHierarchy; }

	[Fact]
	public void PanelsShowLevelsValuesAndPricesAndClose()
	{
		GameRoom room = Room( 1, 5000 );
		Assert.Equal( "2  WAVE", room.m_labelWave.text );
		Assert.Equal( "5000", room.m_labelTotalGold.text );
		Tap( "butShowUpgradePanel1" );
		Assert.Equal( new[] { "Lv 1", "9", "5", "100", "50" }, Array.ConvertAll( room.m_label, l => l.text )[0..5] );
		Tap( "butExitUpgradePanel", "butShowUpgradePanel2" );
		Assert.False( Shown( room.m_panel[1] ) );
		Assert.Equal( new[] { "Lv 1", "4", "35", "50", "Unlocked At Wave 3" }, Array.ConvertAll( room.m_labelarmy, l => l.text )[0..5] );
		Tap( "butExitUpgradePanel", "butShowUpgradePanel3" );
		Assert.Equal( new[] { "Lv 1", "250", "1000", "Available At Wave 7" }, Array.ConvertAll( room.m_labelhead, l => l.text )[0..4] );
		Tap( "butExitUpgradePanel" );
		for ( int i = 1; i < 9; i++ ) Assert.False( Shown( room.m_panel[i] ) );
		Assert.NotNull( Player.FindButton( "butShowUpgradePanel1" ) );
	}

	[Fact]
	public void UpgradeBuysWithCoinsOrChangesNothing()
	{
		GameRoom room = Room( 1, 500 );
		// The first skill goes from level 1 to 2 for 50 coins, raising the stats shown from 9 to
		// 13, 5 to 7 and 100 to 145. OK saves them and the coins, 500 − 50 = 450, and closes
		// confirm panel 5.
		Tap( "butShowUpgradePanel1", "butaliceitem0" );
		Assert.Equal( "Lv1 Lv2 50 9>13 5>7 100>145", string.Format( "{0} {1} {2} {3}>{4} {5}>{6} {7}>{8}", room.m_upgradeconfirm_LvBefore.text,
			room.m_upgradeconfirm_LvAfter.text, room.m_upgradeconfirm_price.text, room.m_upgradeconfirm_Before[0].text, room.m_upgradeconfirm_After[0].text,
			room.m_upgradeconfirm_Before[1].text, room.m_upgradeconfirm_After[1].text, room.m_upgradeconfirm_Before[2].text, room.m_upgradeconfirm_After[2].text ) );
		Tap( "butUpgradeOK" );
		Assert.Equal( new[] { 2, 13, 7, 145, 450 }, new[] { define._alice_skillLv[0], define._satk, define._gatk, define._mhp, define._coin } );
		Assert.Equal( 450, PlayerPrefs.GetInt( "coin", 0 ) );
		Assert.Equal( 2, PlayerPrefs.GetInt( "alice_skillLv00", 0 ) );
		Assert.Equal( "Lv 2", room.m_label[0].text );
		Assert.Equal( "450", room.m_labelTotalGold.text );
		Assert.False( Shown( room.m_panel[5] ) );

		Tap( "butExitUpgradePanel", "butShowUpgradePanel2", "butarmyitem0" );
		Assert.Equal( "50", room.m_upgradeconfirm_price.text );
		// Two army upgrades take 450 down to 50, so the first costs 50 and the second 350.
		Tap( "butUpgradeOK", "butarmyitem0", "butUpgradeOK" );
		Assert.Equal( 3, define._armyLv[0] );
		Assert.Equal( 50, define._coin );
		// With only 50 coins the head upgrade is refused: the level, the saved coins and the open
		// confirm panel all stay until butUpgradeExit.
		Tap( "butExitUpgradePanel", "butShowUpgradePanel3", "butheaditem0", "butUpgradeOK" );
		Assert.Equal( 1, define._headLv[0] );
		Assert.Equal( 50, PlayerPrefs.GetInt( "coin", 0 ) );
		Assert.True( Shown( room.m_panel[5] ) );
		Tap( "butUpgradeExit" );
		Assert.False( Shown( room.m_panel[5] ) );
		Assert.Equal( "Lv 1", room.m_labelhead[0].text );
	}

	[Fact]
	public void WaveUnlocksWithANoticeAndTheReviewIsAsked()
	{
		GameRoom room = Room( 3, 0 );
		// Stage 3 opens with notice 42 and puts the third skill into the second slot; the notice
		// blocks other buttons until butNotifyOK.
		Assert.True( Shown( room.m_notify_title ) );
		Assert.Equal( define.Instance.get_string( 42 ), room.m_notify_title.Text );
		Assert.Equal( new[] { 1, 2 }, define._selected_skill );
		Assert.Equal( 1, PlayerPrefs.GetInt( "alice_skillLv02", 0 ) );
		Assert.False( Player.Click( "butShowUpgradePanel1" ) );
		Tap( "butNotifyOK" );
		Assert.False( Shown( room.m_notify_title ) );
		Assert.True( Player.Click( "butShowUpgradePanel1" ) );

		// Escape asks to quit. In a room with m_isreview set, YES prints a review address carrying
		// define.app_idnr instead of quitting, saves review as 1 and closes the prompt.
		Player.Command( "key escape" );
		Assert.Equal( "Are you sure quit?", GameObject.Find( "strComment" ).GetComponent<UILabel>().text );
		Tap( "butAlertNO" );
		Room( 23, 0, () => GameRoom.m_isreview = true );
		Assert.Contains( "viewContentsUserReviews?type=Purple+Software&id=" + define.app_idnr, Output.Of( () => Tap( "butAlertYES" ) ) );
		Assert.False( Player.quit );
		Assert.Equal( 1, PlayerPrefs.GetInt( "review", 0 ) );
		Assert.Null( GameObject.Find( "strComment" ) );
	}

	[Fact]
	public void SelectionAddsRemovesAndGoesToBattleOnlyWithAnArmy()
	{
		GameRoom room = Room( 1, 0, () => { define._armyLv[1] = 1; define._selected_army[1] = 2; } );
		Tap( "butNextSelectArmy" );
		Assert.True( Shown( room.m_panel[4] ) );
		// Removing the first army shifts the rest left, so {1, 2} becomes {2, 0, 0, 0, 0}. With no
		// army selected, the battle button leaves level 2 loaded.
		Tap( "butCurArmy0" );
		Assert.Equal( new[] { 2, 0, 0, 0, 0 }, define._selected_army );
		Assert.False( Shown( room.m_didselect_army[1] ) );
		Tap( "butCurArmy0", "butCurSkill0" );
		Assert.Equal( new[] { 0, 0 }, define._selected_skill );
		Tap( "onClickNextGoBattle" );
		Player.Wait( 2f );
		Assert.Equal( 2, Engine.loadedLevel );
		// Adding fills the next free slot, and an army already chosen cannot be added twice. With
		// an army selected, level 3 loads and the selection is saved.
		Tap( "butSelectArmy1", "butSelectArmy0" );
		Assert.Equal( new[] { 2, 1, 0, 0, 0 }, define._selected_army );
		Assert.False( Player.Click( "butSelectArmy0" ) );
		Tap( "onClickNextGoBattle" );
		Player.Wait( 1.6f );
		Assert.Equal( 3, Engine.loadedLevel );
		Assert.Equal( 1, PlayerPrefs.GetInt( "selected_army01", 0 ) );
	}

	[Fact]
	public void BackSelectReturnsAndBackRoomGoesToTheTitle()
	{
		GameRoom room = Room( 1, 0 );
		Tap( "butNextSelectArmy", "butBackSelect" );
		Assert.False( Shown( room.m_panel[4] ) );
		Assert.True( Shown( room.m_panelTotalgold ) );
		Tap( "butBackRoom" );
		Player.Wait( 1.6f );
		Assert.Equal( 1, Engine.loadedLevel );
	}

	[Fact]
	public void CoinStoreUnpaidKeepsTheCoinsPaidAddsThem()
	{
		GameRoom room = Room( 1, 400 );
		Tap( "butBuyCoin" );
		Assert.True( Shown( room.m_panel[7] ) );
		// Without a paid answer the purchase closes the store and adds nothing; after
		// GoogleIAB.answerPaid the same button adds 80000 and sets _ispurchase.
		Tap( "butCash2" );
		Assert.False( Shown( room.m_panel[7] ) );
		Assert.Equal( 400, define._coin );
		GoogleIAB.answerPaid();
		Tap( "butBuyCoin", "butCash2" );
		Assert.Equal( 80400, PlayerPrefs.GetInt( "coin", 0 ) );
		Assert.Equal( "80400", room.m_labelTotalGold.text );
		Assert.Equal( 1, define._ispurchase );
	}

	[Fact]
	public void PricesGrowByRisingStepsUpToTheCapAndHardModeRaisesTheCaps()
	{
		GameRoom room = Room( 1, 0 );
		string[] seen = new string[5];
		// Level 3 costs 1250 and level 9 costs 14450. In hard mode levels 10 and 12 show the same
		// 14450, so the price stops growing while the level cap rises, and level 20 shows MAX with
		// no price.
		int[] levels = { 3, 9, 12, 10, 20 };
		int[] hard = { 0, 0, 1, 1, 1 };
		for ( int i = 0; i < levels.Length; i++ )
		{
			define._alice_skillLv[0] = levels[i];
			define._hard = hard[i];
			Tap( "butShowUpgradePanel1" );
			seen[i] = room.m_label[0].text + ( Shown( room.m_label[4] ) ? " " + room.m_label[4].text : "" );
			Tap( "butExitUpgradePanel" );
		}
		Assert.Equal( new[] { "Lv 3 1250", "Lv 9 14450", "Lv 12 14450", "Lv 10 14450", "Lv MAX" }, seen );

		// In normal mode level 10 of the first skill is the cap, so its confirm offers no OK; the
		// other levels set here must read Lv MAX in the labels checked.
		define._hard = 0;
		define._alice_skillLv[0] = 10;
		define._alice_skillLv[4] = 5;
		define._armyLv[4] = 1;
		Tap( "butShowUpgradePanel1", "butaliceitem0" );
		Assert.Equal( "Lv MAX", room.m_label[14].text );
		Assert.False( Player.Click( "butUpgradeOK" ) );
		Tap( "butUpgradeExit", "butExitUpgradePanel", "butShowUpgradePanel2" );
		Assert.Equal( "Lv MAX", room.m_labelarmy[16].text );
	}

	[Fact]
	public void WeaponIsBoughtAtZeroThenUpgradedFromWave30Only()
	{
		GameRoom room = Room( 28, 30000 );
		// Before wave 30 the weapon item is a purchase with no level labels: 5000 out of 30000
		// leaves 25000, and a second try is refused.
		Tap( "butShowUpgradePanel1", "butaliceitem7" );
		Assert.False( Shown( room.m_upgradeconfirm_LvBefore ) );
		Assert.Equal( "5000", room.m_upgradeconfirm_price.text );
		Tap( "butUpgradeOK" );
		Assert.Equal( 100, define._alice_weapon_buy[0] );
		Assert.Equal( 25000, define._coin );
		Assert.True( Shown( room.m_label[27] ) );
		Tap( "butaliceitem7" );
		Assert.False( Player.Click( "butUpgradeOK" ) );

		// Stage 29 is wave 30. A notice appears, the upgrade price 25000 shows in m_label[23], and
		// buying it saves 200 and hides the price; any further try is refused.
		room = Room( 29, 30000, () => define._alice_weapon_buy[0] = 100 );
		Assert.Equal( "Super Weapons", room.m_notify_title.Text );
		Tap( "butNotifyOK", "butShowUpgradePanel1" );
		Assert.Equal( "25000", room.m_label[23].text );
		Tap( "butaliceitem7", "butUpgradeOK" );
		Assert.Equal( 200, PlayerPrefs.GetInt( "alice_weapon_buy0", 0 ) );
		Assert.Equal( 5000, define._coin );
		Assert.False( Shown( room.m_label[23] ) );
		Tap( "butaliceitem7" );
		Assert.False( Player.Click( "butUpgradeOK" ) );
	}
}
