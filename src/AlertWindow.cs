/*
 * Shows a modal yes/no alert built from a prefab and handles its two buttons. The static
 * create_alertview turns off colliders under the MainUI object, instantiates the window, fills its
 * message label and scales its panel by the screen ratio. Each button carries this script, and
 * OnClick picks YES or NO by the object's name. Both answers destroy the shared window and turn
 * the colliders back on, and YES then acts on the stored alert type.
 */
using UnityEngine;
using System;

public class AlertWindow : MonoBehaviour {

	
	public enum AlertType {
		Alert_Review=0,
		Alert_GameEnd
	}
	
	/// <summary>
	/// Static so that whichever button is clicked can destroy the one live window; a second create
	/// replaces the reference.
	/// </summary>
	public static GameObject m_alertobject;
	public static AlertType m_alertype;
	
	float m_scx;
	float m_scy;
	float m_pox;
	float m_poy;
	
	public bool m_isretinamode;
	
	// Use this for initialization
	void Start () {
		
		if(define.Instance.isPadMode()) {
			
			m_isretinamode=true;
			
			UISprite sprite = GetComponent<UIImageButton>().target;
			
			if(sprite != null) {
				m_scx = sprite.transform.localScale.x;
				m_scy = sprite.transform.localScale.y;
				
				m_pox = sprite.transform.localPosition.x;
				m_poy = sprite.transform.localPosition.y;
			}
			
			set_scale_toOrigin();
		}
	}
	
	void OnEnable() {
		set_scale_toOrigin();
	}
	
	void OnDisable() {
		set_scale_toOrigin();
	}
	
	void set_alerttype(AlertType type)
	{
		m_alertype=type;
	}
	public void set_scale_toOrigin() {
		
		if(!m_isretinamode) return;
		
		UISprite sprite = GetComponentInChildren<UISprite>();
		
		if(sprite!=null) {
			// Zero means Start has not recorded values yet, for example when OnEnable runs first,
			// so the restore is skipped.
			if(m_scx>0 && m_scy>0) {
				
				sprite.transform.localScale=new Vector3(m_scx,m_scy,1);
				
				Vector3 pos = sprite.transform.localPosition;
				pos.x=m_pox;
				pos.y=m_poy;
				
				sprite.transform.localPosition = pos;
			}
		}
	}
	void Update () {
	}
	
	
	// static
	public static void create_alertviewWithType( string msg, AlertType type ) {
		create_alertview(msg);
		// Set after create_alertview, which does not touch the type, so the plain call keeps
		// whatever type was last stored.
		m_alertype=type;
	}
	public static void create_alertview( string msg ) {
		
		GameObject mainui = GameObject.FindWithTag("MainUI");
		
		if(mainui!=null) {
			define.Instance.set_collider(mainui,false);
		}
		
		
		string name = define.Instance.get_namemode("prefabs/alertwindow");
		m_alertobject = Instantiate(Resources.Load(name)) as GameObject;
		
		GameObject obj = GameObject.Find("strComment");
		
		if(obj!=null) {
			UILabel lab = obj.GetComponent<UILabel>();
			
			if(lab!=null) {
				lab.text=msg;
			}
		}
		
		GameObject panel = GameObject.Find("Panel - AlertWindow");
		
		if(panel!=null) {
			
			UIPanel up = panel.GetComponent<UIPanel>();
			
			if(up!=null) {
				up.transform.localScale=new Vector3(define.ratiox,define.ratioy,1);
			}
		}
	}
	void onClickYES() {
		// Runs first; m_alertype is static, so it is still readable after the window is destroyed.
		onClickNO();
		
		if(m_alertype == AlertType.Alert_Review) {
			define.Instance.ConnectReviewPage_IOS(define.app_idnr);
			define._isreview=1;
			define.Instance.save_information();
		} else if(m_alertype ==AlertType.Alert_GameEnd) {
			Application.Quit();
		}
	}
	void onClickNO() {
		GameObject mainui = GameObject.FindWithTag("MainUI");
		
		if(mainui!=null) {
			define.Instance.set_collider(mainui,true);
		}
		
		DestroyImmediate(m_alertobject);
	}
	void OnClick()
	{
		if(AutoFade.Instance.m_Fading)
			return;
		
		if(this.name.CompareTo("butAlertYES")==0) {
			onClickYES();
		} else if(this.name.CompareTo("butAlertNO")==0) {
			onClickNO();
		}
	}
	
	void OnPress() {
		if(AutoFade.Instance.m_Fading)
			return;
	}
	void OnHover(bool isOver) {
		set_scale_toOrigin();
	}
	void OnActivate() {
		if(AutoFade.Instance.m_Fading)
			return;
		
	}
}
