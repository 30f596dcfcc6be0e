// Stand-in for the game engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and Transform, with the engine's null rule, Instantiate copies,
// Find and tags, SendMessage and the life cycle calls. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Models the engine's objects. The == operator treats a destroyed object as null, game objects
	/// hold their components and child transforms, and activation, messages, destruction and
	/// Instantiate are passed on to Engine.
	/// </summary>
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;

		public string name
		{
			get { return this is Component ? ((Component)this).gameObject.m_name : m_name; }
			set { if ( this is Component ) ((Component)this).gameObject.m_name = value; else m_name = value; }
		}

		static bool IsNull( Object o )
		{
			return ReferenceEquals( o, null ) || o.m_destroyed;
		}

		public static bool operator ==( Object a, Object b )
		{
			if ( IsNull( a ) || IsNull( b ) ) return IsNull( a ) && IsNull( b );
			return ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b )
		{
			return !( a == b );
		}

		public override bool Equals( object o )
		{
			return o is Object ? this == (Object)o : ReferenceEquals( o, null ) && IsNull( this );
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Object Instantiate( Object original )
		{
			return Engine.Clone( original, null );
		}

		/// <summary>
		/// The rotation is ignored in this stub, unlike Unity, which gives the copy that rotation.
		/// </summary>
		public static Object Instantiate( Object original, Vector3 position, Quaternion rotation )
		{
			return Engine.Clone( original, position );
		}

		public static void DestroyImmediate( Object obj )
		{
			Engine.DestroyNow( obj );
		}

		public static void DontDestroyOnLoad( Object obj )
		{
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if ( go != null ) go.transform.root.gameObject.m_keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_asset;
		internal bool m_keep;
		internal string m_tag = "Untagged";
		Transform m_transform;

		public GameObject( string name ) : this( name, false ) { }

		internal GameObject( string name, bool asset )
		{
			this.name = name;
			m_asset = asset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add( m_transform );
			if ( !asset ) Engine.objects.Add( this );
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy
		{
			get
			{
				if ( m_destroyed || !m_active ) return false;
				Transform p = m_transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive( bool value )
		{
			if ( m_active == value ) return;
			var before = new List<GameObject>();
			Engine.Walk( this, o => { if ( o.activeInHierarchy ) before.Add( o ); } );
			m_active = value;
			Engine.Walk( this, o =>
			{
				bool now = o.activeInHierarchy;
				if ( now && !before.Contains( o ) ) Engine.Activated( o );
				else if ( !now && before.Contains( o ) ) Engine.Deactivated( o );
			} );
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance( typeof( T ), true );
			c.m_gameObject = this;
			m_components.Add( c );
			if ( activeInHierarchy ) Engine.Activated( c );
			return c;
		}

		public T GetComponent<T>()
		{
			foreach ( Component c in m_components )
				if ( c is T && !c.m_destroyed ) return (T)(object)c;
			return default( T );
		}

		public T GetComponentInChildren<T>()
		{
			foreach ( T c in GetComponentsInChildren<T>() ) return c;
			return default( T );
		}

		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Engine.Walk( this, o =>
			{
				if ( o == this || o.activeInHierarchy )
					foreach ( Component c in o.m_components )
						if ( c is T && !c.m_destroyed ) list.Add( (T)(object)c );
			} );
			return list.ToArray();
		}

		public void SendMessage( string methodName )
		{
			SendMessage( methodName, null, SendMessageOptions.RequireReceiver );
		}

		public void SendMessage( string methodName, object value )
		{
			SendMessage( methodName, value, SendMessageOptions.RequireReceiver );
		}

		public void SendMessage( string methodName, SendMessageOptions options )
		{
			SendMessage( methodName, null, options );
		}

		public void SendMessage( string methodName, object value, SendMessageOptions options )
		{
			bool received = false;
			if ( activeInHierarchy )
			{
				foreach ( Component c in m_components.ToArray() )
				{
					if ( !( c is MonoBehaviour ) || c.m_destroyed ) continue;
					if ( Engine.Call( (MonoBehaviour)c, methodName, value, true ) ) received = true;
				}
			}
			if ( !received && options == SendMessageOptions.RequireReceiver )
				Debug.LogError( "SendMessage " + methodName + " has no receiver!" );
		}

		/// <summary>
		/// This stub matches only the bare name, unlike Unity, which reads a name containing
		/// slashes as a path through the hierarchy.
		/// </summary>
		public static GameObject Find( string name )
		{
			foreach ( GameObject o in Engine.objects.ToArray() )
				if ( o.activeInHierarchy && o.name == name ) return o;
			return null;
		}

		public static GameObject FindWithTag( string tag )
		{
			GameObject[] all = FindGameObjectsWithTag( tag );
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag( string tag )
		{
			var list = new List<GameObject>();
			foreach ( GameObject o in Engine.objects )
				if ( o.activeInHierarchy && o.m_tag == tag ) list.Add( o );
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public void SendMessage( string methodName ) { m_gameObject.SendMessage( methodName ); }
		public void SendMessage( string methodName, object value ) { m_gameObject.SendMessage( methodName, value ); }
		public void SendMessage( string methodName, SendMessageOptions options ) { m_gameObject.SendMessage( methodName, options ); }
		public void SendMessage( string methodName, object value, SendMessageOptions options ) { m_gameObject.SendMessage( methodName, value, options ); }
	}

	public class Behaviour : Component
	{
	}

	public class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal float m_wait;
		internal int m_frame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;

		public Coroutine StartCoroutine( IEnumerator routine )
		{
			var co = new Coroutine { m_owner = this, m_routine = routine, m_frame = Engine.frameCount };
			if ( Engine.Step( co ) ) Engine.coroutines.Add( co );
			return co;
		}
	}

	public sealed class Transform : Component
	{
		Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3( 1, 1, 1 );
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			// World position here only adds up the parents' local positions, unlike Unity, which
			// also applies each parent's rotation and scale.
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Transform root { get { return m_parent == null ? this : m_parent.root; } }

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if ( !ReferenceEquals( m_parent, null ) ) m_parent.m_children.Remove( this );
				m_parent = value;
				if ( !ReferenceEquals( value, null ) ) value.m_children.Add( this );
			}
		}
	}
}
