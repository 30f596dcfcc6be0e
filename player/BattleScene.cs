// Part of the program that plays the game: the battle and tutorial scenes, as the engine's scene
// files would hold them.
using System;
using Object = UnityEngine.Object;
using UnityEngine;

public static class BattleScene
{
	public static void Build( string stateName, Type controller )
	{
		new SceneBuilder( stateName, controller, "UI Root" ).Wire();
	}
}

public static class BattleAssets
{
	public static Object Prefab( string name, string leaf )
	{
		return null;
	}

	public static Object Clip( string name )
	{
		return null;
	}
}
