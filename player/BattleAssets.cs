// Part of the program that plays the game: the battle's prefabs and animation clips, as the
// engine's asset files would hold them ("prefabs/NAME", "prefabs/NAME@2x", "char/army/animation/NAME").
using UnityEngine;
using EasyMotion2D;

public static class BattleAssets
{
	static readonly string[] s_unitClips = { "idle", "move", "victory", "attack", "damage", "die" };

	/// <summary>The prefab of that name; leaf is the asked name ("army04@2x"), which it is named after.</summary>
	public static UnityEngine.Object Prefab( string name, string leaf )
	{
		string x = leaf.EndsWith( "@2x" ) ? "@2x" : "";
		GameObject go = Engine.Asset( leaf );
		bool mob = name.StartsWith( "mob" );
		if ( mob || name.StartsWith( "army" ) )
		{
			go.tag = mob ? "Mob" : "Army";
			string unit = ( mob ? "M" : "A" ) + name.Substring( mob ? 3 : 4 );
			SpriteAnimation anim = Animated( go );
			foreach ( string clip in s_unitClips )
			{
				anim.AddClip( MakeClip( unit + clip + x ) );
				if ( name == "army00" ) anim.AddClip( MakeClip( unit + clip + "_1" + x ) );
			}
			go.AddComponent<GEnemy>();
			return go;
		}
		switch ( name )
		{
		case "dropitem_coin":
		case "dropitem_bread":
			string item = name == "dropitem_coin" ? "Gold" : "Bread";
			Animated( go, item + "idle" + x, item + "take" + x );
			go.AddComponent<GDrapItem>().m_kind = name == "dropitem_coin" ? 0 : 1;
			return go;
		case "blood00":
		case "blood01":
		case "healing":
		case "cannonEF":
		case "offwith":
			Animated( go, leaf );
			go.AddComponent<OnceAnimation>();
			return go;
		case "arrow00":
		case "arrow01":
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<GArrow>();
			return go;
		case "shadow":
			go.AddComponent<SpriteRenderer>();
			return go;
		case "train":
			Animated( go, "Heroskill04", "Heroskill04_1" );
			go.AddComponent<GTrain>();
			return go;
		case "defencer":
			Animated( go, "Ambushidle" + x, "Cannonidle" + x, "Ambushattack" + x, "Cannon" + x );
			go.AddComponent<GDefence>();
			return go;
		}
		return null;
	}

	/// <summary>The hero clip of that name ("char/army/animation/NAME").</summary>
	public static UnityEngine.Object Clip( string name )
	{
		return MakeClip( name );
	}

	static SpriteAnimation Animated( GameObject go, params string[] clips )
	{
		go.AddComponent<SpriteRenderer>();
		SpriteAnimation anim = go.AddComponent<SpriteAnimation>();
		foreach ( string clip in clips ) anim.AddClip( MakeClip( clip ) );
		return anim;
	}

	/// <summary>A clip with the events its name calls for; a weapon or "_1" form acts as its base name.</summary>
	public static SpriteAnimationClip MakeClip( string name )
	{
		string n = name.Replace( "@2x", "" );
		if ( n.StartsWith( "Heroskill_" ) ) return Make( name, "StartSkill", 5, "EndSkill" );
		if ( n == "Heroskill04_1" ) return Make( name, null, 0, "EndAnimation" );
		int cut = n.IndexOf( '_' );
		if ( cut > 0 ) n = n.Substring( 0, cut );
		if ( n.StartsWith( "Heroattack" ) ) return Make( name, "StartAttack", int.Parse( n.Substring( 10 ) ), "EndAttack" );
		if ( n.StartsWith( "Heroskill0" ) && n != "Heroskill04" ) return Make( name, "StartSkill", int.Parse( n.Substring( 9 ) ), "EndSkill" );
		if ( n == "Goldidle" || n == "Breadidle" ) return Make( name, null, 0, "EndIdle" );
		if ( n.EndsWith( "take" ) ) return Make( name, null, 0, "EndTake" );
		if ( n.EndsWith( "attack" ) || n == "Cannon" ) return Make( name, "StartAttack", 0, "EndAttack" );
		if ( n.EndsWith( "damage" ) ) return Make( name, null, 0, "EndDamage" );
		if ( n.EndsWith( "die" ) ) return Make( name, null, 0, "EndDown" );
		if ( n.EndsWith( "idle" ) || n.EndsWith( "move" ) || n.EndsWith( "victory" ) || n == "Heroskill04" ) return Make( name, null, 0, null );
		return Make( name, null, 0, "EndAnimation" );
	}

	/// <summary>A clip of 0.6 s sending start at its middle and end at its end, or a 1 s loop without events.</summary>
	static SpriteAnimationClip Make( string name, string start, int param, string end )
	{
		var clip = new SpriteAnimationClip { name = name, length = end == null ? 1f : 0.6f, loop = end == null };
		if ( start != null ) clip.events.Add( new SpriteAnimationEvent { time = 0.3f, functionName = start, intParameter = param } );
		if ( end != null ) clip.events.Add( new SpriteAnimationEvent { time = 0.6f, functionName = end } );
		return clip;
	}
}
