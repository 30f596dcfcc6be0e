// Part of the program that plays the game: the upgrade room scene, as the engine's scene file
// would hold it.
using UnityEngine;

/// <summary>
/// Build must record every Place rule before the first b[...] lookup of a key or of its children.
/// The parent is chosen when an object is first made and is never changed afterwards.
/// </summary>
public static class RoomScene
{
	public static void Build()
	{
		// m_label has 29 elements, so indexes 27 and 28 exist to be hidden and given the wave-30
		// text after Wire. Name without "{0}" keeps "butUpgradeOK" as is, because string.Format
		// ignores the index -1. m_panelTotalgold and m_notify have no rule of their own, so they
		// sit under the UI root.
		var b = new SceneBuilder( "GameRoom", typeof( GameRoom ), "UI - Room" )
			.Size( "m_panel", 9 ).Size( "m_label", 29 ).Size( "m_spr", 28 ).Size( "m_labelarmy", 40 ).Size( "m_sprarmy", 40 )
			.Size( "m_labelhead", 11 ).Size( "m_sprhead", 11 ).Size( "m_strAliceTitle", 9 ).Size( "m_strArmyTitle", 10 ).Size( "m_strHeadTitle", 4 )
			.Size( "m_willselect_army", 10 ).Size( "m_didselect_army", 5 ).Size( "m_willselect_army_disable", 10 )
			.Size( "m_willselect_skill", 6 ).Size( "m_didselect_skill", 2 ).Size( "m_willselect_skill_disable", 6 )
			.Size( "m_upgradeconfirm_icons", 3 ).Size( "m_upgradeconfirm_Before", 3 ).Size( "m_upgradeconfirm_After", 3 ).Size( "m_upgradeconfirm_mark", 3 )
			.Size( "m_scrollAnchors", 3 ).Size( "m_scrollPanels", 3 ).Size( "m_scrollGrids", 3 )
			.Name( "m_willselect_army", "butSelectArmy{0}" ).Name( "m_didselect_army", "butCurArmy{0}" )
			.Name( "m_willselect_skill", "butSelectSkill{0}" ).Name( "m_didselect_skill", "butCurSkill{0}" )
			.Name( "m_upgradeconfirm_button", "butUpgradeOK" )
			.Place( "m_panel[0]", "m_labelWave" )
			.Place( "m_panelTotalgold", "m_labelTotalGold" )
			.Place( "m_notify", "m_notify_pic", "m_notify_title", "m_notify_contents", "m_notify_unlocked" )
			.Place( "m_panel[4]", "m_willselect_army", "m_didselect_army", "m_willselect_army_disable",
				"m_willselect_skill", "m_didselect_skill", "m_willselect_skill_disable" )
			.Place( "m_panel[5]", "m_upgradeconfirm_title", "m_upgradeconfirm_contents", "m_upgradeconfirm_LvBefore", "m_upgradeconfirm_LvAfter",
				"m_upgradeconfirm_price", "m_upgradeconfirm_portrait", "m_upgradeconfirm_icons", "m_upgradeconfirm_Before",
				"m_upgradeconfirm_After", "m_upgradeconfirm_mark", "m_upgradeconfirm_button" )
			.Place( "m_scrollGrids[0]", "m_label", "m_spr", "m_strAliceTitle" )
			.Place( "m_scrollGrids[1]", "m_labelarmy", "m_sprarmy", "m_strArmyTitle" )
			.Place( "m_scrollGrids[2]", "m_labelhead", "m_sprhead", "m_strHeadTitle" )
			.Inactive( "m_panel[1]", "m_panel[2]", "m_panel[3]", "m_panel[4]", "m_panel[5]", "m_panel[6]", "m_panel[7]", "m_panel[8]",
				"m_notify", "m_label[27]", "m_label[28]" );
		// The chain is built per index, so panel 1, anchor 0, scroll panel 0 and grid 0 nest in
		// that order. These rules must precede the b["m_scrollGrids[i]"] lookups below, which
		// create the grids.
		for ( int i = 0; i < 3; i++ )
			b.Place( "m_panel[" + ( i + 1 ) + "]", "m_scrollAnchors[" + i + "]" ).Place( "m_scrollAnchors[" + i + "]", "m_scrollPanels[" + i + "]" )
				.Place( "m_scrollPanels[" + i + "]", "m_scrollGrids[" + i + "]" );
		foreach ( string name in new[] { "butShowUpgradePanel1", "butShowUpgradePanel2", "butShowUpgradePanel3", "butBackRoom", "butNextSelectArmy", "butBuyCoin" } )
			SceneBuilder.Button( name, b["m_panel[0]"] );
		// The button counts of 9, 10 and 4 match the sizes of m_strAliceTitle, m_strArmyTitle and
		// m_strHeadTitle. The buttons are named butaliceitem0 to butaliceitem8, and so on.
		Buttons( "butaliceitem", 9, b["m_scrollGrids[0]"] );
		Buttons( "butarmyitem", 10, b["m_scrollGrids[1]"] );
		Buttons( "butheaditem", 4, b["m_scrollGrids[2]"] );
		SceneBuilder.Button( "butBackSelect", b["m_panel[4]"] );
		SceneBuilder.Button( "onClickNextGoBattle", b["m_panel[4]"] );
		SceneBuilder.Button( "butUpgradeExit", b["m_panel[5]"] );
		SceneBuilder.Button( "butExitUpgradePanel", b["m_panel[6]"] );
		// This makes butCash0 to butCash4, next to the exit button of the same panel.
		Buttons( "butCash", 5, b["m_panel[7]"] );
		SceneBuilder.Button( "butExitCash", b["m_panel[7]"] );
		SceneBuilder.Button( "butNotifyOK", b["m_notify"] );
		// Wire reuses every object already made by the lookups above and deactivates the recorded
		// panels last.
		b.Wire();
		( (GameRoom)b.controller ).m_label[27].text = ( (GameRoom)b.controller ).m_label[28].text = "Unlocked At Wave 30";
	}

	/// <summary>
	/// A count of 0 makes no buttons, and names run from name+0 to name+(count-1).
	/// </summary>
	static void Buttons( string name, int count, Transform parent )
	{
		for ( int i = 0; i < count; i++ ) SceneBuilder.Button( name + i, parent );
	}
}
