// Stand-in for the game engine's services (UnityEngine): time, screen, input, application,
// resources, saved preferences, log, GUI, audio, textures, cameras and colliders. Drawing and sound
// output are skipped; the rest does its work.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum KeyCode { Escape }
	public enum RuntimePlatform { Android, IPhonePlayer }
	public enum SystemLanguage { English, Korean, Japanese, Chinese }

	public class ExecuteInEditMode : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu( string menuName ) { } }

	public class RequireComponent : Attribute
	{
		public RequireComponent( Type type ) { }
	}

	public class WaitForSeconds
	{
		internal float m_seconds;

		public WaitForSeconds( float seconds ) { m_seconds = seconds; }
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1f;

		public static float smoothDeltaTime { get { return deltaTime; } }
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 320;

		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	public static class Input
	{
		/// <summary>Where the one held touch is, or null; set by the program that plays the game.</summary>
		public static Vector2? touchPosition;
		/// <summary>Escape held for this frame; set by the program that plays the game.</summary>
		public static bool escape;

		public static int touchCount { get { return touchPosition.HasValue ? 1 : 0; } }

		public static Touch[] touches
		{
			get { return touchPosition.HasValue ? new[] { new Touch { position = touchPosition.Value } } : new Touch[0]; }
		}

		public static bool GetMouseButton( int button ) { return button == 0 && touchPosition.HasValue; }
		public static bool GetKey( KeyCode key ) { return key == KeyCode.Escape && escape; }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable( "LANG" ) ?? "";
				if ( lang.StartsWith( "ko" ) ) return SystemLanguage.Korean;
				if ( lang.StartsWith( "ja" ) ) return SystemLanguage.Japanese;
				if ( lang.StartsWith( "zh" ) ) return SystemLanguage.Chinese;
				return SystemLanguage.English;
			}
		}

		/// <summary>Loads the scene at the end of this frame, through the registered scene loader.</summary>
		public static void LoadLevel( int index ) { Engine.pendingLevel = index; }

		public static void Quit() { Engine.quitRequested = true; }

		public static void OpenURL( string url ) { Console.WriteLine( "open url: " + url ); }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		/// <summary>
		/// A file under the output's Resources folder (.txt or .csv: TextAsset, .png: Texture2D),
		/// else what the registered asset source gives; null when nothing has it.
		/// </summary>
		public static Object Load( string path )
		{
			Object o;
			if ( s_loaded.TryGetValue( path, out o ) ) return o;
			string file = Path.Combine( AppContext.BaseDirectory, "Resources", path );
			string leaf = Path.GetFileName( path );
			if ( File.Exists( file + ".txt" ) ) o = new TextAsset( File.ReadAllText( file + ".txt" ) ) { name = leaf };
			else if ( File.Exists( file + ".csv" ) ) o = new TextAsset( File.ReadAllText( file + ".csv" ) ) { name = leaf };
			else if ( File.Exists( file + ".png" ) )
			{
				byte[] png = File.ReadAllBytes( file + ".png" );
				// The PNG header's IHDR chunk holds the width and height, big-endian, at bytes 16 and 20.
				o = new Texture2D( BigEndian( png, 16 ), BigEndian( png, 20 ) ) { name = leaf };
			}
			else if ( Engine.assetSource != null ) o = Engine.assetSource( path );
			if ( !ReferenceEquals( o, null ) ) s_loaded[path] = o;
			return o;
		}

		static int BigEndian( byte[] b, int at )
		{
			return ( b[at] << 24 ) | ( b[at + 1] << 16 ) | ( b[at + 2] << 8 ) | b[at + 3];
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();
		static string s_file;

		/// <summary>Keeps the preferences in this file from now on (null: in memory only), reading what it holds.</summary>
		public static void UseFile( string file )
		{
			s_values.Clear();
			s_file = file;
			if ( file == null || !File.Exists( file ) ) return;
			foreach ( string line in File.ReadAllLines( file ) )
			{
				int eq = line.IndexOf( '=' );
				if ( eq > 0 ) s_values[line.Substring( 0, eq )] = line.Substring( eq + 1 );
			}
		}

		public static int GetInt( string key, int defaultValue )
		{
			string v;
			return s_values.TryGetValue( key, out v ) ? int.Parse( v ) : defaultValue;
		}

		public static float GetFloat( string key, float defaultValue )
		{
			string v;
			return s_values.TryGetValue( key, out v ) ? float.Parse( v, System.Globalization.CultureInfo.InvariantCulture ) : defaultValue;
		}

		public static void SetInt( string key, int value ) { Set( key, value.ToString() ); }

		public static void SetFloat( string key, float value ) { Set( key, value.ToString( "R", System.Globalization.CultureInfo.InvariantCulture ) ); }

		static void Set( string key, string value )
		{
			s_values[key] = value;
			if ( s_file == null ) return;
			var lines = new List<string>();
			foreach ( var pair in s_values ) lines.Add( pair.Key + "=" + pair.Value );
			File.WriteAllLines( s_file, lines );
		}
	}

	public static class Debug
	{
		public static void Log( object message ) { Console.WriteLine( message ); }
		public static void LogError( object message ) { Console.WriteLine( "error: " + message ); }
	}

	/// <summary>The immediate-mode GUI: nothing is drawn here.</summary>
	public static class GUI
	{
		public static Color color = Color.white;

		public static void Label( Rect position, string text ) { }
		public static void DrawTexture( Rect position, Texture image ) { }
		public static void DrawTextureWithTexCoords( Rect position, Texture image, Rect texCoords, bool alphaBlend ) { }
	}

	public class AudioClip : Object { }

	/// <summary>Plays nothing; keeps what it was told.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot( AudioClip clip ) { }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D( int width, int height ) { this.width = width; this.height = height; }

		public static Texture2D whiteTexture { get { return new Texture2D( 4, 4 ); } }
	}

	public class TextAsset : Object
	{
		readonly string m_text;

		public TextAsset( string text ) { m_text = text; }

		public string text { get { return m_text; } }
	}

	/// <summary>An orthographic camera: its view is orthographicSize * 2 units high, centred on it.</summary>
	public class Camera : Behaviour
	{
		public Rect rect = new Rect( 0, 0, 1, 1 );
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach ( GameObject o in Engine.objects )
				{
					Camera c = o.activeInHierarchy ? o.GetComponent<Camera>() : null;
					if ( c != null && o.tag == "MainCamera" ) return c;
				}
				return null;
			}
		}

		float PixelHeight { get { return Screen.height * rect.height; } }
		float UnitsPerPixel { get { return orthographicSize * 2f / PixelHeight; } }

		public Vector3 WorldToScreenPoint( Vector3 p )
		{
			Vector3 c = transform.position;
			return new Vector3( rect.x * Screen.width + Screen.width * rect.width / 2f + ( p.x - c.x ) / UnitsPerPixel,
				rect.y * Screen.height + PixelHeight / 2f + ( p.y - c.y ) / UnitsPerPixel, p.z - c.z );
		}

		public Vector3 ScreenToWorldPoint( Vector3 s )
		{
			Vector3 c = transform.position;
			return new Vector3( c.x + ( s.x - rect.x * Screen.width - Screen.width * rect.width / 2f ) * UnitsPerPixel,
				c.y + ( s.y - rect.y * Screen.height - PixelHeight / 2f ) * UnitsPerPixel, c.z + s.z );
		}

		public Ray ScreenPointToRay( Vector3 s )
		{
			Vector3 p = ScreenToWorldPoint( new Vector3( s.x, s.y, 0 ) );
			return new Ray( p, Vector3.forward );
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;

		public virtual bool Raycast( Ray ray, out RaycastHit hitInfo, float distance )
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	/// <summary>A box around its object's position; a ray along z hits it where it crosses the box.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3( 1, 1, 1 );

		public override bool Raycast( Ray ray, out RaycastHit hitInfo, float distance )
		{
			hitInfo = new RaycastHit();
			if ( !enabled ) return false;
			Vector3 c = transform.position + center;
			Vector3 half = new Vector3( size.x * Math.Abs( transform.localScale.x ), size.y * Math.Abs( transform.localScale.y ), 0 ) / 2f;
			if ( Math.Abs( ray.origin.x - c.x ) > half.x || Math.Abs( ray.origin.y - c.y ) > half.y ) return false;
			hitInfo.point = new Vector3( ray.origin.x, ray.origin.y, c.z );
			hitInfo.distance = Math.Abs( c.z - ray.origin.z );
			return hitInfo.distance <= distance;
		}
	}
}
