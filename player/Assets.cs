// Part of the program that plays the game: the asset source that answers Resources.Load for the
// prefabs and animation clips that the engine's asset files would hold ("prefabs/NAME" and the pad
// form "prefabs/NAME@2x" alike).
using UnityEngine;

public static class Assets
{
	public static Object Load( string path )
	{
		string leaf = path.Substring( path.LastIndexOf( '/' ) + 1 );
		string name = leaf.Replace( "@2x", "" );
		if ( path.StartsWith( "prefabs/" ) )
		{
			if ( name == "alertwindow" ) return Scenes.AlertWindow( leaf );
			return BattleAssets.Prefab( name, leaf );
		}
		if ( path.StartsWith( "char/army/animation/" ) || path.StartsWith( "char/army2/animation/" ) )
			return BattleAssets.Clip( leaf );
		return null;
	}
}
