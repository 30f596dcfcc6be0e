// Stand-in for the game engine's value types and maths (UnityEngine): vectors, quaternion, colour,
// rect, Mathf and Random, as the scripts use them.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2( float x, float y ) { this.x = x; this.y = y; }

		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }
		public float magnitude { get { return (float)Math.Sqrt( x * x + y * y + z * z ); } }

		public void Set( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }

		public void Normalize()
		{
			float m = magnitude;
			if ( m > 1e-5f ) { x /= m; y /= m; z /= m; }
			else { x = y = z = 0; }
		}

		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }
	}

	public struct Vector4
	{
		public float x, y, z, w;
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion( 0, 0, 0, 1 ); } }

		public static Quaternion AngleAxis( float angle, Vector3 axis )
		{
			axis.Normalize();
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin( half );
			return new Quaternion( axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos( half ) );
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a ) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color black { get { return new Color( 0, 0, 0, 1 ); } }
		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect( float x, float y, float width, float height ) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public void Set( float x, float y, float width, float height ) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public static bool operator ==( Rect a, Rect b ) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=( Rect a, Rect b ) { return !( a == b ); }
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray( Vector3 origin, Vector3 direction ) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f;

		public static float Abs( float f ) { return Math.Abs( f ); }
		public static float Atan2( float y, float x ) { return (float)Math.Atan2( y, x ); }
		public static float Clamp01( float t ) { return t < 0 ? 0 : t > 1 ? 1 : t; }
		public static float Lerp( float a, float b, float t ) { return a + ( b - a ) * Clamp01( t ); }

		public static float LerpAngle( float a, float b, float t )
		{
			float delta = ( b - a ) % 360f;
			if ( delta < 0 ) delta += 360f;
			if ( delta > 180f ) delta -= 360f;
			return a + delta * Clamp01( t );
		}
	}

	public static class Random
	{
		static readonly System.Random s_random = new System.Random();

		public static int Range( int min, int max ) { return max <= min ? min : s_random.Next( min, max ); }
		/// <summary>
		/// NextDouble stays below 1, so this never returns max, unlike Unity, whose float Range can
		/// return max.
		/// </summary>
		public static float Range( float min, float max ) { return min + (float)s_random.NextDouble() * ( max - min ); }
	}
}
