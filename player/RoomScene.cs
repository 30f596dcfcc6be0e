// Part of the program that plays the game: the upgrade room scene, as the engine's scene file
// would hold it.
using UnityEngine;

public static class RoomScene
{
	public static void Build()
	{
		new SceneBuilder( "GameRoom", typeof( GameRoom ), "UI - Room" ).Size( "m_panel", 9 ).Wire();
	}
}
