using UnityEngine;

/// <summary>
/// Splits CSV text into a grid indexed [column, row].
/// </summary>
public class CSVReader {
	
	/// <summary>
	/// Lines are split on '\n' and cells on ','. The grid has one spare column and one spare row
	/// past the last, so callers loop to GetUpperBound(1) - 1; a text ending in a newline then gives
	/// every data row.
	/// </summary>
	public static string[,] SplitCsvGrid(string csvText) {
		string[] lines = csvText.Split('\n');
		
		int width = 0;
		for(int i=0;i<lines.Length;i++) {
			string[] row = lines[i].Split(',');
			if(row.Length > width) width = row.Length;
		}
		
		string[,] grid = new string[width+1, lines.Length+1];
		for(int y=0;y<lines.Length;y++) {
			string[] row = lines[y].Split(',');
			for(int x=0;x<row.Length;x++) {
				grid[x,y] = row[x];
			}
		}
		return grid;
	}
}
