// Stand-in for the game engine's player loop (UnityEngine): the loaded scene's objects, the life
// cycle calls, coroutines, scene loading, and the two points where the program that plays the game
// registers itself: the scene loader and the asset source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Builds scene N when Application.LoadLevel(N) asks for it.</summary>
		public static Action<int> sceneLoader;
		/// <summary>Answers Resources.Load for paths that are not files (prefabs, clips).</summary>
		public static Func<string, Object> assetSource;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frameCount;
		internal static int pendingLevel = -1;
		static bool s_loading;
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		public static bool quitRequested;
		public static int loadedLevel = -1;

		/// <summary>Every object of the loaded scene, in the order they were made.</summary>
		public static GameObject[] sceneObjects { get { return objects.ToArray(); } }

		/// <summary>A new object that is an asset: never in the scene and given no calls.</summary>
		public static GameObject Asset( string name )
		{
			return new GameObject( name, true );
		}

		/// <summary>Empties the scene and the engine's state, as a fresh start of the program.</summary>
		public static void Reset()
		{
			foreach ( GameObject o in objects.ToArray() ) DestroyNow( o );
			objects.Clear();
			coroutines.Clear();
			pendingLevel = -1;
			loadedLevel = -1;
			quitRequested = false;
			Time.timeScale = 1f;
			Input.touchPosition = null;
			Input.escape = false;
		}

		/// <summary>Destroys what is not kept, builds the scene with the loader, then wakes it.</summary>
		public static void LoadLevel( int index )
		{
			pendingLevel = -1;
			foreach ( GameObject o in objects.ToArray() )
				if ( !o.m_destroyed && !o.transform.root.gameObject.m_keep ) DestroyNow( o );
			loadedLevel = index;
			s_loading = true;
			try { sceneLoader( index ); }
			finally { s_loading = false; }
			foreach ( GameObject o in objects.ToArray() )
				if ( o.activeInHierarchy ) Activated( o, true );
		}

		/// <summary>One frame of the given length: Start, Update, coroutines, LateUpdate, OnGUI.</summary>
		public static void Frame( float seconds )
		{
			frameCount++;
			Time.deltaTime = seconds * Time.timeScale;
			var list = new List<MonoBehaviour>();
			foreach ( GameObject o in objects.ToArray() )
				foreach ( Component c in o.m_components.ToArray() )
					if ( c is MonoBehaviour ) list.Add( (MonoBehaviour)c );
			foreach ( MonoBehaviour b in list )
			{
				if ( Live( b ) && !b.m_started )
				{
					b.m_started = true;
					Call( b, "Start", null, false );
				}
			}
			Pass( list, "Update" );
			foreach ( Coroutine co in coroutines.ToArray() )
			{
				if ( co.m_frame == frameCount ) continue;
				if ( !Live( co.m_owner ) ) { coroutines.Remove( co ); continue; }
				if ( co.m_wait > 0 )
				{
					co.m_wait -= Time.deltaTime;
					if ( co.m_wait > 0 ) continue;
				}
				if ( !Step( co ) ) coroutines.Remove( co );
			}
			Pass( list, "LateUpdate" );
			Pass( list, "OnGUI" );
			Input.escape = false;
			if ( pendingLevel >= 0 ) LoadLevel( pendingLevel );
		}

		static void Pass( List<MonoBehaviour> list, string method )
		{
			foreach ( MonoBehaviour b in list )
				if ( b.m_started && Live( b ) ) Call( b, method, null, false );
		}

		static bool Live( MonoBehaviour b )
		{
			return !b.m_destroyed && b.m_gameObject.activeInHierarchy && !b.m_gameObject.m_asset;
		}

		internal static bool Step( Coroutine co )
		{
			if ( !co.m_routine.MoveNext() ) return false;
			WaitForSeconds w = co.m_routine.Current as WaitForSeconds;
			co.m_wait = w != null ? w.m_seconds : 0f;
			return true;
		}

		internal static void Walk( GameObject root, Action<GameObject> action )
		{
			action( root );
			foreach ( Transform t in root.transform.m_children.ToArray() ) Walk( t.gameObject, action );
		}

		/// <summary>An object or component became active in the scene: Awake once, then OnEnable.</summary>
		internal static void Activated( Object obj, bool onlyNew = false )
		{
			if ( s_loading ) return;
			GameObject go = obj as GameObject;
			Component[] comps = go != null ? go.m_components.ToArray() : new[] { (Component)obj };
			foreach ( Component c in comps )
			{
				MonoBehaviour b = c as MonoBehaviour;
				if ( b == null || b.m_gameObject.m_asset || !b.m_gameObject.activeInHierarchy || ( onlyNew && b.m_awoken ) ) continue;
				if ( !b.m_awoken )
				{
					b.m_awoken = true;
					Call( b, "Awake", null, false );
				}
				if ( !b.m_destroyed && b.m_gameObject.activeInHierarchy ) Call( b, "OnEnable", null, false );
			}
		}

		internal static void Deactivated( GameObject go )
		{
			foreach ( Component c in go.m_components.ToArray() )
			{
				MonoBehaviour b = c as MonoBehaviour;
				if ( b != null && b.m_awoken ) Call( b, "OnDisable", null, false );
			}
			coroutines.RemoveAll( co => ReferenceEquals( co.m_owner.m_gameObject, go ) );
		}

		internal static void DestroyNow( Object obj )
		{
			if ( ReferenceEquals( obj, null ) || obj.m_destroyed ) return;
			GameObject go = obj as GameObject;
			if ( go == null )
			{
				Component c = (Component)obj;
				if ( c is MonoBehaviour && ((MonoBehaviour)c).m_awoken )
				{
					if ( c.m_gameObject.activeInHierarchy ) Call( (MonoBehaviour)c, "OnDisable", null, false );
					Call( (MonoBehaviour)c, "OnDestroy", null, false );
				}
				c.m_destroyed = true;
				c.m_gameObject.m_components.Remove( c );
				return;
			}
			foreach ( Transform t in go.transform.m_children.ToArray() ) DestroyNow( t.gameObject );
			if ( go.activeInHierarchy ) Deactivated( go );
			foreach ( Component c in go.m_components.ToArray() )
				if ( c is MonoBehaviour && ((MonoBehaviour)c).m_awoken ) Call( (MonoBehaviour)c, "OnDestroy", null, false );
			foreach ( Component c in go.m_components ) c.m_destroyed = true;
			go.m_destroyed = true;
			go.transform.parent = null;
			objects.Remove( go );
			coroutines.RemoveAll( co => ReferenceEquals( co.m_owner.m_gameObject, go ) );
		}

		/// <summary>
		/// Calls a method of that name (any visibility, the most derived one). A method without
		/// parameters is called without the value; one returning IEnumerator becomes a coroutine.
		/// </summary>
		internal static bool Call( MonoBehaviour b, string method, object value, bool withValue )
		{
			Type type = b.GetType();
			string key = type.FullName + "." + method;
			MethodInfo m;
			if ( !s_methods.TryGetValue( key, out m ) )
			{
				for ( Type t = type; t != null && m == null; t = t.BaseType )
				{
					foreach ( MethodInfo each in t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
						if ( each.Name == method && each.GetParameters().Length <= 1 ) { m = each; break; }
				}
				s_methods[key] = m;
			}
			if ( m == null ) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new[] { withValue ? value : null };
			object ret;
			try { ret = m.Invoke( b, args ); }
			catch ( TargetInvocationException e ) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw(); throw; }
			if ( ret is IEnumerator ) b.StartCoroutine( (IEnumerator)ret );
			return true;
		}

		/// <summary>
		/// Instantiate: a copy of the object and its children, each component made anew with its
		/// public fields copied, references inside the original pointed at their copies.
		/// </summary>
		internal static Object Clone( Object original, Vector3? position )
		{
			GameObject src = original is Component ? ((Component)original).gameObject : original as GameObject;
			if ( src == null ) return original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree( src, null, map );
			copy.name = src.name + "(Clone)";
			if ( position.HasValue ) copy.transform.position = position.Value;
			foreach ( var pair in map )
			{
				Component from = pair.Key as Component;
				if ( from == null || from is Transform ) continue;
				for ( Type t = from.GetType(); t != typeof( Component ); t = t.BaseType )
					foreach ( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly ) )
						f.SetValue( pair.Value, CopyValue( f.GetValue( from ), map ) );
			}
			if ( copy.activeInHierarchy )
				Walk( copy, o => { if ( o.activeInHierarchy ) Activated( o ); } );
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CopyTree( GameObject src, Transform parent, Dictionary<Object, Object> map )
		{
			var go = new GameObject( src.name, false );
			go.m_tag = src.m_tag;
			go.m_active = src.m_active;
			go.transform.parent = parent;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.localRotation = src.transform.localRotation;
			map[src] = go;
			map[src.transform] = go.transform;
			bool loading = s_loading;
			s_loading = true;
			foreach ( Component c in src.m_components )
			{
				if ( c is Transform ) continue;
				var nc = (Component)Activator.CreateInstance( c.GetType(), true );
				nc.m_gameObject = go;
				go.m_components.Add( nc );
				map[c] = nc;
			}
			s_loading = loading;
			foreach ( Transform t in src.transform.m_children ) CopyTree( t.gameObject, go.transform, map );
			return go;
		}

		static object CopyValue( object value, Dictionary<Object, Object> map )
		{
			Object o = value as Object;
			if ( !ReferenceEquals( o, null ) ) return map.ContainsKey( o ) ? map[o] : o;
			Array arr = value as Array;
			if ( arr != null )
			{
				Array n = Array.CreateInstance( arr.GetType().GetElementType(), arr.Length );
				for ( int i = 0; i < arr.Length; i++ ) n.SetValue( CopyValue( arr.GetValue( i ), map ), i );
				return n;
			}
			IList list = value as IList;
			if ( list != null && value.GetType().IsGenericType )
			{
				var n = (IList)Activator.CreateInstance( value.GetType() );
				foreach ( object each in list ) n.Add( CopyValue( each, map ) );
				return n;
			}
			return value;
		}
	}
}
