using UnityEngine;

/// <summary>
/// Base for scene controllers; every scene must supply both fade and end-mode hooks.
/// </summary>
public abstract class GameBasic : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	public abstract void GUIGameEndMode_Destory();
	public abstract void did_fade_end();
}
