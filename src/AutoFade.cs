using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the screen to a colour, loads a scene, and fades back. One instance is made on first use
/// and kept across scene loads.
/// </summary>
public class AutoFade : MonoBehaviour {
	
	static AutoFade m_instance;
	
	public bool m_Fading = false;
	public bool m_didCheckLoading = false;
	
	Color m_color = Color.black;
	float m_alpha = 0f;
	
	public static AutoFade Instance {
		get {
			if(m_instance == null) {
				m_instance = new GameObject("AutoFade").AddComponent<AutoFade>();
				DontDestroyOnLoad(m_instance.gameObject);
			}
			return m_instance;
		}
	}
	
	public static void LoadLevel(int index, float fadeOutTime, float fadeInTime, Color color) {
		// A fade already running keeps its own target, so a second request is dropped.
		if(Instance.m_Fading) return;
		
		Instance.m_Fading = true;
		Instance.StartCoroutine(Instance.Fade(index, fadeOutTime, fadeInTime, color));
	}
	
	IEnumerator Fade(int index, float fadeOutTime, float fadeInTime, Color color) {
		m_color = color;
		float t = 0f;
		while(t < fadeOutTime) {
			yield return null;
			t += Time.deltaTime;
			m_alpha = Mathf.Lerp(0f, 1f, t/fadeOutTime);
		}
		m_alpha = 1f;
		
		// The scene is loaded at the end of this frame, so the fade back starts on the next one.
		Application.LoadLevel(index);
		yield return null;
		
		t = fadeInTime;
		while(t > 0f) {
			yield return null;
			t -= Time.deltaTime;
			m_alpha = Mathf.Lerp(0f, 1f, t/fadeInTime);
		}
		m_alpha = 0f;
		m_Fading = false;
		
		GameObject obj = GameObject.FindWithTag("GameState");
		if(obj != null) {
			GameBasic basic = obj.GetComponent<GameBasic>();
			if(basic != null) {
				basic.did_fade_end();
			}
		}
	}
	
	public void start_loading() {
		m_didCheckLoading = true;
	}
	
	public void stop_loading() {
		m_didCheckLoading = false;
	}
	
	public static void DrawQuad(Color color, float alpha) {
		color.a = alpha;
		GUI.color = color;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
	}
	
	void OnGUI() {
		if(m_Fading) {
			DrawQuad(m_color, m_alpha);
		}
	}
}
