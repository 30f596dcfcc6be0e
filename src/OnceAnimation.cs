/*
 * Plays a sprite animation once, then destroys or hides its object. initialize restarts playback,
 * EndAnimation from the animation event marks it finished, and Update removes it on the next
 * frame; objects whose names contain 'offwith' notify the GameState object when destroyed.
 */
using UnityEngine;
using EasyMotion2D;
using System;

public class OnceAnimation : MonoBehaviour {
	
	SpriteAnimation m_anim;
	
	int m_life=1;	// 0 이 되면 애니가 그려지고 -1 되면 없어진다.
	bool m_isDestory=true;
	
	// Use this for initialization
	void Start () {
		m_anim = GetComponent<SpriteAnimation>();
	}
	
	void OnDestroy() {
		if(this.name.Contains("offwith")) {
			GameObject obj = GameObject.FindWithTag("GameState");
			
			if(obj!=null) {
				obj.SendMessage("didEndOffWithAni", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void initialize(bool isDestory) {
		m_isDestory=isDestory;
		m_life=0;
		
		if(m_anim!=null) {
			m_anim.StopAll();
			m_anim.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(m_life<0) {
			if(m_isDestory)
				DestroyImmediate(this.gameObject);
			else
				gameObject.SetActive(false);
		}
	}
	
	void EndAnimation(SpriteAnimationEvent evt) {
		m_life=-1;
	}
}
