/*
 * Checks the helpers that read data and saves. CSVReader.SplitCsvGrid indexes its grid as [column,
 * row] with one column and one row to spare. define writes every saved field and reads it back, or
 * gives starter values when nothing is stored. GameRoom.get_pointtype2 grows a value by one rate
 * up to a level and by another past it, and GetIndexFromString parses the number after a name.
 */
using UnityEngine;
using Xunit;

public class CoreTests
{
	[Fact]
	public void CsvGridHasASpareColumnAndRow()
	{
		// Two columns give upper bound 2, and the four pieces split on newline, the last one
		// empty, give 4; the short row "2" leaves its second cell null.
		string[,] grid = CSVReader.SplitCsvGrid( "idx,name\n1,a\n2\n" );

		Assert.Equal( 2, grid.GetUpperBound( 0 ) );
		Assert.Equal( 4, grid.GetUpperBound( 1 ) );
		Assert.Equal( "idx", grid[0, 0] );
		Assert.Equal( "a", grid[1, 1] );
		Assert.Equal( "2", grid[0, 2] );
		Assert.Null( grid[1, 2] );
	}

	[Fact]
	public void CsvCallersReadEveryRowOnlyWhenTheTextEndsInANewline()
	{
		// A reader that stops at the row bound minus one sees h, 1 and 2 only when the text ends
		// in a newline; without it the bound drops to 3 and the last row is lost.
		Assert.Equal( 3, CSVReader.SplitCsvGrid( "h\n1\n2\n" ).GetUpperBound( 1 ) - 1 );
		Assert.Equal( 2, CSVReader.SplitCsvGrid( "h\n1\n2" ).GetUpperBound( 1 ) - 1 );
	}

	[Fact]
	public void SavedInformationReadsBack()
	{
		PlayerPrefs.UseFile( null );
		define._isreview = 1; define._prologue = 1; define._hard = 1;
		define._mhp = 150; define._satk = 11; define._gatk = 7; define._recoveryhp = 3.5f;
		define._coin = 4321; define._stageno = 17; define._ispurchase = 1;
		define._alice_weapon_buy[0] = 100; define._alice_weapon_buy[1] = 200;
		define._selected_skill[0] = 3; define._selected_skill[1] = 5;
		for ( int i = 0; i < 7; i++ ) define._alice_skillLv[i] = i + 2;
		for ( int i = 0; i < 10; i++ ) define._armyLv[i] = i + 3;
		for ( int i = 0; i < 4; i++ ) define._headLv[i] = i + 4;
		for ( int i = 0; i < 5; i++ ) define._selected_army[i] = i + 1;
		// Every field is saved with a distinct value, then part of them is zeroed and all are read
		// back.
		define.Instance.save_information();
		for ( int i = 0; i < 7; i++ ) define._alice_skillLv[i] = 0;
		define._isreview = define._prologue = define._hard = define._mhp = define._satk = define._gatk = define._coin = define._stageno = 0;
		define._recoveryhp = 0;

		define.Instance.read_information();

		Assert.Equal( new[] { 1, 1, 1, 150, 11, 7, 4321, 17, 1, 100, 200, 3, 5 }, new[] { define._isreview, define._prologue, define._hard,
			define._mhp, define._satk, define._gatk, define._coin, define._stageno, define._ispurchase,
			define._alice_weapon_buy[0], define._alice_weapon_buy[1], define._selected_skill[0], define._selected_skill[1] } );
		Assert.Equal( 3.5f, define._recoveryhp );
		Assert.Equal( new[] { 2, 3, 4, 5, 6, 7, 8 }, define._alice_skillLv );
		Assert.Equal( new[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }, define._armyLv );
		Assert.Equal( new[] { 4, 5, 6, 7 }, define._headLv );
		Assert.Equal( new[] { 1, 2, 3, 4, 5 }, define._selected_army );
	}

	[Fact]
	public void NothingSavedRestoresTheStarterUnlocks()
	{
		PlayerPrefs.UseFile( null );

		define.Instance.read_information();

		Assert.Equal( new[] { 1, 1, 1, 0, 0, 0, 0 }, define._alice_skillLv );
		Assert.Equal( 1, define._armyLv[0] );
		Assert.Equal( 1, define._headLv[0] );
		Assert.Equal( new[] { 1, 0, 0, 0, 0 }, define._selected_army );
		Assert.Equal( new[] { 1, 0 }, define._selected_skill );
		Assert.Equal( 100, define._mhp );
	}

	[Fact]
	public void PointsGrowAtTheFirstRateUpToLevel10ThenAtTheSecond()
	{
		// Level 0 gives 0 and level 1 gives the base 100. Up to level 10 each level multiplies by
		// 1.45, so 100·1.45^9 is about 2833; past it each level multiplies by 1.1, so level 12 is
		// about 3428. The float loop builds level10 in the same order.
		Assert.Equal( 0, GameRoom.get_pointtype2( 100, 1.45f, 0, 1.1f, 10 ) );
		Assert.Equal( 100, GameRoom.get_pointtype2( 100, 1.45f, 1, 1.1f, 10 ) );
		float level10 = 100f;
		for ( int i = 0; i < 9; i++ ) level10 *= 1.45f;
		Assert.Equal( (int)level10, GameRoom.get_pointtype2( 100, 1.45f, 10, 1.1f, 10 ) );
		Assert.Equal( (int)( level10 * 1.1f * 1.1f ), GameRoom.get_pointtype2( 100, 1.45f, 12, 1.1f, 10 ) );
	}

	[Fact]
	public void IndexFromStringTakesTheNumberAfterTheName()
	{
		Assert.Equal( 3, define.Instance.GetIndexFromString( "armyLv03", "armyLv" ) );
		Assert.Equal( 1, define.Instance.GetIndexFromString( "butSkill1", "butSkill" ) );
	}
}
