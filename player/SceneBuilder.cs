// Part of the program that plays the game: builds a scene as the engine's scene file would, a
// controller object tagged GameState, a UI root tagged MainUI, and the controller's public fields
// wired as the engine's inspector would, one new object per field or array element.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class SceneBuilder
{
	public readonly GameObject state;
	public readonly Component controller;
	public readonly Transform root;
	readonly Dictionary<string, string> m_parents = new Dictionary<string, string>();
	readonly Dictionary<string, string> m_names = new Dictionary<string, string>();
	readonly Dictionary<string, int> m_sizes = new Dictionary<string, int>();
	readonly Dictionary<string, GameObject> m_made = new Dictionary<string, GameObject>();
	readonly List<string> m_inactive = new List<string>();

	public SceneBuilder( string stateName, Type controllerType, string rootName )
	{
		state = new GameObject( stateName );
		state.tag = "GameState";
		controller = (Component)typeof( GameObject ).GetMethod( "AddComponent" ).MakeGenericMethod( controllerType ).Invoke( state, null );
		state.AddComponent<AudioSource>();
		GameObject ui = new GameObject( rootName );
		ui.tag = "MainUI";
		root = ui.transform;
		m_sizes["m_snd"] = 60;
		m_sizes["m_bgmclip"] = 2;
	}

	/// <summary>A plain object under the parent (the scene's root when null).</summary>
	public static GameObject Node( string name, Transform parent )
	{
		bool asset = parent != null && !Array.Exists( Engine.sceneObjects, o => ReferenceEquals( o, parent.root.gameObject ) );
		GameObject go = asset ? Engine.Asset( name ) : new GameObject( name );
		go.transform.parent = parent;
		return go;
	}

	/// <summary>An object with the component under the parent.</summary>
	public static T Widget<T>( string name, Transform parent ) where T : Component
	{
		return Node( name, parent ).AddComponent<T>();
	}

	/// <summary>A button: UIImageButton with a child sprite as its target, a BoxCollider and GameButtonClick.</summary>
	public static UIImageButton Button( string name, Transform parent )
	{
		GameObject go = Node( name, parent );
		UIImageButton button = go.AddComponent<UIImageButton>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<GameButtonClick>();
		button.target = Widget<UISprite>( "Background", go.transform );
		return button;
	}

	/// <summary>A check button: a button with a UICheckbox whose GameButtonClick takes the saved option.</summary>
	public static UIImageButton CheckButton( string name, Transform parent )
	{
		UIImageButton button = Button( name, parent );
		button.gameObject.AddComponent<UICheckbox>();
		button.GetComponent<GameButtonClick>().m_ischeckbutton = true;
		return button;
	}

	/// <summary>A slider: UISlider with a child background UISprite and a child UIFilledSprite.</summary>
	public static UISlider Slider( string name, Transform parent )
	{
		UISlider slider = Widget<UISlider>( name, parent );
		Widget<UISprite>( "Background", slider.transform );
		Widget<UIFilledSprite>( "Foreground", slider.transform );
		return slider;
	}

	/// <summary>These fields (or elements, as "m_panel[1]") go under that field's object.</summary>
	public SceneBuilder Place( string parent, params string[] fields )
	{
		foreach ( string f in fields ) m_parents[f] = parent;
		return this;
	}

	/// <summary>Names the objects of a field; "{0}" takes the element's index.</summary>
	public SceneBuilder Name( string field, string name )
	{
		m_names[field] = name;
		return this;
	}

	public SceneBuilder Size( string field, int size )
	{
		m_sizes[field] = size;
		return this;
	}

	/// <summary>These fields or elements start inactive, as the scene file has them.</summary>
	public SceneBuilder Inactive( params string[] fields )
	{
		m_inactive.AddRange( fields );
		return this;
	}

	/// <summary>The transform of a field or element ("m_panel[0]"), made on first use.</summary>
	public Transform this[string key]
	{
		get
		{
			GameObject go;
			if ( m_made.TryGetValue( key, out go ) ) return go.transform;
			int at = key.IndexOf( '[' );
			string field = at < 0 ? key : key.Substring( 0, at );
			int index = at < 0 ? -1 : int.Parse( key.Substring( at + 1, key.Length - at - 2 ) );
			FieldInfo f = controller.GetType().GetField( field );
			Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			string name;
			if ( m_names.TryGetValue( field, out name ) ) name = string.Format( name, index );
			else name = index < 0 ? field : field + index;
			string parentKey;
			Transform parent = m_parents.TryGetValue( key, out parentKey ) || m_parents.TryGetValue( field, out parentKey ) ? this[parentKey] : root;
			go = Make( type, name, parent ).gameObject;
			m_made[key] = go;
			return go.transform;
		}
	}

	static Component Make( Type type, string name, Transform parent )
	{
		if ( type == typeof( UIImageButton ) ) return Button( name, parent );
		if ( type == typeof( UISlider ) ) return Slider( name, parent );
		GameObject go = Node( name, parent );
		if ( type == typeof( GameObject ) || type == typeof( Transform ) ) return go.transform;
		return (Component)typeof( GameObject ).GetMethod( "AddComponent" ).MakeGenericMethod( type ).Invoke( go, null );
	}

	/// <summary>Sets every public field of the controller and the inactive ones; returns the controller.</summary>
	public Component Wire()
	{
		foreach ( FieldInfo f in controller.GetType().GetFields( BindingFlags.Instance | BindingFlags.Public ) )
		{
			Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if ( type == typeof( AudioClip ) )
			{
				var clips = new AudioClip[Size( f.Name )];
				for ( int i = 0; i < clips.Length; i++ ) clips[i] = new AudioClip { name = f.Name + i };
				f.SetValue( controller, f.FieldType.IsArray ? (object)clips : clips[0] );
				continue;
			}
			if ( type != typeof( GameObject ) && !typeof( Component ).IsAssignableFrom( type ) ) continue;
			if ( !f.FieldType.IsArray )
			{
				f.SetValue( controller, Value( type, this[f.Name] ) );
				continue;
			}
			Array arr = Array.CreateInstance( type, Size( f.Name ) );
			for ( int i = 0; i < arr.Length; i++ ) arr.SetValue( Value( type, this[f.Name + "[" + i + "]"] ), i );
			f.SetValue( controller, arr );
		}
		foreach ( string key in m_inactive ) this[key].gameObject.SetActive( false );
		return controller;
	}

	int Size( string field )
	{
		int size;
		if ( m_sizes.TryGetValue( field, out size ) ) return size;
		throw new InvalidOperationException( "the scene gives no size for " + field );
	}

	static object Value( Type type, Transform t )
	{
		if ( type == typeof( GameObject ) ) return t.gameObject;
		if ( type == typeof( Transform ) ) return t;
		return typeof( GameObject ).GetMethod( "GetComponent", Type.EmptyTypes ).MakeGenericMethod( type ).Invoke( t.gameObject, null );
	}
}
