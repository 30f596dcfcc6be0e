/*
 * Runs the pre-battle room scene, where the player spends coins on upgrades, picks the armies and
 * skills for the next wave, and buys coin packs. Start loads the localised titles, scales the
 * panels to the screen ratio, shows the wave number and coin total, and then set_waveLock grants
 * anything that unlocks on this wave. Each button press arrives as a name string in
 * OnClickButtonUp, which passes it to a handler. A handler such as onClickAliceUpgrade fills the
 * confirm panel and records the chosen item in m_sbsel. onClickUpgradeOK then reads the price back
 * from that panel, charges define._coin, raises the level in define's static arrays and saves.
 * Input focus is moved between panels by switching their colliders on and off through define, and
 * each panel-opening step has a matching step that restores them.
 */
using UnityEngine;

public class GameRoom : GameBasic
{
		/// <summary>
		/// Static, so its value is kept across scene loads. Start shows the review prompt once when
		/// this is true and then clears it.
		/// </summary>
		public static bool m_isreview = false;
		/// <summary>
		/// Sound slots: [0] plays on ordinary button presses, [1] after a finished upgrade or coin
		/// grant, and [2] when coins are short and at the start of success_purchase.
		/// </summary>
		public AudioClip[] m_snd;
		public AudioSource m_bgm;
		/// <summary>
		/// Panels by index: 0 is the main room, 1 to 3 are the Alice, army and headquarters upgrade
		/// panels, 4 is army and skill selection, 5 is the upgrade confirm panel, and 7 is the coin
		/// shop. Panel 6 is switched on together with the upgrade panels. Start scales index 8, so
		/// the array needs at least nine entries.
		/// </summary>
		public UIPanel[] m_panel;
		/// <summary>
		/// Hidden while the selection panel is open and shown again by onClickBackSelect.
		/// </summary>
		public UIPanel m_panelTotalgold;
		public UILabel m_labelWave;
		public UILabel m_labelTotalGold;
		//notify
		public GameObject m_notify;
		public UISprite m_notify_pic;
		public UISysFontLabel m_notify_title;
		public UISysFontLabel m_notify_contents;
		public UILabel m_notify_unlocked;
		/// <summary>
		/// Filled in Start from string ids 40 and up. Entries 7 and 8 are replaced by
		/// set_alice_panel according to how far each weapon has been bought.
		/// </summary>
		public UISysFontLabel[] m_strAliceTitle;
		public UISysFontLabel[] m_strArmyTitle;
		public UISysFontLabel[] m_strHeadTitle;
		//alice
		public UILabel[] m_label;
		public UISprite[] m_spr;
		//army
		public UILabel[] m_labelarmy;
		public UISprite[] m_sprarmy;
		//headquarter
		public UILabel[] m_labelhead;
		public UISprite[] m_sprhead;
		//select army panel
		public UIImageButton[] m_willselect_army;
		public UIImageButton[] m_didselect_army;
		public UISprite[] m_willselect_army_disable;
		//select skill panel
		public UIImageButton[] m_willselect_skill;
		public UIImageButton[] m_didselect_skill;
		public UISprite[] m_willselect_skill_disable;
		//upgrade confirm panel
		public UISysFontLabel m_upgradeconfirm_title;
		public UISysFontLabel m_upgradeconfirm_contents;
		public UILabel m_upgradeconfirm_LvBefore;
		public UILabel m_upgradeconfirm_LvAfter;
		public UILabel m_upgradeconfirm_price;
		public UISprite m_upgradeconfirm_portrait;
		/// <summary>
		/// The confirm panel has three stat rows. Each row has an icon, a mark, and a before and
		/// after label at the same index, and set_upgradeconfirm_panel decides which rows are
		/// shown.
		/// </summary>
		public UISprite[] m_upgradeconfirm_icons;
		public UILabel[] m_upgradeconfirm_Before;
		public UILabel[] m_upgradeconfirm_After;
		public UILabel[] m_upgradeconfirm_mark;
		public UIImageButton m_upgradeconfirm_button;
		// scroll views
		public GameObject[] m_scrollAnchors;
		public UIPanel[]	m_scrollPanels;
		public GameObject[]	m_scrollGrids;

		/// <summary>
		/// Index of the item picked in the last Alice, army or headquarters upgrade click.
		/// onClickUpgradeOK reads it and, based on which upgrade panel is active, decides which
		/// array to raise.
		/// </summary>
		private int m_sbsel = 0;
		/// <summary>
		/// Loading overlay owned by this room. remove_loadingbar destroys it when set.
		/// </summary>
		private GameObject m_loading = null;
		
		void OnApplicationFocus(bool focus) {
				if(focus == true){
				}
		}
		
		void Awake()
		{
			// Options and saved progress are read in Awake, so the define statics that Start reads
			// already hold loaded values, since Unity runs Awake before Start.
			define.Instance.read_option();
			define.Instance.read_information();
			string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			// The billing plugin is started here, before any onClickCash can call purchaseProduct.
			GoogleIAB.init(key);
		}
		
		// Use this for initialization
		void Start() 
		{
			define.Instance.PlayBGM(m_bgm);

			// Title text comes from the string table at fixed offsets: Alice items at 40 onward,
			// armies at 51 onward and headquarters items at 61 onward. The upgrade handlers use
			// the same offsets plus the item index, so table order must match item order.
			for(int i = 0; i != m_strAliceTitle.Length; ++i){
				m_strAliceTitle[i].Text = define.Instance.get_string(40+i);
			}
			for(int i = 0; i != m_strArmyTitle.Length; ++i){
				m_strArmyTitle[i].Text = define.Instance.get_string(51+i);
			}
			for(int i = 0; i != m_strHeadTitle.Length; ++i){
				m_strHeadTitle[i].Text = define.Instance.get_string(61+i);
			}

			// Every scaled element uses the same x and y ratio, with z kept at 1. Panels 1 to 3
			// are not scaled in this step.
			Vector2 ratio = define.Instance.get_scalepoint();
			m_panel[0].transform.localScale = new Vector3(ratio.x, ratio.y, 1.0f);
			m_panel[4].transform.localScale = new Vector3(ratio.x, ratio.y, 1.0f);
			m_panel[5].transform.localScale = new Vector3(ratio.x, ratio.y, 1.0f);
			m_panel[6].transform.localScale = new Vector3(ratio.x, ratio.y, 1.0f);
			m_panel[7].transform.localScale = new Vector3(ratio.x, ratio.y, 1.0f);
			m_panel[8].transform.localScale = new Vector3(ratio.x, ratio.y, 1.0f);
			m_panelTotalgold.transform.localScale = new Vector3(ratio.x, ratio.y, 1.0f);

			set_scale_scrollviews(ratio.x, ratio.y);

			if(define.Instance.isPadMode()){
				// _stageno is zero-based and displayed one higher; for example, _stageno 3 shows
				// "4  WAVE". Pad mode uses lower case.
				m_labelWave.text = string.Format("{0}  wave", define._stageno+1);
			} else {
				m_labelWave.text = string.Format("{0}  WAVE", define._stageno+1);
			}

			m_labelTotalGold.text = string.Format("{0}", define._coin);
			// Runs after the coin label is set, and it may change levels and slot selections and
			// save them.
			set_waveLock();
			
			// The review prompt appears only once per flag set, because the flag is cleared right
			// after the alert is created.
			if(m_isreview == true){
				AlertWindow.create_alertviewWithType("Please write a review\nand cheer for Bloody\nAlice defense!", AlertWindow.AlertType.Alert_Review);
				m_isreview = false;
			}
		}

		/// <summary>
		/// Applies the screen ratio to scroll areas. Anchors and grids get it as a local scale, and
		/// each clipping panel gets its clip width (z) and height (w) multiplied, because an NGUI
		/// clip range holds centre in x,y and size in z,w.
		/// </summary>
		void set_scale_scrollviews(float ratx, float raty)
		{
			foreach(GameObject t in m_scrollAnchors){
				t.transform.localScale = new Vector3(ratx, raty, 1.0f);
			}

			foreach(UIPanel p in m_scrollPanels){
				Vector4 clipRange = p.clipRange;
				clipRange.z *= ratx;
				clipRange.w *= raty;
				p.clipRange = clipRange;

				// Only when define.ratioy is above 1 is a panel's local y position pushed outward
				// by the same factor. For example, y = 100 with ratioy 1.2 becomes 120, so the
				// clipped area stays lined up with the stretched layout.
				if(define.ratioy > 1.0f){
					Vector3 temp = p.transform.localPosition;
					p.transform.localPosition = new Vector3(temp.x, temp.y * define.ratioy, temp.z);
				}
			}

			foreach(GameObject g in m_scrollGrids)
			{
				g.transform.localScale = new Vector3(ratx, raty, 1.0f);
			}
		}
		// Update is called once per frame
		void Update() 
		{
				// GetKey is true on every frame the key is held. Checking
				// AlertWindow.m_alertobject means the quit prompt is created only when no alert is
				// recorded.
				if(AlertWindow.m_alertobject == null){
						if(Input.GetKey(KeyCode.Escape)){
								AlertWindow.create_alertviewWithType("Are you sure quit?", AlertWindow.AlertType.Alert_GameEnd);
						}
				}
		}

		/// <summary>
		/// Grants unlocks for the wave about to be played, with stage_num as the one-based wave.
		/// Skills and armies unlock only on their exact wave, except for the army catch-up
		/// described below.
		/// </summary>
		void set_waveLock()
		{
				int stage_num = define._stageno+1;
				if(define.Instance.isPadMode()){
						m_labelWave.text = stage_num + "  wave";
				} else {
						m_labelWave.text = stage_num + "  WAVE";
				}
				
				// Waves on which Alice skills 2 to 6 unlock, matched by position, so nSkillLock[i]
				// belongs to _alice_skillLv[2+i].
				int[] nSkillLock = {4, 8, 11, 22, 40};
				for(int i = 0; i != 5; ++i)
				{
						// On a matching wave with the skill still at 0, the skill is set to level
						// 1, put in the first empty of the two skill slots (left as is if both are
						// full), and saved. The break ends the loop after one grant.
						if(define._alice_skillLv[2+i] == 0 && stage_num == nSkillLock[i])
						{
								string title = define.Instance.get_string(42+i);
								string contents = define.Instance.get_string(17+i);
								show_notify_newtool("Unlocked", string.Format("alice_skill{0:00}_1", 2+i), title, contents);

								define._alice_skillLv[2+i] = 1;
								for(int k = 0; k != 2; ++k){
										if(define._selected_skill[k] == 0){
												define._selected_skill[k] = 2+i;
												break;
										}
								}
								define.Instance.save_information();
								break;
						}
				}

				// Wave 30 only shows a notice when either weapon is at state 100. No state changes
				// here; set_alice_panel and onClickAliceUpgrade treat _stageno of 29 or more as
				// the point where the second purchase opens.
				if(stage_num == 30){
						if(define._alice_weapon_buy[0] == 100 || define._alice_weapon_buy[1] == 100){
								show_notify_newtool("Unlocked", "alice_skill12_2", 
								"Super Weapons", 
								"Excalibur.\nThe sword of the legendary that King\nArthur is said to have been used.\n\nSuper ShotGun.\nThe Powerful Shotgun made by the\npower of magic.");
						}
				}
				
				// Lock wave per army, indexed like _armyLv, so this table needs at least as many
				// entries as _armyLv.
				int[] nLock = {0, 3, 5, 6, 9, 14, 16, 20, 23, 32};
				for(int i = 0; i != define._armyLv.Length; ++i)
				{
						// An exact match notifies, sets level 1, takes the first free of the five
						// army slots and saves. The break also skips the catch-up check for the
						// armies after it on this call.
						if(define._armyLv[i] == 0 && stage_num == nLock[i])
						{
								string title = define.Instance.get_string(51+i);
								string contents = define.Instance.get_string(26+i);
								show_notify_newtool("Unlocked", string.Format("army{0:00}_2", i+1), title, contents);

								define._armyLv[i] = 1;
								for(int k = 0; k != 5; ++k){
										if(define._selected_army[k] == 0){
												define._selected_army[k] = i+1;
												break;
										}
								}

								define.Instance.save_information();
								break;
						}
						// Catch-up branch: an army still at 0 after its lock wave is set to level
						// 1 silently, with no slot and no save here. Army 0 has lock wave 0, so
						// for any wave of 1 or more it is granted through this branch.
						if(define._armyLv[i] == 0 && stage_num > nLock[i]){
								define._armyLv[i] = 1;
						}
				}

				// Marching (headLv[1]) on wave 7 and cannon (headLv[2]) on wave 21 only get an
				// "Available" notice. Their level stays 0 until bought for 300 or 9000 coins
				// through the headquarters panel.
				if(define._headLv[1] == 0 && stage_num == 7)
				{
						string title = define.Instance.get_string(62);
						string contents = define.Instance.get_string(37);
						show_notify_newtool("Available", "head_skill01_1", title, contents);

						define.Instance.save_information();
				}

				if(define._headLv[2] == 0 && stage_num == 21)
				{
						string title = define.Instance.get_string(63);
						string contents = define.Instance.get_string(38);
						show_notify_newtool("Available", "head_skill02_1", title, contents);

						define.Instance.save_information();
				}

				if(define._headLv[3] == 0 && stage_num == 33)
				{
						string title = define.Instance.get_string(64);
						string contents = define.Instance.get_string(39);
						// Unlike marching and cannon, this item is granted level 1 directly on
						// wave 33.
						define._headLv[3] = 1;
						show_notify_newtool("Unlocked", "head_skill03_1", title, contents);

						define.Instance.save_information();
				}
		}

		/// <summary>
		/// Shows the shared notice popup. Several calls in one set_waveLock pass write the same
		/// widgets, so the last call's content is what remains visible.
		/// </summary>
		private void show_notify_newtool(string unlocked, string pic, string title, string contents)
		{
				// Colliders under the room UI are disabled while the notice is up.
				// onClickNotifyNewTool finds the same object by name and enables them again.
				GameObject room_ui = GameObject.Find("UI - Room");
				if(room_ui != null){
						define.Instance.set_collider(room_ui, false);
				}

				NGUITools.SetActive(m_notify, true);
				m_notify_unlocked.text = unlocked;
				// Every sprite name here and elsewhere goes through get_namemode, which maps a
				// base name for the current display mode.
				m_notify_pic.spriteName = define.Instance.get_namemode(pic);
				m_notify_title.Text = title;
				m_notify_contents.Text = contents;
		}

		/// <summary>
		/// Cost of going from level Lv to Lv+1. The step added grows by `increase` each level. With
		/// (50, 400): Lv 1 gives 50, Lv 2 gives 450, Lv 3 gives 1250 and Lv 4 gives 2450. Lv 0 also
		/// returns the base price.
		/// </summary>
		private int get_price(int baseprice, int increase, int Lv, int maxLv){
				// Levels at or above maxLv are priced as maxLv-1. Callers pass 10, so every level
				// from 9 up costs the same.
				if(Lv >= maxLv){
						Lv = maxLv-1;
				}

				int price_increase = increase;
				int price = baseprice;
				for(int i = 0; i < Lv-1; ++i){
						price += increase;
						increase += price_increase;
				}
		
				return price;
		}

		/// <summary>
		/// Flat price tables indexed by the current level. A level outside the array length throws,
		/// so each table is sized to that item's maximum.
		/// </summary>
		private int get_priceHouse(int Lv)
		{
				int[] price = {0, 1000, 10000, 50000, 100000, 100000};
				return price[Lv];
		}

		private int get_pricecannon(int Lv)
		{
				int[] price = {9000, 18000, 27000, 27000, 27000, 27000, 27000};
				return price[Lv];
		}

		private int get_priceobn(int Lv)
		{
				int[] price = {0, 12000, 50000, 50000};
				return price[Lv];
		}

		/// <summary>
		/// basepoint times increase to the power Lv-1, truncated toward zero, with 0 at level 0.
		/// For example, (10, 1.5, 3) gives 22.5, which becomes 22.
		/// </summary>
		public static int get_pointtype1(int basepoint, float increase, int Lv)
		{
				if(Lv == 0){
						return 0;
				}
				float pointbase = basepoint;
				for(int i = 0; i != Lv-1; ++i){
						pointbase *= increase;
				}
		
				return ((int)pointbase);
		}

		/// <summary>
		/// Like get_pointtype1, but the first Lv2-1 multiplications use increase1 and every later
		/// one uses increase2. For example, (9, 1.45, 3, 1.1, 10) gives 9 × 1.45 × 1.45 ≈ 18.92,
		/// which becomes 18. At cLv 12 the last two factors are 1.1.
		/// </summary>
		public static int get_pointtype2(int basepoint, float increase1, int cLv, float increase2, int Lv2)
		{
				if(cLv == 0){
						return 0;
				}
				float pointbase = basepoint;
				float increase = increase1;
				for(int i = 0; i != cLv-1; ++i){
						if(i >= Lv2-1){
								increase = increase2;
						}
						pointbase *= increase;
				}
		
				return ((int)pointbase);
		}

		/// <summary>
		/// Headquarters stat by level. Index 6 exists because the confirm panel asks for the next
		/// level's value when the level is already 5.
		/// </summary>
		public static int get_pointHead(int Lv)
		{
				int[] points = {0, 250, 1000, 5000, 10000, 15000, 15000};
				return points[Lv];
		}

		/// <summary>
		/// Refills the Alice upgrade panel from define's levels. Each item shows level, stat and
		/// price, and becomes "Lv MAX" (price hidden) at 10 levels, or 20 in hard mode. Locked
		/// items show their unlock wave.
		/// </summary>
		private void set_alice_panel()
		{
				//alice
				int alice_skill_Lv = define._alice_skillLv[0];
				if(alice_skill_Lv >= (define._hard == 0 ? 10 : 20)){
						m_spr[4].gameObject.SetActive(false);
						m_label[4].gameObject.SetActive(false);
						m_label[0].text = "Lv MAX";
				} else {
						m_label[0].text = string.Format("Lv {0}", alice_skill_Lv);
						// The price and stat formulas here match the ones onClickAliceUpgrade uses
						// for the same item, so the panel and the confirm dialog show the same
						// numbers.
						m_label[4].text = string.Format("{0}", get_price(50, 400, alice_skill_Lv, 10));
				}
				m_label[1].text = string.Format("{0}", get_pointtype2(9, 1.45f, alice_skill_Lv, 1.1f, 10));
				m_label[2].text = string.Format("{0}", get_pointtype2(5, 1.4f, alice_skill_Lv, 1.1f, 10));
				m_label[3].text = string.Format("{0}", get_pointtype2(100, 1.45f, alice_skill_Lv, 1.1f, 10));

				int combat_skill_Lv = define._alice_skillLv[1];
				if(combat_skill_Lv >= (define._hard == 0 ? 10 : 20)){
						m_spr[7].gameObject.SetActive(false);
						m_label[7].gameObject.SetActive(false);
						m_label[5].text = "Lv MAX";
				} else {
						m_label[5].text = string.Format("Lv {0}", combat_skill_Lv);
						m_label[7].text = string.Format("{0}", get_price(100, 450, combat_skill_Lv, 10));
				}
				m_label[6].text = string.Format("{0}", get_pointtype2(20, 1.4f, combat_skill_Lv, 1.1f, 10));

				int bomb_skill_Lv = define._alice_skillLv[2];
				// Level 0 means still locked. The greyed _0 sprite is shown, the stat and price
				// widgets are hidden, and the unlock wave from set_waveLock's table is displayed.
				if(bomb_skill_Lv == 0){
						m_spr[8].spriteName = define.Instance.get_namemode("alice_skill02_0");
						m_spr[9].gameObject.SetActive(false);
						m_spr[10].gameObject.SetActive(false);
						m_label[8].text = "Unlocked At Wave 4";
						m_label[9].gameObject.SetActive(false);
						m_label[10].gameObject.SetActive(false);
				} else {
						if(bomb_skill_Lv >= (define._hard == 0 ? 10 : 20)){
								m_label[8].text = "Lv MAX";
								m_label[10].gameObject.SetActive(false);
								m_spr[10].gameObject.SetActive(false);
						} else {
								m_label[8].text = string.Format("Lv {0}", bomb_skill_Lv);
								m_label[10].text = string.Format("{0}", get_price(350, 500, bomb_skill_Lv, 10));
						}
						m_spr[8].spriteName = define.Instance.get_namemode("alice_skill02_1");
						m_label[9].text = string.Format("{0}", get_pointtype2(36, 1.4f, bomb_skill_Lv, 1.1f, 10));
				}

				int execution_skill_Lv = define._alice_skillLv[3];
				if(execution_skill_Lv == 0){
						m_spr[11].spriteName = define.Instance.get_namemode("alice_skill03_0");
						m_spr[12].gameObject.SetActive(false);
						m_spr[13].gameObject.SetActive(false);
						m_label[11].text = "Unlocked At Wave 8";
						m_label[12].gameObject.SetActive(false);
						m_label[13].gameObject.SetActive(false);
				} else {
						if(execution_skill_Lv >= (define._hard == 0 ? 10 : 20)){
								m_label[11].text = "Lv MAX";
								m_label[13].gameObject.SetActive(false);
								m_spr[13].gameObject.SetActive(false);
						} else {
								m_label[11].text = string.Format("Lv {0}", execution_skill_Lv);
								m_label[13].text = string.Format("{0}", get_price(1050, 550, execution_skill_Lv, 10));
						}
						m_spr[11].spriteName = define.Instance.get_namemode("alice_skill03_1");
						m_label[12].text = string.Format("{0}", get_pointtype2(18, 1.3f, execution_skill_Lv, 1.1f, 10));
				}

				int berserk_skill_Lv = define._alice_skillLv[4];
				if(berserk_skill_Lv == 0){
						m_spr[14].spriteName = define.Instance.get_namemode("alice_skill04_0");
						m_spr[15].gameObject.SetActive(false);
						m_spr[17].gameObject.SetActive(false);
						m_spr[16].gameObject.SetActive(false);
						m_label[14].text = "Unlocked At Wave 11";
						m_label[15].gameObject.SetActive(false);
						m_label[16].gameObject.SetActive(false);
				} else {
						// Berserk caps at 5 levels (10 in hard mode) and shows a percentage: 150%
						// at level 1 and 10 points more per level, so level 3 shows 170%.
						if(berserk_skill_Lv >= (define._hard == 0 ? 5 : 10)){
								m_label[14].text = "Lv MAX";
								m_label[16].gameObject.SetActive(false);
								m_spr[16].gameObject.SetActive(false);
						} else {
								m_label[14].text = string.Format("Lv {0}", berserk_skill_Lv);
								m_label[16].text = string.Format("{0}", get_price(3000, 2700, berserk_skill_Lv, 5));
						}
						m_spr[14].spriteName = define.Instance.get_namemode("alice_skill04_1");
						m_label[15].text = string.Format("{0}%", 150 + (berserk_skill_Lv-1) * 10);
				}

				int dopping_skill_Lv = define._alice_skillLv[5];
				if(dopping_skill_Lv == 0){
						m_spr[18].spriteName = define.Instance.get_namemode("alice_skill05_0");
						m_spr[19].gameObject.SetActive(false);
						m_spr[20].gameObject.SetActive(false);
						m_label[17].text = "Unlocked At Wave 22";
						m_label[18].gameObject.SetActive(false);
						m_label[19].gameObject.SetActive(false);
				} else {
						if(dopping_skill_Lv >= (define._hard == 0 ? 10 : 20)){
								m_label[17].text = "Lv MAX";
								m_label[19].gameObject.SetActive(false);
								m_spr[20].gameObject.SetActive(false);
						} else {
								m_label[17].text = string.Format("Lv {0}", dopping_skill_Lv);
								m_label[19].text = string.Format("{0}", get_price(4500, 600, dopping_skill_Lv, 10));
						}
						m_spr[18].spriteName = define.Instance.get_namemode("alice_skill05_1");
						m_label[18].text = string.Format("{0}", get_pointtype2(200, 1.3f, dopping_skill_Lv, 1.1f, 10));
				}

				int robot_skill_Lv = define._alice_skillLv[6];
				if(robot_skill_Lv == 0){
						m_spr[21].spriteName = define.Instance.get_namemode("alice_skill06_0");
						m_spr[22].gameObject.SetActive(false);
						m_spr[23].gameObject.SetActive(false);
						m_label[20].text = "Unlocked At Wave 40";
						m_label[21].gameObject.SetActive(false);
						m_label[22].gameObject.SetActive(false);
				} else {
						if(robot_skill_Lv >= (define._hard == 0 ? 5 : 10)){
								m_label[20].text = "Lv MAX";
								m_label[22].gameObject.SetActive(false);
								m_spr[23].gameObject.SetActive(false);
						} else {
								m_label[20].text = string.Format("Lv {0}", robot_skill_Lv);
								m_label[22].text = string.Format("{0}", get_price(10000, 3500, robot_skill_Lv, 5));
						}
						m_spr[21].spriteName = define.Instance.get_namemode("alice_skill06_1");
						m_label[21].text = string.Format("{0}", get_pointtype2(6000, 1.2f, robot_skill_Lv, 1.1f, 5));
				}

				// Weapon state: 0 means not bought (costs 5000), 100 means the first purchase is
				// done (the second costs 25000), and 200 means fully bought (price hidden). Before
				// wave 30 (_stageno < 29), state 100 shows the locked sprite and the lock label
				// instead of the price.
				if(define._alice_weapon_buy[0] == 0){
						m_label[23].text = "5000";
						m_label[27].gameObject.SetActive(false);
						m_spr[26].spriteName = define.Instance.get_namemode("alice_skill09_1");
						m_strAliceTitle[7].Text = define.Instance.get_string(47);
				} else if(define._alice_weapon_buy[0] == 100){
						m_strAliceTitle[7].Text = define.Instance.get_string(49);
						m_label[23].text = "25000";
						m_label[27].gameObject.SetActive(false);
						m_spr[26].spriteName = define.Instance.get_namemode("alice_skill11_1");
						if(define._stageno < 29){
								m_label[27].gameObject.SetActive(true);
								m_spr[24].gameObject.SetActive(false);
								m_label[23].gameObject.SetActive(false);
								m_spr[26].spriteName = define.Instance.get_namemode("alice_skill11_0");
						}
				} else if(define._alice_weapon_buy[0] == 200){
						m_strAliceTitle[7].Text = define.Instance.get_string(49);
						m_label[27].gameObject.SetActive(false);
						m_spr[26].spriteName = define.Instance.get_namemode("alice_skill11_1");
						m_spr[24].gameObject.SetActive(false);
						m_label[23].gameObject.SetActive(false);
				}

				if(define._alice_weapon_buy[1] == 0){
						m_strAliceTitle[8].Text = define.Instance.get_string(48);
						m_label[24].text = "5000";
						m_label[28].gameObject.SetActive(false);
						m_spr[27].spriteName = define.Instance.get_namemode("alice_skill10_1");
				} else if(define._alice_weapon_buy[1] == 100){
						m_label[24].text = "25000";
						m_strAliceTitle[8].Text = define.Instance.get_string(50);
						m_label[28].gameObject.SetActive(false);
						m_spr[27].spriteName = define.Instance.get_namemode("alice_skill12_1");
						if(define._stageno < 29){
								m_label[28].gameObject.SetActive(true);
								m_spr[25].gameObject.SetActive(false);
								m_label[24].gameObject.SetActive(false);
								m_spr[27].spriteName = define.Instance.get_namemode("alice_skill12_0");
						}
				} else if(define._alice_weapon_buy[1] == 200){
						m_strAliceTitle[8].Text = define.Instance.get_string(50);
						m_label[28].gameObject.SetActive(false);
						m_spr[27].spriteName = define.Instance.get_namemode("alice_skill12_1");
						m_spr[25].gameObject.SetActive(false);
						m_label[24].gameObject.SetActive(false);
				}
		}

		/// <summary>
		/// Refills the army panel. Its price and stat tables hold the same numbers
		/// onClickArmyUpgrade uses inline, so a change to one should be made in both.
		/// </summary>
		private void set_army_panel()
		{
			int[] wavLock = {0, 3, 5, 6, 9, 14, 16, 20, 23, 32};
			int[] goldprice = {50, 100, 220, 480, 0, 1250, 1980, 4200, 3700, 5300};
			int[] increaseprice = {300, 350, 400, 450, 0, 500, 600, 600, 550, 600};
			int[] attackpoint = {4, 5, 15, 8, 0, 9, 30, 35, 160, 270};
			int[] attackpoint2 = {35, 98, 46, 40, 35, 540, 90, 2350, 450, 1897};
			float[] increase = {1.4f, 1.4f, 1.4f, 1.35f, 0, 1.3f, 1.3f, 1.27f, 1.2f, 1.1f};
			for(int i = 0; i != define._armyLv.Length; ++i)
			{
				int lv = define._armyLv[i];
				if(lv == 0)
				{
					m_sprarmy[i*4].spriteName = define.Instance.get_namemode(string.Format("army{0:00}_1", i+1));
					m_sprarmy[i*4+1].gameObject.SetActive(false);
					m_sprarmy[i*4+2].gameObject.SetActive(false);
					m_sprarmy[i*4+3].gameObject.SetActive(false);
					m_labelarmy[i*4].text = "Unlocked At Wave " + wavLock[i];
					m_labelarmy[i*4+1].gameObject.SetActive(false);
					m_labelarmy[i*4+2].gameObject.SetActive(false);
					m_labelarmy[i*4+3].gameObject.SetActive(false);
				} else {
					// Army 4 has zero price and stat entries and a maximum of 1, so once unlocked
					// it always shows "Lv MAX".
					int maxLv = define._hard == 0 ? 10 : 20;
					if(i == 4)
					{
							maxLv = 1;
					}
					if(lv >= maxLv)
					{
						m_labelarmy[i*4].text = "Lv MAX";
						m_labelarmy[i*4+3].gameObject.SetActive(false);
						m_sprarmy[i*4+3].gameObject.SetActive(false);
					} else {
						m_labelarmy[i*4].text = string.Format("Lv {0}", lv);
						// get_price is capped at 10 here even in hard mode, where the level cap is
						// 20.
						m_labelarmy[i*4+3].text = string.Format("{0}", get_price(goldprice[i], increaseprice[i], lv, 10));
					}
					m_sprarmy[i*4].spriteName = define.Instance.get_namemode(string.Format("army{0:00}_2", i+1));
					m_labelarmy[i*4+1].text = string.Format("{0}", get_pointtype2(attackpoint[i], increase[i], lv, 1.1f, 10));
					m_labelarmy[i*4+2].text = string.Format("{0}", get_pointtype2(attackpoint2[i], increase[i], lv, 1.1f, 10));
				}
			}
		}

		/// <summary>
		/// Refills the headquarters panel. Marching and cannon stay locked before their wave only
		/// while still at level 0. From that wave on, level 0 shows a buy button with a fixed first
		/// price.
		/// </summary>
		private void set_headquarter_panel()
		{
				int stage = define._stageno+1;
				int headquarters_skill_Lv = define._headLv[0];
				// At max the current stat is still shown, and only the price is hidden.
				if(headquarters_skill_Lv >= (define._hard == 0 ? 4 : 5)){
						m_sprhead[2].gameObject.SetActive(false);
						m_labelhead[2].gameObject.SetActive(false);
						m_labelhead[1].text = string.Format("{0}", get_pointHead(headquarters_skill_Lv));
						m_labelhead[0].text = "Lv MAX";
				} else {
						m_labelhead[0].text = string.Format("Lv {0}", headquarters_skill_Lv);
						m_labelhead[1].text = string.Format("{0}", get_pointHead(headquarters_skill_Lv));
						m_labelhead[2].text = string.Format("{0}", get_priceHouse(headquarters_skill_Lv));
				}

				int marching_skill_Lv = define._headLv[1];
				m_sprhead[5].spriteName = define.Instance.get_namemode("alert_upgrade00");
				// Before wave 7 with marching still at 0, the item shows as locked.
				if(stage < 7 && marching_skill_Lv == 0){
						m_sprhead[3].spriteName = define.Instance.get_namemode("head_skill01_0");
						m_sprhead[4].gameObject.SetActive(false);
						m_sprhead[5].gameObject.SetActive(false);
						m_labelhead[3].text = "Available At Wave 7";
						m_labelhead[4].gameObject.SetActive(false);
						m_labelhead[5].gameObject.SetActive(false);
				} else {
						if(marching_skill_Lv >= (define._hard == 0 ? 10 : 20)){
								m_labelhead[3].text = "Lv MAX";
								m_labelhead[5].gameObject.SetActive(false);
								m_sprhead[5].gameObject.SetActive(false);
						} else {
								// Level 0 after wave 7 shows the buy sprite and 300. Higher levels
								// use the growing get_price formula.
								if(marching_skill_Lv == 0){
										m_labelhead[5].text = string.Format("{0}", 300);
										m_sprhead[5].spriteName = define.Instance.get_namemode("alert_buy00");
										m_sprhead[3].spriteName = define.Instance.get_namemode("head_skill01_0");
								} else {
										m_sprhead[3].spriteName = define.Instance.get_namemode("head_skill01_1");
										m_labelhead[5].text = string.Format("{0}", get_price(750, 450, marching_skill_Lv, 10));
								}
								m_labelhead[3].text = string.Format("Lv {0}", marching_skill_Lv);
						}
						m_labelhead[4].text = string.Format("{0}", get_pointtype2(4, 1.4f, marching_skill_Lv, 1.1f, 10));
				}

				int cannon_skill_Lv = define._headLv[2];
				m_sprhead[8].spriteName = define.Instance.get_namemode("alert_upgrade00");
				if(stage < 21 && cannon_skill_Lv == 0){
						m_sprhead[6].spriteName = define.Instance.get_namemode("head_skill02_0");
						m_sprhead[7].gameObject.SetActive(false);
						m_sprhead[8].gameObject.SetActive(false);
						m_labelhead[6].text = "Available At Wave 21";
						m_labelhead[7].gameObject.SetActive(false);
						m_labelhead[8].gameObject.SetActive(false);
				} else {
						// Cannon caps at 3 levels (6 in hard mode). Its stat switches to the 1.1
						// growth after level 3, and level n above 0 costs get_pricecannon(n), for
						// example 18000 at level 1.
						if(cannon_skill_Lv >= (define._hard == 0 ? 3 : 6)){
								m_labelhead[6].text = "Lv MAX";
								m_labelhead[8].gameObject.SetActive(false);
								m_sprhead[8].gameObject.SetActive(false);
						} else {
								if(cannon_skill_Lv == 0)
								{
										m_labelhead[8].text = string.Format("{0}", 9000);
										m_sprhead[8].spriteName = define.Instance.get_namemode("alert_buy00");
										m_sprhead[6].spriteName = define.Instance.get_namemode("head_skill02_0");
								} else {
										m_sprhead[6].spriteName = define.Instance.get_namemode("head_skill02_1");
										m_labelhead[8].text = string.Format("{0}", get_pricecannon(cannon_skill_Lv));
								}
								m_labelhead[6].text = string.Format("Lv {0}", cannon_skill_Lv);
						}
						m_labelhead[7].text = string.Format("{0}", get_pointtype2(100, 1.4f, cannon_skill_Lv, 1.1f, 3));
				}

				int bread_skill_Lv = define._headLv[3];
				if(bread_skill_Lv == 0)
				{
						m_sprhead[9].spriteName = define.Instance.get_namemode("head_skill03_0");
						m_sprhead[10].gameObject.SetActive(false);
						m_labelhead[9].text = "Unlocked At Wave 33";
						m_labelhead[10].gameObject.SetActive(false);
				} else {
						// This item caps at 3 in both modes. get_priceobn gives 12000 at level 1
						// and 50000 at level 2.
						if(bread_skill_Lv >= 3){
								m_labelhead[9].text = "Lv MAX";
								m_labelhead[10].gameObject.SetActive(false);
								m_sprhead[10].gameObject.SetActive(false);
						} else {
								m_sprhead[9].spriteName = define.Instance.get_namemode("head_skill03_1");
								m_labelhead[10].text = string.Format("{0}", get_priceobn(bread_skill_Lv));
								m_labelhead[9].text = string.Format("Lv {0}", bread_skill_Lv);
						}
				}
		}

		/// <summary>
		/// Shows only unlocked armies and skills as selectable, fills the chosen slots, and for
		/// each chosen id disables its source button and shows its overlay so it cannot be picked
		/// twice.
		/// </summary>
		private void set_select_army_skill_panel()
		{
				//select army
				for(int i = 0; i != define._armyLv.Length; ++i){
						NGUITools.SetActive(m_willselect_army[i].gameObject, define._armyLv[i] > 0 ? true : false);
						NGUITools.SetActive(m_willselect_army_disable[i].gameObject, false);
				}
				
				for(int k = 0; k != 5; ++k){
						if(define._selected_army[k] == 0){
								NGUITools.SetActive(m_didselect_army[k].gameObject, false);
						} else {
								string pic = define.Instance.get_namemode(string.Format("army{0:00}_2", define._selected_army[k]));
								define.Instance.set_image_NGUIImageButton(m_didselect_army[k], pic, pic);

								// Slot values are one-based ids with 0 meaning empty, hence id-1
								// as the index into the source arrays.
								define.Instance.set_collider(m_willselect_army[define._selected_army[k]-1].gameObject, false);
								NGUITools.SetActive(m_willselect_army_disable[define._selected_army[k]-1].gameObject, true);
						}
				}
				
				//select skill
				for(int i = 0; i != 6; ++i){
						NGUITools.SetActive(m_willselect_skill[i].gameObject, define._alice_skillLv[i+1] > 0 ? true : false);
						NGUITools.SetActive(m_willselect_skill_disable[i].gameObject, false);
				}

				for(int k = 0; k != 2; ++k){
						if(define._selected_skill[k] == 0){
								NGUITools.SetActive(m_didselect_skill[k].gameObject, false);
						} else {
								string pic = define.Instance.get_namemode(string.Format("alice_skill{0:00}_1", define._selected_skill[k]));
								define.Instance.set_image_NGUIImageButton(m_didselect_skill[k], pic, pic);

								define.Instance.set_collider(m_willselect_skill[define._selected_skill[k]-1].gameObject, false);
								NGUITools.SetActive(m_willselect_skill_disable[define._selected_skill[k]-1].gameObject, true);
						}
				}
		}

		/// <summary>
		/// Empties a chosen-army slot, frees its source button, and shifts later picks forward so
		/// filled slots stay at the front.
		/// </summary>
		private void onClickSelectArmyCancel(string type)
		{
				string str = "butCurArmy";
				// TrimStart removes any leading characters found in the set, not the exact prefix.
				// Digits are not in the set, so only the number remains; for example,
				// "butCurArmy2" gives 2.
				string numpart = type.TrimStart(str.ToCharArray());
				int iSel = int.Parse(numpart);

				if(define._selected_army[iSel] > 0){
						define.Instance.PlayWave(audio, m_snd[0]);
						int index = define._selected_army[iSel]-1;
						define.Instance.set_collider(m_willselect_army[index].gameObject, true);
						NGUITools.SetActive(m_willselect_army_disable[index].gameObject, false);
						
						define._selected_army[iSel] = 0;
						// Compaction keeps order. For example, [3,5,7,0,0] with slot 0 cancelled
						// becomes [0,5,7,0,0] and then [5,7,0,0,0]. Every slot button is then
						// refreshed to match.
						int[] temp = new int[5];
						int headnum1 = 0;
						int headnum2 = 0;
						for(;headnum1 != 5; ++headnum1){
								if(define._selected_army[headnum1] > 0){
										temp[headnum2++] = define._selected_army[headnum1];
								}
						}
						for(int i = 0; i != 5; ++i){
								define._selected_army[i] = temp[i];
						}
						
						for(int k = 0; k != 5; ++k){
								NGUITools.SetActive(m_didselect_army[k].gameObject, define._selected_army[k] > 0 ? true : false);
								if(define._selected_army[k] > 0){
										string pic = define.Instance.get_namemode(string.Format("army{0:00}_2", define._selected_army[k]));
										define.Instance.set_image_NGUIImageButton(m_didselect_army[k], pic, pic);
								}
						}
				}
		}

		/// <summary>
		/// Adds army iSel+1 to the first empty of the five slots. It does nothing, not even the
		/// click sound, when all five slots are full.
		/// </summary>
		private void onClickSelectArmy(string type)
		{
				if(define._selected_army[0] > 0 &&
						 define._selected_army[1] > 0 &&
						 define._selected_army[2] > 0 &&
						 define._selected_army[3] > 0 &&
						 define._selected_army[4] > 0){
						return;
				}
				define.Instance.PlayWave(audio, m_snd[0]);
						
				string str = "butSelectArmy";
				string numpart = type.TrimStart(str.ToCharArray());
				int iSel = int.Parse(numpart);
				for(int i = 0; i != 5; ++i){
						if(define._selected_army[i] == 0){
								define._selected_army[i] = iSel+1;
								NGUITools.SetActive(m_didselect_army[i].gameObject, true);
								string pic = define.Instance.get_namemode(string.Format("army{0:00}_2", define._selected_army[i]));
								define.Instance.set_image_NGUIImageButton(m_didselect_army[i], pic, pic);
								break;
						}
				}
				// Disabling the source button's collider and showing its overlay stops the same
				// army from being added again.
				define.Instance.set_collider(m_willselect_army[iSel].gameObject, false);
				NGUITools.SetActive(m_willselect_army_disable[iSel].gameObject, true);
		}

		/// <summary>
		/// Same compaction as the army cancel, over the two skill slots.
		/// </summary>
		private void onClickSelectSkillCancel(string type)
		{
				string str = "butCurSkill";
				string numpart = type.TrimStart(str.ToCharArray());
				int iSel = int.Parse(numpart);

				if(define._selected_skill[iSel] > 0){
						define.Instance.PlayWave(audio, m_snd[0]);
						int index = define._selected_skill[iSel]-1;
						define.Instance.set_collider(m_willselect_skill[index].gameObject, true);
						NGUITools.SetActive(m_willselect_skill_disable[index].gameObject, false);
						
						define._selected_skill[iSel] = 0;
						int[] temp = new int[2];
						int headnum1 = 0;
						int headnum2 = 0;
						for(;headnum1 != 2; ++headnum1){
								if(define._selected_skill[headnum1] > 0){
										temp[headnum2++] = define._selected_skill[headnum1];
								}
						}
						for(int i = 0; i != 2; ++i){
								define._selected_skill[i] = temp[i];
						}
						
						for(int k = 0; k != 2; ++k){
								NGUITools.SetActive(m_didselect_skill[k].gameObject, define._selected_skill[k] > 0 ? true : false);
								if(define._selected_skill[k] > 0){
										string pic = define.Instance.get_namemode(string.Format("alice_skill{0:00}_1", define._selected_skill[k]));
										define.Instance.set_image_NGUIImageButton(m_didselect_skill[k], pic, pic);
								}
						}
				}
		}

		/// <summary>
		/// Adds skill id iSel+1, which maps to _alice_skillLv[iSel+1], to the first free of the two
		/// slots. It returns silently when both are full.
		/// </summary>
		private void onClickSelectSkill(string type)
		{
				if(define._selected_skill[0] > 0 &&
						 define._selected_skill[1] > 0){
						return;
				}
				define.Instance.PlayWave(audio, m_snd[0]);
				
				string str = "butSelectSkill";
				string numpart = type.TrimStart(str.ToCharArray());
				int iSel = int.Parse(numpart);
				for(int i = 0; i != 2; ++i){
						if(define._selected_skill[i] == 0){
								define._selected_skill[i] = iSel+1;
								NGUITools.SetActive(m_didselect_skill[i].gameObject, true);
								string pic = define.Instance.get_namemode(string.Format("alice_skill{0:00}_1", define._selected_skill[i]));
								define.Instance.set_image_NGUIImageButton(m_didselect_skill[i], pic, pic);
								break;
						}
				}
				define.Instance.set_collider(m_willselect_skill[iSel].gameObject, false);
				NGUITools.SetActive(m_willselect_skill_disable[iSel].gameObject, true);
		}

		/// <summary>
		/// Opens upgrade panel 1, 2 or 3 from the digit in the button name. It disables the main
		/// panel's colliders and calls the matching set_*_panel by name through SendMessage; for
		/// example, "butShowUpgradePanel2" runs set_army_panel.
		/// </summary>
		private void onClickShowUpgrade(string type)
		{
				define.Instance.PlayWave(audio, m_snd[0]);
				
				string str = "butShowUpgradePanel";
				string numpart = type.TrimStart(str.ToCharArray());
		
				int ipanel = int.Parse(numpart);
				string[] section = new string[3]{"set_alice_panel", "set_army_panel", "set_headquarter_panel"};

				define.Instance.set_active_collider(m_panel[ipanel].gameObject, true);
				define.Instance.set_collider(m_panel[0].gameObject, false);
				define.Instance.set_active_collider(m_panel[6].gameObject, true);

				// Index ipanel-1 into section means only 1 to 3 are valid. DontRequireReceiver
				// makes a missing method name a silent no-op instead of an error.
				SendMessage(section[ipanel-1], SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// Works out the current and next stats and the price for Alice item m_sbsel and opens the
		/// confirm panel. Items 0 to 6 are skills, and 7 and 8 are the two weapons.
		/// </summary>
		private void onClickAliceUpgrade(string type)
		{
				string str = "butaliceitem";
				string numpart = type.TrimStart(str.ToCharArray());
				m_sbsel = int.Parse(numpart);
				define.Instance.PlayWave(audio, m_snd[0]);
				string upgradenormal = define.Instance.get_namemode("alert_upgrade00");
				string upgradepress = define.Instance.get_namemode("alert_upgrade01");
				define.Instance.set_image_NGUIImageButton(m_upgradeconfirm_button, upgradenormal, upgradepress);
				
				string picname = string.Empty;
				int ne_hp1 = 0;
				int ne_atk1 = 0;
				int ne_hp2 = 0;
				int ne_atk2 = 0;
				int price = 0;
				
				// Weapons have no level entry, so cLv is 0 for them.
				int cLv = m_sbsel < 7 ? define._alice_skillLv[m_sbsel] : 0;
				int cGunAtk = 0;
				int nGunAtk = 0;
				// Confirm panel modes: 0 shows attack, gun attack and HP, 8 is the same three with
				// a percent sign, 1 shows attack, 2 shows attack and HP, 3 shows care and HP, 5
				// shows HP, 4 hides all stats and the button, 6 is a purchase, and 7 shows a
				// button with no stats.
				int type_upgrade = cLv < (define._hard == 0 ? 10 : 20) ? 1 : 4;

				if(m_sbsel == 0){
						type_upgrade = (cLv < (define._hard == 0 ? 10 : 20)) ? 0: 4;
						price = get_price(50, 400, cLv, 10);
						ne_hp1 = get_pointtype2(100, 1.45f, cLv, 1.1f, 10);
						ne_hp2 = get_pointtype2(100, 1.45f, cLv+1, 1.1f, 10);
						ne_atk1 = get_pointtype2(9, 1.45f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(9, 1.45f, cLv+1, 1.1f, 10);
						cGunAtk = get_pointtype2(5, 1.4f, cLv, 1.1f, 10);
						nGunAtk = get_pointtype2(5, 1.4f, cLv+1, 1.1f, 10);
				} else if(m_sbsel == 1){
						price = get_price(100, 450, cLv, 10);
						ne_atk1 = get_pointtype2(20, 1.4f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(20, 1.4f, cLv+1, 1.1f, 10);
				} else if(m_sbsel == 2){
						price = get_price(350, 500, cLv, 10);
						ne_atk1 = get_pointtype2(36, 1.4f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(36, 1.4f, cLv+1, 1.1f, 10);
				} else if(m_sbsel == 3){
						price = get_price(1050, 550, cLv, 10);
						ne_atk1 = get_pointtype2(18, 1.3f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(18, 1.3f, cLv+1, 1.1f, 10);
				} else if(m_sbsel == 4){
						// Berserk's values are percentages at the current and next level. For
						// example, cLv 2 gives 160 before and 170 after for all three rows.
						type_upgrade = (cLv < (define._hard == 0 ? 5 : 10)) ? 8 : 4;
						price = get_price(3000, 2700, cLv, 5);
						ne_atk1 = 150 + (cLv-1) * 10;
						ne_atk2 = 150 + (cLv) * 10;
						ne_hp1 = 150 + (cLv-1) * 10;
						ne_hp2 = 150 + (cLv) * 10;
						cGunAtk = 150 + (cLv-1) * 10;
						nGunAtk = 150 + (cLv) * 10;
				} else if(m_sbsel == 5){
						price = get_price(4500, 600, cLv, 10);
						ne_atk1 = get_pointtype2(200, 1.3f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(200, 1.3f, cLv+1, 1.1f, 10);
				} else if(m_sbsel == 6){
						type_upgrade = (cLv < (define._hard == 0 ? 5 : 10)) ? 1 : 4;
						price = get_price(10000, 3500, cLv, 5);
						ne_atk1 = get_pointtype2(6000, 1.2f, cLv, 1.1f, 5);
						ne_atk2 = get_pointtype2(6000, 1.2f, cLv+1, 1.1f, 5);
				} else if(m_sbsel == 7){
						type_upgrade = 6;
						picname = "alice_skill09_1";
						// A weapon shows no button while its second purchase waits for wave 30, or
						// once it is fully bought.
						if((define._alice_weapon_buy[0] == 100 && define._stageno < 29)
							 || define._alice_weapon_buy[0] == 200){
								type_upgrade = 4;
						}

						if(define._alice_weapon_buy[0] == 100 && define._stageno < 29){
							picname = "alice_skill11_0";
						} else if(define._alice_weapon_buy[0] == 200 
								|| (define._alice_weapon_buy[0] == 100 && define._stageno >= 29)) {
							picname = "alice_skill11_1";
						}
						
						// The first purchase costs 5000 and the second 25000.
						price = define._alice_weapon_buy[0] == 0 ? 5000 : 25000;
						if(define._alice_weapon_buy[0] >= 100){
								// Once the first purchase is made, string ids 47 and 22, which the
								// title and contents lookup below reads for item 7, are
								// overwritten with the next tier's text at 49 and 24. Item 8 does
								// the same with 48/23 from 50/25.
								define.Instance.set_string(47,
   					            define.Instance.get_string(49));
								
								define.Instance.set_string(22,
   					            define.Instance.get_string(24));
						}
				} else if(m_sbsel == 8){
						type_upgrade = 6;
						picname = "alice_skill10_1";
						if((define._alice_weapon_buy[1] == 100 && define._stageno < 29)
								|| define._alice_weapon_buy[1] == 200){
								type_upgrade = 4;
						}

						if(define._alice_weapon_buy[1] == 100 && define._stageno < 29){
							picname = "alice_skill12_0";
						} else if(define._alice_weapon_buy[1] == 200
								|| (define._alice_weapon_buy[1] == 100 && define._stageno >= 29)){
							picname = "alice_skill12_1";
						}

						price = define._alice_weapon_buy[1] == 0 ? 5000 : 25000;
						if(define._alice_weapon_buy[1] >= 100){
								define.Instance.set_string(48,
   					            define.Instance.get_string(50));

								define.Instance.set_string(23,
   					            define.Instance.get_string(25));
						}
				}

				// Only the confirm panel takes input while it is open. onClickExitUpgrade restores
				// panels 1 to 3 and 6.
				define.Instance.set_collider(m_panel[1].gameObject, false);
				define.Instance.set_collider(m_panel[6].gameObject, false);
				define.Instance.set_active_collider(m_panel[5].gameObject, true);
				
				string title = define.Instance.get_string(40+m_sbsel);
				string contents = define.Instance.get_string(15+m_sbsel);
		
				if(m_sbsel < 7){
						// The portrait is "alice_skillNN_" plus 1 when the skill has a level and 0
						// when not. For example, item 3 at level 0 gives "alice_skill03_0".
						set_upgradeconfirm_panel(type_upgrade, 
								string.Format("alice_skill{0:00}_", m_sbsel) + (cLv > 0 ? 1 : 0),
								title, 
								contents, 
								ne_hp1, ne_atk1, 
								ne_hp2, ne_atk2,
								define._alice_skillLv[m_sbsel], 
								define._alice_skillLv[m_sbsel]+1, 
								price,
								cGunAtk,
								nGunAtk);
				} else {
						set_upgradeconfirm_panel(type_upgrade, picname,
								title, 
								contents, 
								ne_hp1, ne_atk1, 
								ne_hp2, ne_atk2,
								0, 
								0, 
								price,
								cGunAtk,
								nGunAtk);
				}
		}

		/// <summary>
		/// Army version of the upgrade dialog. Army m_sbsel has portrait number m_sbsel+1, and the
		/// numbers below repeat the tables in set_army_panel.
		/// </summary>
		private void onClickArmyUpgrade(string type)
		{
				define.Instance.PlayWave(audio, m_snd[0]);
				
				string str = "butarmyitem";
				string numpart = type.TrimStart(str.ToCharArray());
				m_sbsel = int.Parse(numpart);
				
				string upgradenormal = define.Instance.get_namemode("alert_upgrade00");
				string upgradepress = define.Instance.get_namemode("alert_upgrade01");
				define.Instance.set_image_NGUIImageButton(m_upgradeconfirm_button, upgradenormal, upgradepress);
				
				int ne_hp1 = 0;
				int ne_atk1 = 0;
				int ne_hp2 = 0;
				int ne_atk2 = 0;
				int price = 0;
				
				int cLv = define._armyLv[m_sbsel];

				int type_upgrade = cLv < (define._hard == 0 ? 10 : 20) ? 2 : 4;

				if(m_sbsel == 0){
						price = get_price(50, 300, cLv, 10);
						ne_atk1 = get_pointtype2(4, 1.4f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(4, 1.4f, cLv+1, 1.1f, 10);
						ne_hp1 = get_pointtype2(35, 1.4f, cLv, 1.1f, 10);
						ne_hp2 = get_pointtype2(35, 1.4f, cLv+1, 1.1f, 10);
                }
                else if (m_sbsel == 1){
                    price = get_price(100, 350, cLv, 10);
                    ne_atk1 = get_pointtype2(5, 1.4f, cLv, 1.1f, 10);
                    ne_atk2 = get_pointtype2(5, 1.4f, cLv + 1, 1.1f, 10);
                    ne_hp1 = get_pointtype2(98, 1.4f, cLv, 1.1f, 10);
                    ne_hp2 = get_pointtype2(98, 1.4f, cLv + 1, 1.1f, 10);
                }
                else if (m_sbsel == 2){
                    price = get_price(220, 400, cLv, 10);
                    ne_atk1 = get_pointtype2(15, 1.4f, cLv, 1.1f, 10);
                    ne_atk2 = get_pointtype2(15, 1.4f, cLv + 1, 1.1f, 10);
                    ne_hp1 = get_pointtype2(46, 1.4f, cLv, 1.1f, 10);
                    ne_hp2 = get_pointtype2(46, 1.4f, cLv + 1, 1.1f, 10);
                }
				else if (m_sbsel == 3){
						cLv = define._armyLv[3];
						price = get_price(480, 450, cLv, 10);
						ne_atk1 = get_pointtype2(8, 1.35f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(8, 1.35f, cLv+1, 1.1f, 10);
						ne_hp1 = get_pointtype2(40, 1.35f, cLv, 1.1f, 10);
						ne_hp2 = get_pointtype2(40, 1.35f, cLv+1, 1.1f, 10);
				} else if(m_sbsel == 4){
						// Army 4 has a fixed level, so its dialog never shows a price or button.
						type_upgrade = 4;
				} else if(m_sbsel == 5){
						price = get_price(1250, 500, cLv, 10);
						ne_atk1 = get_pointtype2(9, 1.3f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(9, 1.3f, cLv+1, 1.1f, 10);
						ne_hp1 = get_pointtype2(540, 1.3f, cLv, 1.1f, 10);
						ne_hp2 = get_pointtype2(540, 1.3f, cLv+1, 1.1f, 10);
				} else if(m_sbsel == 6){
						// Army 6 uses mode 3, which shows the care icon in place of attack.
						type_upgrade = cLv < (define._hard == 0 ? 10 : 20) ? 3 : 4;
						price = get_price(1980, 600, cLv, 10);
						ne_atk1 = get_pointtype2(30, 1.3f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(30, 1.3f, cLv+1, 1.1f, 10);
						ne_hp1 = get_pointtype2(90, 1.3f, cLv, 1.1f, 10);
						ne_hp2 = get_pointtype2(90, 1.3f, cLv+1, 1.1f, 10);
				} else if(m_sbsel == 7){
						price = get_price(4200, 600, cLv, 10);
						ne_atk1 = get_pointtype2(35, 1.27f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(35, 1.27f, cLv+1, 1.1f, 10);
						ne_hp1 = get_pointtype2(2350, 1.27f, cLv, 1.1f, 10);
						ne_hp2 = get_pointtype2(2350, 1.27f, cLv+1, 1.1f, 10);
				} else if(m_sbsel == 8){
						price = get_price(3700, 550, cLv, 10);
						ne_atk1 = get_pointtype2(160, 1.2f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(160, 1.2f, cLv + 1, 1.1f, 10);
						ne_hp1 = get_pointtype2(450, 1.2f, cLv, 1.1f, 10);
						ne_hp2 = get_pointtype2(450, 1.2f, cLv + 1, 1.1f, 10);
				} else if(m_sbsel == 9){
						price = get_price(5300, 600, cLv, 10);
						ne_atk1 = get_pointtype2(270, 1.1f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(270, 1.1f, cLv+1, 1.1f, 10);
						ne_hp1 = get_pointtype2(1897, 1.1f, cLv, 1.1f, 10);
						ne_hp2 = get_pointtype2(1897, 1.1f, cLv+1, 1.1f, 10);
				}
				define.Instance.set_collider(m_panel[2].gameObject, false);
				define.Instance.set_collider(m_panel[6].gameObject, false);
				define.Instance.set_active_collider(m_panel[5].gameObject, true);
				
				string title = define.Instance.get_string(51+m_sbsel);
				string contents = define.Instance.get_string(26+m_sbsel);
				
				// The portrait suffix is 2 for an unlocked army and 1 for a locked one, the same
				// sprites set_army_panel uses.
				set_upgradeconfirm_panel(type_upgrade, 
						string.Format("army{0:00}_", m_sbsel+1) + (cLv > 0 ? 2 : 1),
 						title, 
						contents, 
						ne_hp1, ne_atk1, 
						ne_hp2, ne_atk2,
						cLv, 
						cLv+1, 
						price,
						0,
						0);
		}

		/// <summary>
		/// Headquarters version. Marching and cannon open as a purchase (mode 6) at level 0 once
		/// their wave is reached, and as a normal upgrade above 0.
		/// </summary>
		private void onClickHeadUpgrade(string type)
		{
				define.Instance.PlayWave(audio, m_snd[0]);
				
				int stage = define._stageno+1;
				string str = "butheaditem";
				string numpart = type.TrimStart(str.ToCharArray());
				m_sbsel = int.Parse(numpart);
				
				string upgradenormal = define.Instance.get_namemode("alert_upgrade00");
				string upgradepress = define.Instance.get_namemode("alert_upgrade01");
				define.Instance.set_image_NGUIImageButton(m_upgradeconfirm_button, upgradenormal, upgradepress);
				
				string picname = string.Empty;
				int ne_hp1 = 0;
				int ne_atk1 = 0;
				int ne_hp2 = 0;
				int ne_atk2 = 0;
				int price = 0;
				
				int cLv = define._headLv[m_sbsel];
				
				int type_upgrade = 1;

				if(m_sbsel == 0){
						 // The headquarters item shows HP only (mode 5), priced from
						 // get_priceHouse by the current level.
						 type_upgrade = cLv < (define._hard == 0 ? 4 : 5) ? 5 : 4;
						 picname = "head_skill00_1";
						 price = get_priceHouse(cLv);
						 ne_hp1 = get_pointHead(cLv);
						 ne_hp2 = get_pointHead(cLv+1);
				} else if(m_sbsel == 1){
						if(cLv >= (define._hard == 0 ? 10 : 20)){
								type_upgrade = 4;
						} else if(cLv == 0 && stage < 7){
								type_upgrade = 4;
						} else if(cLv == 0 && stage >= 7){
								type_upgrade = 6;
						} else if(cLv > 0 && stage >= 7){
								type_upgrade = 1;
						}
						picname = "head_skill01_1";
						price = (cLv == 0) ? 300 : get_price(750, 450, cLv, 10);
						ne_atk1 = get_pointtype2(4, 1.4f, cLv, 1.1f, 10);
						ne_atk2 = get_pointtype2(4, 1.4f, cLv+1, 1.1f, 10);
						
				} else if(m_sbsel == 2){
						if(cLv >= (define._hard == 0 ? 3 : 6)){
								type_upgrade = 4;
						} else if(cLv == 0 && stage < 21){
								type_upgrade = 4;
						} else if(cLv == 0 && stage >= 21){
								type_upgrade = 6;
						} else if(cLv > 0 && stage >= 21){
								type_upgrade = 1;
						}
						picname = "head_skill02_1";
						// The first cannon purchase costs 9000, and later levels use
						// get_pricecannon.
						price = (cLv == 0) ? 9000 : get_pricecannon(cLv);
						ne_atk1 = get_pointtype2(100, 1.4f, cLv, 1.1f, 3);
						ne_atk2 = get_pointtype2(100, 1.4f, cLv+1, 1.1f, 3);
				} else if(m_sbsel == 3){
						// Mode 7 shows the button without stat rows. At level 0,
						// set_upgradeconfirm_panel turns it into mode 4, so a locked item cannot
						// be bought here.
						type_upgrade = cLv < 3 ? 7 : 4;
						picname = "head_skill03_1";
						price = get_priceobn(cLv);
				}
				define.Instance.set_collider(m_panel[3].gameObject, false);
				define.Instance.set_collider(m_panel[6].gameObject, false);
				define.Instance.set_active_collider(m_panel[5].gameObject, true);
				
				string title = define.Instance.get_string(61+m_sbsel);
				string contents = define.Instance.get_string(36+m_sbsel);
				
				set_upgradeconfirm_panel(type_upgrade, 
						picname,
						title, 
						contents, 
						ne_hp1, ne_atk1, 
						ne_hp2, ne_atk2,
						cLv, 
						cLv+1, 
						price,
						0,
						0);
		}

		/// <summary>
		/// Shows every stat row, icon, mark and the button again. set_upgradeconfirm_panel only
		/// hides these, so they must be restored before the panel is used for another item.
		/// </summary>
		private void upgradepanel_orign_set()
		{
				NGUITools.SetActive(m_upgradeconfirm_button.gameObject, true);

				m_upgradeconfirm_icons[0].gameObject.SetActive(true);
				m_upgradeconfirm_icons[1].gameObject.SetActive(true);
				m_upgradeconfirm_icons[2].gameObject.SetActive(true);
				m_upgradeconfirm_mark[0].gameObject.SetActive(true);
				m_upgradeconfirm_mark[1].gameObject.SetActive(true);
				m_upgradeconfirm_mark[2].gameObject.SetActive(true);
				m_upgradeconfirm_Before[0].gameObject.SetActive(true);
				m_upgradeconfirm_After[0].gameObject.SetActive(true);
				m_upgradeconfirm_Before[1].gameObject.SetActive(true);
				m_upgradeconfirm_After[1].gameObject.SetActive(true);
				m_upgradeconfirm_Before[2].gameObject.SetActive(true);
				m_upgradeconfirm_After[2].gameObject.SetActive(true);
		}

		private void onClickBackRoom()
		{
				define.Instance.PlayWave(audio, m_snd[0]);
				
				// Fades to black over 1.5 seconds out and in, loading scene index 8 in pad mode
				// and 1 otherwise.
				AutoFade.LoadLevel(define.Instance.isPadMode() ? 8 : 1, 1.5f, 1.5f, Color.black);
		}

		/// <summary>
		/// Moves from the room to the army and skill selection panel, hiding the coin total and
		/// disabling the main panel's input, then fills the selection widgets from define.
		/// </summary>
		private void onClickNextSelectArmySkill()
		{
				NGUITools.SetActive(m_panelTotalgold.gameObject, false);
				define.Instance.PlayWave(audio, m_snd[0]);

				define.Instance.set_active_collider(m_panel[4].gameObject, true);
				define.Instance.set_collider(m_panel[0].gameObject, false);
				define.Instance.set_active_collider(m_panel[6].gameObject, false);
				
				set_select_army_skill_panel();
		}

		private void onClickExitUpgradePanel()
		{
				define.Instance.PlayWave(audio, m_snd[0]);
				
				// Closes every panel from index 1 up, which includes selection, confirm and shop,
				// and gives input back to the main panel.
				for(int i = 1; i != m_panel.Length; ++i)
				{
						define.Instance.set_active_collider(m_panel[i].gameObject, false);
				}
				
				define.Instance.set_collider(m_panel[0].gameObject, true);
				define.Instance.set_active_collider(m_panel[6].gameObject, false);
		}

		/// <summary>
		/// Opens the coin shop over whatever is open. Each active panel from index 1 loses input,
		/// and onClickExitCash gives it back to the same set.
		/// </summary>
		private void onClickBuyCoin()
		{
				define.Instance.PlayWave(audio, m_snd[0]);
				
				for(int i = 1; i != m_panel.Length; ++i){
						if(m_panel[i].gameObject.activeSelf)
						{
								define.Instance.set_collider(m_panel[i].gameObject, false);
						}
				}
				
				define.Instance.set_active_collider(m_panel[7].gameObject, true);
		}

		private void onClickBackSelect()
		{
				NGUITools.SetActive(m_panelTotalgold.gameObject, true);
				define.Instance.PlayWave(audio, m_snd[0]);
		
				define.Instance.set_active_collider(m_panel[4].gameObject, false);
				define.Instance.set_collider(m_panel[0].gameObject, true);
				define.Instance.set_active_collider(m_panel[6].gameObject, false);
		}

		/// <summary>
		/// Closes the confirm panel. It resets the stat rows and gives input back to whichever of
		/// panels 1 to 3 is active, plus panel 6.
		/// </summary>
		private void onClickExitUpgrade()
		{
				upgradepanel_orign_set();

				define.Instance.PlayWave(audio, m_snd[0]);
		
				for(int i = 1; i != 4; ++i)
				{
						if( m_panel[i].gameObject.activeSelf){
								define.Instance.set_collider(m_panel[i].gameObject, true);
						}
				}

				define.Instance.set_collider(m_panel[6].gameObject, true);
				define.Instance.set_active_collider(m_panel[5].gameObject, false);
		}

		/// <summary>
		/// Fills the confirm panel. `type` picks which stat rows are shown, using the mode numbers
		/// listed in onClickAliceUpgrade.
		/// </summary>
		private void set_upgradeconfirm_panel(int type, string portrait, string title, string contents,
				int chp, int catk, int nhp, int natk, int cLv, int nLv, int price, int cGunAtk, int nGunAtk)
		{
				// Anything other than a purchase at level 0 is treated as unavailable, which hides
				// stats, price and button.
				if(type != 6 && cLv == 0){
						type = 4;
				}

				m_upgradeconfirm_portrait.gameObject.SetActive(true);
				m_upgradeconfirm_title.gameObject.SetActive(true);
				m_upgradeconfirm_contents.gameObject.SetActive(true);
				m_upgradeconfirm_LvBefore.gameObject.SetActive(true);
				m_upgradeconfirm_LvAfter.gameObject.SetActive(true);
				m_upgradeconfirm_price.gameObject.SetActive(true);
				m_upgradeconfirm_portrait.spriteName = define.Instance.get_namemode(portrait);
				m_upgradeconfirm_title.Text = title;
				m_upgradeconfirm_contents.Text = contents;
				m_upgradeconfirm_LvBefore.text = string.Format("Lv{0}", cLv);
				m_upgradeconfirm_LvAfter.text = string.Format("Lv{0}", nLv);
				m_upgradeconfirm_price.text = string.Format("{0}", price);
				// Level labels are hidden for purchases and for level 0.
				m_upgradeconfirm_LvBefore.gameObject.SetActive(type != 6 && cLv > 0 ? true : false);
				m_upgradeconfirm_LvAfter.gameObject.SetActive(type != 6 && cLv > 0 && nLv > 0 ? true : false);
				if(type == 0 || type == 8) {
						m_upgradeconfirm_icons[0].spriteName = define.Instance.get_namemode("alert_att");
						m_upgradeconfirm_icons[1].spriteName = define.Instance.get_namemode("alert_att01");
						m_upgradeconfirm_icons[2].spriteName = define.Instance.get_namemode("alert_hart");
						m_upgradeconfirm_Before[0].text = string.Format("{0}", catk);
						m_upgradeconfirm_After[0].text = string.Format("{0}", natk);
						m_upgradeconfirm_Before[1].text = string.Format("{0}", cGunAtk);
						m_upgradeconfirm_After[1].text = string.Format("{0}", nGunAtk);
						m_upgradeconfirm_Before[2].text = string.Format("{0}", chp);
						m_upgradeconfirm_After[2].text = string.Format("{0}", nhp);

						// Berserk's values are percentages, so all six labels get a "%" suffix.
						if(type == 8){
								m_upgradeconfirm_Before[0].text += "%";
								m_upgradeconfirm_After[0].text += "%";
								m_upgradeconfirm_Before[1].text += "%";
								m_upgradeconfirm_After[1].text += "%";
								m_upgradeconfirm_Before[2].text += "%";
								m_upgradeconfirm_After[2].text += "%";
						}
				} else if (type == 1 || type == 5) {
						// The single-row modes differ only in icon and source: mode 1 shows attack
						// from catk/natk, and mode 5 shows HP from chp/nhp.
						m_upgradeconfirm_icons[0].spriteName = define.Instance.get_namemode(type == 1 ? "alert_att" : "alert_hart");
						m_upgradeconfirm_icons[1].gameObject.SetActive(false);
						m_upgradeconfirm_icons[2].gameObject.SetActive(false);
						m_upgradeconfirm_mark[1].gameObject.SetActive(false);
						m_upgradeconfirm_mark[2].gameObject.SetActive(false);
						m_upgradeconfirm_Before[0].text = string.Format("{0}", type == 1 ? catk : chp);
						m_upgradeconfirm_After[0].text = string.Format("{0}", type == 1 ? natk : nhp);
						m_upgradeconfirm_Before[1].gameObject.SetActive(false);
						m_upgradeconfirm_After[1].gameObject.SetActive(false);
						m_upgradeconfirm_Before[2].gameObject.SetActive(false);
						m_upgradeconfirm_After[2].gameObject.SetActive(false);
				} else if (type == 2 || type == 3) {
						m_upgradeconfirm_icons[0].spriteName = define.Instance.get_namemode(type == 3 ? "alert_care" : "alert_att");
						m_upgradeconfirm_icons[1].spriteName = define.Instance.get_namemode("alert_hart");
						m_upgradeconfirm_icons[2].gameObject.SetActive(false);
						m_upgradeconfirm_mark[2].gameObject.SetActive(false);
						m_upgradeconfirm_Before[0].text = string.Format("{0}", catk);
						m_upgradeconfirm_After[0].text = string.Format("{0}", natk);
						m_upgradeconfirm_Before[1].text = string.Format("{0}", chp);
						m_upgradeconfirm_After[1].text = string.Format("{0}", nhp);
						m_upgradeconfirm_Before[2].gameObject.SetActive(false);
						m_upgradeconfirm_After[2].gameObject.SetActive(false);
				} else if(type == 4) {
						m_upgradeconfirm_icons[0].gameObject.SetActive(false);
						m_upgradeconfirm_icons[1].gameObject.SetActive(false);
						m_upgradeconfirm_icons[2].gameObject.SetActive(false);
						m_upgradeconfirm_mark[0].gameObject.SetActive(false);
						m_upgradeconfirm_mark[1].gameObject.SetActive(false);
						m_upgradeconfirm_mark[2].gameObject.SetActive(false);
						m_upgradeconfirm_Before[0].gameObject.SetActive(false);
						m_upgradeconfirm_After[0].gameObject.SetActive(false);
						m_upgradeconfirm_Before[1].gameObject.SetActive(false);
						m_upgradeconfirm_After[1].gameObject.SetActive(false);
						m_upgradeconfirm_Before[2].gameObject.SetActive(false);
						m_upgradeconfirm_After[2].gameObject.SetActive(false);
						m_upgradeconfirm_LvBefore.gameObject.SetActive(false);
						m_upgradeconfirm_LvAfter.gameObject.SetActive(false);
						m_upgradeconfirm_price.gameObject.SetActive(false);
						NGUITools.SetActive(m_upgradeconfirm_button.gameObject, false);
				} else if(type == 6 || type == 7){
						NGUITools.SetActive(m_upgradeconfirm_button.gameObject, true);
						// The button sprite is switched to "buy" only for mode 6. Mode 7 keeps the
						// "upgrade" sprite each handler set before calling.
						if(type == 6){
								string buynormal = define.Instance.get_namemode("alert_buy00");
								string buypress = define.Instance.get_namemode("alert_buy01");
								define.Instance.set_image_NGUIImageButton(m_upgradeconfirm_button, buynormal, buypress);
						}

						m_upgradeconfirm_icons[0].gameObject.SetActive(false);
						m_upgradeconfirm_icons[1].gameObject.SetActive(false);
						m_upgradeconfirm_icons[2].gameObject.SetActive(false);
						m_upgradeconfirm_mark[0].gameObject.SetActive(false);
						m_upgradeconfirm_mark[1].gameObject.SetActive(false);
						m_upgradeconfirm_mark[2].gameObject.SetActive(false);
						m_upgradeconfirm_Before[0].gameObject.SetActive(false);
						m_upgradeconfirm_After[0].gameObject.SetActive(false);
						m_upgradeconfirm_Before[1].gameObject.SetActive(false);
						m_upgradeconfirm_After[1].gameObject.SetActive(false);
						m_upgradeconfirm_Before[2].gameObject.SetActive(false);
						m_upgradeconfirm_After[2].gameObject.SetActive(false);
				}
		}

		/// <summary>
		/// Applies the upgrade shown in the confirm panel. The price is read back from its label,
		/// so the label must hold a plain integer as written by set_upgradeconfirm_panel, and
		/// m_sbsel must be from the latest upgrade click.
		/// </summary>
		private void onClickUpgradeOK()
		{
				int price = int.Parse(m_upgradeconfirm_price.text);
				// When coins are short, only the fail sound plays and the dialog stays open.
				if(define._coin < price)
				{
						define.Instance.PlayWave(audio, m_snd[2]);
						Debug.Log("Not enough money!");
						return;
				}
				
				define._coin -= price;
				
				// The active upgrade panel decides which level array m_sbsel indexes: 1 means
				// Alice, 2 means army and 3 means headquarters.
				if(m_panel[1].gameObject.activeSelf)
				{
						if(m_sbsel == 0){
								define._alice_skillLv[m_sbsel] ++;
								// Alice's base stats are copied from the "after" labels. Mode 0
								// wrote attack, gun attack and HP into rows 0, 1 and 2, so those
								// rows must keep that order.
								define._satk = int.Parse(m_upgradeconfirm_After[0].text);
								define._gatk = int.Parse(m_upgradeconfirm_After[1].text);
								define._mhp = int.Parse(m_upgradeconfirm_After[2].text);
						}
						else if(m_sbsel == 7){
								// Weapon state goes from 0 to 100, and from 100 to 200.
								define._alice_weapon_buy[0] = define._alice_weapon_buy[0] == 100 ? 200 : 100;
						} else if(m_sbsel == 8){
								define._alice_weapon_buy[1] = define._alice_weapon_buy[1] == 100 ? 200 : 100;
						} else {
								define._alice_skillLv[m_sbsel] ++;
						}
						
						set_alice_panel();
				}
				else if(m_panel[2].gameObject.activeSelf)
				{
						define._armyLv[m_sbsel] ++;
						
						set_army_panel();
				}
				else if(m_panel[3].gameObject.activeSelf)
				{
						// Buying marching or cannon at level 0 also goes through this increment,
						// to level 1.
						define._headLv[m_sbsel] ++;
						
						set_headquarter_panel();
				}

				define.Instance.save_information();
				m_labelTotalGold.text = string.Format("{0}", define._coin);
				
				define.Instance.PlayWave(audio, m_snd[1]);
		
				// Closes the dialog and restores input. onClickExitUpgrade plays its own click
				// after the success sound.
				onClickExitUpgrade();
		}

		/// <summary>
		/// Needs at least one chosen army. It saves the selection and fades into scene index 12 in
		/// pad mode and 3 otherwise.
		/// </summary>
		private void onClickNextGoBattle()
		{
				int total_selected_army = 0;
				for(int i = 0; i != 5; ++i){
						if(define._selected_army[i] > 0){
								total_selected_army ++;
						}
				}
				if(total_selected_army < 1){
						return;
				}

				define.Instance.PlayWave(audio, m_snd[0]);
				define.Instance.save_information();
				
				AutoFade.Instance.start_loading();
				AutoFade.LoadLevel(define.Instance.isPadMode() ? 12 : 3, 1.5f, 1.5f, Color.black);
		}

		/// <summary>
		/// Coin packs by index 0 to 4. The amounts in cashs match those credited in
		/// success_purchase for the same product index.
		/// </summary>
		private void onClickCash(string type)
		{
				string str = "butCash";
				string numpart = type.TrimStart(str.ToCharArray());
				
				int idx = int.Parse(numpart);
				
				int[] cashs = {10000, 25000, 80000, 200000, 750000};
				
				// In debug mode the coins are granted straight away and saved without going
				// through the store.
				if(define.debug)
				{
						define.Instance.PlayWave(audio, m_snd[1]);
						define._coin += cashs[idx];
				
						m_labelTotalGold.text = string.Empty + define._coin;
						
						define.Instance.save_information();
						onClickExitCash();
						return;
				}
				// Shop input is disabled while the store purchase is in progress.
				// remove_loadingbar and onClickExitCash give it back.
				define.Instance.set_collider(m_panel[7].gameObject, false);
				switch(idx)
				{
				case 0:
						GoogleIAB.purchaseProduct("bagold0000");
						break;
				case 1:
						GoogleIAB.purchaseProduct("bagold0001");
						break;
				case 2:
						GoogleIAB.purchaseProduct("bagold0002");
						break;
				case 3:
						GoogleIAB.purchaseProduct("bagold0003");
						break;
				case 4:
						GoogleIAB.purchaseProduct("bagold0004");
						break;
				}
		}
		private void remove_loadingbar()
		{
				if(m_loading != null){
						DestroyImmediate(m_loading);
						m_loading = null;
				}
				
				define.Instance.set_collider(m_panel[7].gameObject, true);
		}

		/// <summary>
		/// Any failure just closes the shop, and the message is not used.
		/// </summary>
		private void failed_purchase(string message)
		{
				onClickExitCash();
		}
		
		private void success_purchase(GooglePurchase info)
		{
				define.Instance.PlayWave(audio, m_snd[2]);
				
				// Each product id adds a fixed amount. An id that matches none adds nothing, but
				// _ispurchase is still set and progress saved.
				if(info.productId.CompareTo("bagold0000") == 0) {
						define._coin += 10000;
				} else if(info.productId.CompareTo("bagold0001") == 0) {
						define._coin += 25000;
				} else if(info.productId.CompareTo("bagold0002") == 0) {
						define._coin += 80000;
				} else if(info.productId.CompareTo("bagold0003") == 0) {
						define._coin += 200000;
				} else if(info.productId.CompareTo("bagold0004") == 0) {
						define._coin += 750000;
				}
				define._ispurchase = 1;

				define.Instance.PlayWave(audio, m_snd[1]);
				m_labelTotalGold.text = string.Empty + define._coin;

				define.Instance.save_information();
				onClickExitCash();
		}

		/// <summary>
		/// Gives input back to every active panel from index 1 and closes the shop, reversing
		/// onClickBuyCoin.
		/// </summary>
		private void onClickExitCash()
		{
				define.Instance.PlayWave(audio, m_snd[0]);
				
				for(int i = 1; i != m_panel.Length; ++i)
				{
						if(m_panel[i].gameObject.activeSelf)
						{
								define.Instance.set_collider(m_panel[i].gameObject, true);
						}
				}
				
				define.Instance.set_active_collider(m_panel[7].gameObject, false);
		}

		/// <summary>
		/// Hides the unlock notice and enables the room UI colliders that show_notify_newtool
		/// disabled.
		/// </summary>
		private void onClickNotifyNewTool()
		{
			define.Instance.PlayWave(audio, m_snd[0]);
			NGUITools.SetActive(m_notify, false);

			GameObject room_ui = GameObject.Find("UI - Room");
			if(room_ui != null){
				define.Instance.set_collider(room_ui, true);
			}
		}

		public override void GUIGameEndMode_Destory()
		{
		}

		/// <summary>
		/// The main panel accepts input once the scene fade finishes.
		/// </summary>
		public override void did_fade_end ()
		{
				define.Instance.set_collider(m_panel[0].gameObject, true);
		}

		/// <summary>
		/// Dispatches by button name. The four if-chains are independent, so a name is tested
		/// against every chain, and Contains matches substrings. A new button name must not contain
		/// an existing name, or more than one handler could run.
		/// </summary>
		private void OnClickButtonUp(string type)
		{
				if(type.Contains("butShowUpgradePanel"))
				{
						onClickShowUpgrade(type);
				}
				else if(type.CompareTo("butBackRoom") == 0)
				{
						onClickBackRoom();
				}
				else if(type.CompareTo("butNextSelectArmy") == 0)
				{
						onClickNextSelectArmySkill();
				}
				else if(type.CompareTo("butExitUpgradePanel") == 0)
				{
						onClickExitUpgradePanel();
				}
				else if(type.CompareTo("butBuyCoin") == 0)
			{
					onClickBuyCoin();
				}
				else if(type.CompareTo("butBackSelect") == 0)
			{
					onClickBackSelect();
				}

				// Upgrade item buttons carry their index as a trailing number, for example
				// "butaliceitem3", parsed by each handler.
				if(type.Contains("butaliceitem"))
				{
						onClickAliceUpgrade(type);
				}
				else if(type.CompareTo("butUpgradeExit") == 0)
				{
						onClickExitUpgrade();
				}

				if(type.Contains("butarmyitem"))
				{
						onClickArmyUpgrade(type);
				}

				if(type.Contains("butheaditem"))
				{
						onClickHeadUpgrade(type);
				}
				else if(type.CompareTo("butUpgradeOK") == 0)
				{
						onClickUpgradeOK();
				}
				else if(type.Contains("butCurArmy"))
				{
						onClickSelectArmyCancel(type);
				}
				else if(type.Contains("butSelectArmy"))
				{
						onClickSelectArmy(type);
				}
				else if(type.Contains("butCurSkill"))
				{
						onClickSelectSkillCancel(type);
				}
				else if(type.Contains("butSelectSkill"))
				{
						onClickSelectSkill(type);
				}
				else if(type.CompareTo("onClickNextGoBattle") == 0)
				{
						onClickNextGoBattle();
				}
				else if(type.Contains("butCash"))
				{
						 onClickCash(type);
				}
				else if(type.CompareTo("butExitCash") == 0)
				{
						onClickExitCash();
				}
			else if(type.CompareTo("butNotifyOK") == 0)
			{
				onClickNotifyNewTool();
			}
				
		}

		private void OnClickButtonDown(string type)
		{
		}

		private void OnActivate(UICheckbox check) 
		{
		}
}
