/*
 * Loads the CSV tables from Resources into the static lists on GameRuns and checks their shape. It
 * expects 14 mob kinds, 10 army kinds with the base stats the room shows, and 50 stage spawn plans
 * that match the kind=count pairs listed in data/world, with hard mode reading a harder table.
 * Each test clears the static list it fills before reading, and the language test reinitializes
 * define under each LANG value.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void MobAndArmyTablesHoldEveryKind()
	{
		GameRuns.m_mobs.Clear();
		GameRuns.m_arms.Clear();

		GameRuns.read_monsterinfo( GameRuns.m_mobs );
		GameRuns.read_armysinfo( GameRuns.m_arms );

		Assert.Equal( 14, GameRuns.m_mobs.Count );
		for ( int i = 0; i < 14; i++ ) Assert.Equal( i, GameRuns.m_mobs[i].idx );
		Assert.True( GameRuns.m_mobs[13].hp > GameRuns.m_mobs[0].hp );
		// The room shows these base values as each army's attack and hp.
		int[] atk = { 4, 5, 15, 8, 0, 9, 30, 35, 160, 270 };
		int[] hp = { 35, 98, 46, 40, 35, 540, 90, 2350, 450, 1897 };
		Assert.Equal( 10, GameRuns.m_arms.Count );
		for ( int i = 0; i < 10; i++ )
		{
			Assert.Equal( atk[i], GameRuns.m_arms[i].atk );
			Assert.Equal( hp[i], GameRuns.m_arms[i].hp );
		}
	}

	[Fact]
	public void EveryStageExpandsToItsListedCountsAndRushesStayInRange()
	{
		define._hard = 0;
		GameRuns.m_regens.Clear();

		GameRuns.read_regeninfos( GameRuns.m_regens );

		string[] rows = ( (TextAsset)Resources.Load( "data/world" ) ).text.Split( '\n' );
		Assert.Equal( 50, GameRuns.m_regens.Count );
		for ( int i = 0; i < 50; i++ )
		{
			_Regen regen = GameRuns.m_regens[i];
			Assert.Equal( i, regen.idx );
			int listed = 0;
			// Row i+1 follows the header. Its second column lists kind=count pairs joined by '_',
			// so 0=3_1=2 must expand to five entries holding kinds 0 and 1, with totalcount 5.
			foreach ( string pair in rows[i + 1].Split( ',' )[1].Split( '_' ) )
			{
				string[] kindCount = pair.Split( '=' );
				listed += int.Parse( kindCount[1] );
				Assert.Contains( int.Parse( kindCount[0] ), regen.arrays );
			}
			Assert.Equal( listed, regen.arrays.Count );
			Assert.Equal( listed, regen.totalcount );
			foreach ( int rush in regen.rushno ) Assert.InRange( rush, 0, 50 );
			Assert.True( regen.time > 0 );
		}
		Assert.All( new[] { 14, 18, 30 }, stage => Assert.True( GameRuns.m_regens[stage].rushno[0] > 0 ) );
	}

	[Fact]
	public void HardModeReadsTheHarderTableOnceTheStagesAreCleared()
	{
		define._hard = 0;
		GameRuns.m_regens.Clear();
		GameRuns.read_regeninfos( GameRuns.m_regens );
		float normal = GameRuns.m_regens[0].chpup;
		int normalCount = GameRuns.m_regens[0].totalcount;

		define._hard = 1;
		GameRuns.m_regens.Clear();
		GameRuns.read_regeninfos( GameRuns.m_regens );

		Assert.Equal( 50, GameRuns.m_regens.Count );
		Assert.True( GameRuns.m_regens[0].chpup > normal );
		Assert.True( GameRuns.m_regens[0].totalcount > normalCount );
		// Hard mode is reset and the list cleared so that later reads get the normal table.
		define._hard = 0;
		GameRuns.m_regens.Clear();
	}

	[Fact]
	public void TextsComeAfterTheFirstCommaWithTheirLineBreaks()
	{
		string lang = Environment.GetEnvironmentVariable( "LANG" );
		try
		{
			foreach ( string[] each in new[] { new[] { "en_US.UTF-8", "lang_en" }, new[] { "ko_KR.UTF-8", "lang_ko" } } )
			{
				// The LANG value picks the file initialize loads. Each text is what follows the
				// first comma, with $ turned into a line break, and index 1000 gives an empty
				// string. LANG is restored in finally.
				Environment.SetEnvironmentVariable( "LANG", each[0] );
				define.Instance.initialize();
				string line = File.ReadAllLines( Path.Combine( AppContext.BaseDirectory, "Resources", "data", each[1] + ".txt" ) )[0];

				Assert.Equal( line.Substring( line.IndexOf( ',' ) + 1 ).Replace( "$", "\n" ), define.Instance.get_string( 0 ) );
				Assert.Contains( "\n", define.Instance.get_string( 0 ) );
				Assert.Equal( string.Empty, define.Instance.get_string( 1000 ) );
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable( "LANG", lang );
			define.Instance.initialize();
		}
	}
}
