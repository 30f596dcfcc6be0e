// Stand-in for the sprite-animation kit (EasyMotion2D): clips with a length, looping or not, and
// events; an animation component that plays them in scaled time and sends each event it passes to
// its object. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace EasyMotion2D
{
	public class SpriteRenderer : MonoBehaviour
	{
		public Color color = Color.white;
		public int depth;
	}

	public class CollisionComponent : MonoBehaviour
	{
	}

	public class SpriteAnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
	}

	public class SpriteAnimationClip : Object
	{
		public float length;
		public bool loop;
		public List<SpriteAnimationEvent> events = new List<SpriteAnimationEvent>();
	}

	public class SpriteAnimation : MonoBehaviour
	{
		public List<SpriteAnimationClip> clips = new List<SpriteAnimationClip>();
		SpriteAnimationClip m_playing;
		float m_time;
		bool m_paused;
		bool m_played;

		public string playingClip { get { return m_playing != null ? m_playing.name : null; } }

		void Start()
		{
			if ( !m_played ) Play();
		}

		public void AddClip( SpriteAnimationClip clip )
		{
			if ( clip != null ) clips.Add( clip );
		}

		public void RemoveClip( string name )
		{
			clips.RemoveAll( c => c.name == name );
		}

		public void Play()
		{
			if ( clips.Count > 0 ) Play( clips[0].name );
		}

		public void Play( string name )
		{
			m_played = true;
			m_playing = clips.Find( c => c.name == name );
			m_time = 0f;
			m_paused = false;
			if ( m_playing != null ) Fire( -1f, 0f );
		}

		public void CrossFade( string name )
		{
			Play( name );
		}

		public void CrossFade( string name, float fadeLength )
		{
			Play( name );
		}

		public void StopAll()
		{
			m_playing = null;
		}

		public void Pause( string name )
		{
			if ( m_playing != null && m_playing.name == name ) m_paused = true;
		}

		public void Resume( string name )
		{
			if ( m_playing != null && m_playing.name == name ) m_paused = false;
		}

		void Update()
		{
			if ( m_playing == null || m_paused ) return;
			SpriteAnimationClip clip = m_playing;
			float from = m_time;
			m_time += Time.deltaTime;
			if ( m_time < clip.length )
			{
				Fire( from, m_time );
				return;
			}
			Fire( from, clip.length );
			if ( m_playing != clip ) return;
			if ( clip.loop && clip.length > 0 )
			{
				m_time -= clip.length;
				Fire( -1f, m_time );
			}
			else
			{
				m_playing = null;
			}
		}

		/// <summary>Sends every event of the playing clip whose time is past from and not past to.</summary>
		void Fire( float from, float to )
		{
			SpriteAnimationClip clip = m_playing;
			foreach ( SpriteAnimationEvent e in clip.events.ToArray() )
			{
				if ( e.time > from && e.time <= to )
				{
					SendMessage( e.functionName, e, SendMessageOptions.DontRequireReceiver );
					if ( m_playing != clip || this == null ) return;
				}
			}
		}
	}
}
