/*
 * Runs a block-building editor and its play mode. The string field state is the mode switch.
 * Update routes mouse or touch raycasts by it: placing or removing blocks, marking one for
 * deletion, picking a camera target or a moving part. Most public UI handlers act only in one
 * state and then set another. Awake resolves GUI objects by tag and child path, then CreateButtons
 * builds the part palette and loads the temp autosave. Saves store each block's name, device id,
 * local position and Euler angles in a machine object written with BinaryFormatter, and Loading
 * rebuilds blocks from one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


public class constructor : MonoBehaviour 
{
	/// <summary>
	/// Mode switch read by Update and by most handlers. The starting value "null" matches no
	/// branch, so input is ignored until Loading, started from CreateButtons, sets "constructor"
	/// (RateGameQ may then set "rate_q").
	/// </summary>
	private string state = "null";

    /// <summary>
    /// Parallel per-block buffers filled by SaveCar. Slot i of every array describes the same
    /// block, and SaveCar copies them into a machine object.
    /// </summary>
    private int obj_count;

	public string[] object_tupe;
    public string[] device_ids;
    private float[] obj_pos_x;
	private float[] obj_pos_y;
	private float[] obj_pos_z;
	private float[] obj_rot_x;
	private float[] obj_rot_y;
	private float[] obj_rot_z;

    private Motor[] keys;

	public Transform[] all_transforms;
	
	/// <summary>
	/// Running write index for SaveCar's loop. SaveCar sets it back to 0 afterwards, so each save
	/// starts filling at slot 0.
	/// </summary>
	public int id;
    public int[] ids;
    public int[] chaild_of;


	private Vector3 touch_pos;
	private Camera cam;
	private Ray ray;
	private RaycastHit hit;

	
	public GameObject obj;
	public GameObject obj_priwiev;
	public GameObject[] objs;
	private bool can_build;
	public GameObject root_obj;
	
	private Rigidbody root_body;
	private GameObject temp_hit_obj;
	/// <summary>
	/// Shared scratch reference: the preview that Create turns into a block, the block marked in
	/// destroy mode, the part edited in config mode, and briefly each new palette button in
	/// CreateButtons and each block in Loading. Several handlers destroy it or set it to null when
	/// the mode changes.
	/// </summary>
	public GameObject temp_obj;
	private Rigidbody temp_body;
	private HingeJoint temp_joint;

	/// <summary>
	/// Set from outside through CanCreate and cleared after each Create and by StartGame, so one
	/// grant allows one placement.
	/// </summary>
	private bool can_create;

    /// <summary>
    /// Rotation of the preview after the last rotate, rotate_ten or Create.
    /// </summary>
    private Quaternion inst_rotation;

    //构造工具变量声明 结束

    //GUI对象变量

    private GameObject root_gui;
	private Image obj_image;
	private RectTransform constructor_gui;
	private Text build_del_text;
	private Text button_state_text;
	private RectTransform game_gui;
	/// <summary>
	/// Indexes into local.language that GetText turns into the captions used by destr and
	/// RecenterCamera.
	/// </summary>
	public int share_text_id = 3;
	public int build_text_id = 1;
	public int destroy_text_id = 2;
	public int building_text_id = 24;
	public int destroing_text_id = 25;
	public int zooming_id = 26;
	public int back_text_id = 27;

	private RectTransform mes;

	private Image eraseing_building_ico;
	private Image erase_build_ico;

	public Sprite erasing_ico;
	public Sprite building_ico;
	public Sprite erase_ico;
	public Sprite build_ico;

	private bool rool_wheel;
	private bool t_left;
	private bool t_right;

	//GUI переменные объявление по маленьку

	//проектирование объявление по маленьку

	private Renderer[] renders;
	/// <summary>
	/// Colour of the first renderer of the block marked for deletion, recorded before it is painted
	/// red; ClearPaint writes it back.
	/// </summary>
	private Color startColor;
	
	public GameObject button_example;
	private RectTransform buttons_area;
	public RectTransform[] all_categories;
	private Animator buttons_anim;
	private int area_size;
	private Vector2 temp_size;
	private float temp_button_size;

	private GameObject scroll;

	//проектирование объявление по маленьку

	//загрузка и сохранение объевление по маленьку

	private RectTransform save_gui;
	/// <summary>
	/// Save name shared by EnterEnded, CaptureScren and SaveCar; StartGame sets it to "temp" for
	/// the autosave.
	/// </summary>
	private string car_name;

	private InputField input;

	//загрузка и сохранение объевление по маленьку

	//меню загрузки объявление по маленьку

	private RectTransform load_gui;
	public GameObject load_button;
	
	private RectTransform buttons_scroll;
	private string file_for_load;
	
	private GameObject load_temp_button;

	private GameObject orbit_cam;
	private GameObject recenter_button;
	private Text recenter_button_text;
	private GameObject recenter_help;
	private GameObject help_q_winndow;
	private GameObject load_mech_error;
	//GUI对象变量
	
	//Прочее объявленея переменные

	private int gold;
	/// <summary>
	/// Purchase in progress between Changeobj and TrueBayItem: the price, the palette prefab and
	/// the button whose lock overlay is removed on success. gold is a cached copy of the "money"
	/// PlayerPrefs value, refreshed by UpdateMoney, and TrueBayItem compares prices against that
	/// cache.
	/// </summary>
	private int temp_cost;
	private GameObject temp_bay_item;
	private GameObject temp_button_for_bay;
	private Text gold_vis;
	private GameObject bay_item_window;
	private GameObject no_money_window;
	private GameObject shop_window;
	private GameObject billing;

    private AudioSource aud;
    public AudioClip start_sound;

    private localise local;

    private string share_text;
    private string build_text;
    private string destroy_text;
    private string building_text;
    private string destroing_text;

    private string zooming_text;
    private string back_text;

	//Прочее объявленея переменные

	//меню объявление по маленьку

	private GameObject menu;

	private GameObject play_button;
	private GameObject rot_button;
	private GameObject rot_ten_button;
	private GameObject cos_conrol_button;
	private GameObject menu_button;
	private GameObject del_help;

	//меню объявление по маленьку

	//firebase объявление по маленьку

	private GameObject firebase_manager;
	/// <summary>
	/// Set by Save and consumed once by SaveCar, which then forwards the save name to the object
	/// tagged firebase.
	/// </summary>
	private bool send_to_base;

	//firebase объявление по маленьку

	private GameObject money_effect;
	
	private GameObject analit;
	
	//Offer
	
	private GameObject offer_window;
	private Text offet_cost;
	
	private string offer_cost_string;

	//Offer
	
	//Настройка сложных деталей


	private GameObject config_window;
	private GameObject config_chose_obj;
	private GameObject config_timing_window;

	public GameObject config_button;
    

    private RectTransform config_buttons_root;

	//Настройка сложных деталей

	//Удалить всё объявление по маленьку и очистка результатов

	private GameObject delete_all_q;
	private GameObject delete_all_button;

	//Удалить всё результатов

	private string device_id;

	private GameObject build_natification;
	private GameObject send_ban_natification;


	private GameObject sender_input_window;
	private GameObject blocks_cound_natification_window;

	private GameObject thanks_window;

	private GameObject sender_nick;

	private GameObject rate_q_window;

	/// <summary>
	/// Editor click test: the mouse position of the previous frame, and whether the current press
	/// has stayed still enough to count as a click.
	/// </summary>
	private Vector3 last_pos_for_delta;
	private bool can_inst;

	private GameObject notes_window;

	private GameObject tips_helps;
	private int cur_tip_index;
	private GameObject next_tip_button;
	private GameObject prev_tip_button;

	/// <summary>
	/// Copies captions out of local.language after a 0.1 s wait. Until then the caption fields are
	/// null, and RecenterCamera and destr assign them to Text labels as they are.
	/// </summary>
	private IEnumerator GetText(){
		yield return new WaitForSeconds (0.1f);

		share_text = local.language[share_text_id];
		build_text = local.language[build_text_id];
		destroy_text = local.language[destroy_text_id];
		building_text = local.language[building_text_id];
		destroing_text = local.language[destroing_text_id];
		zooming_text = local.language[zooming_id];
		back_text = local.language[back_text_id];
	}

	public void QuitGame(){
		Application.Quit ();
	}
    
    /// <summary>
    /// Resolves every GUI element by a fixed path under the object tagged GUI. If an element is
    /// renamed or moved in the hierarchy, Find returns null and the chained call throws, which
    /// stops Awake before the later lookups.
    /// </summary>
    void Awake (){

		device_id = SystemInfo.deviceUniqueIdentifier;

        analit = GameObject.FindGameObjectWithTag("analit");

        local = GameObject.FindGameObjectWithTag("localize").GetComponent<localise>();

        // The captions come from a coroutine, so they are not yet set when Awake returns.
        StartCoroutine("GetText");

        aud = GetComponent<AudioSource>();

        orbit_cam = GameObject.FindGameObjectWithTag("orbit_cam");

		// The component sits on a Camera, and every raycast in Update is cast from it.
		cam = GetComponent<Camera> ();
		billing = GameObject.FindGameObjectWithTag ("billing");
		
		root_gui = GameObject.FindGameObjectWithTag ("GUI");


        firebase_manager = GameObject.FindGameObjectWithTag("firebase");
        
		
		help_q_winndow = root_gui.transform.Find("help_q").gameObject;
		
		recenter_button = root_gui.transform.Find ("recenter").gameObject;
        
		recenter_button_text = root_gui.transform.Find ("recenter/Text").GetComponent<Text> ();
		recenter_help = root_gui.transform.Find ("recenter_help").gameObject;
        
		obj_image = root_gui.transform.Find ("constructor/obj_img").GetComponent<Image> ();
      
		constructor_gui = root_gui.transform.Find ("constructor").GetComponent<RectTransform> ();
		
		build_del_text = constructor_gui.Find ("build/Text").GetComponent<Text> ();
		button_state_text = constructor_gui.Find ("destroy/Text").GetComponent<Text> ();

		eraseing_building_ico = constructor_gui.Find ("destroy/Image").GetComponent<Image> ();
		erase_build_ico = constructor_gui.Find ("build/Image").GetComponent<Image> ();

		mes = root_gui.transform.Find ("mes").GetComponent<RectTransform> ();

		buttons_area = root_gui.transform.Find ("constructor/elements").GetComponent<RectTransform> ();
		// The array order fixes the meaning of menu_image.category_index in CreateButtons: 0
		// woods, 1 metall, 2 moved, 3 decor, 4 marbles.
		all_categories = new RectTransform[5];
		all_categories[0] = buttons_area.Find ("woods").GetComponent<RectTransform>();
		all_categories[1] = buttons_area.Find ("metall").GetComponent<RectTransform>();
		all_categories[2] = buttons_area.Find ("moved").GetComponent<RectTransform>();
		all_categories[3] = buttons_area.Find ("decor").GetComponent<RectTransform>();
		all_categories[4] = buttons_area.Find ("marbles").GetComponent<RectTransform>();
		buttons_anim = buttons_area.GetComponent<Animator> ();

		scroll = root_gui.transform.Find ("constructor/elements").gameObject;


		game_gui = root_gui.transform.Find ("controls").GetComponent<RectTransform> ();
		
		//子界面配置

		save_gui = root_gui.transform.Find ("save_gui").GetComponent<RectTransform> ();

		load_gui = root_gui.transform.Find ("load_gui").GetComponent<RectTransform> ();
		buttons_scroll = load_gui.transform.Find ("scroll/buttons").GetComponent<RectTransform> ();

        load_mech_error = root_gui.transform.Find("mech_load_error").gameObject;

		//end
		
		menu = root_gui.transform.Find ("menu_window").gameObject;
        
		play_button = root_gui.transform.Find ("constructor/money").gameObject;
		rot_ten_button = root_gui.transform.Find("constructor/rot_ten").gameObject;
		rot_button = root_gui.transform.Find("constructor/rot").gameObject;
		cos_conrol_button = root_gui.transform.Find("constructor/cos_control").gameObject;

		menu_button = root_gui.transform.Find ("constructor/menu").gameObject;
		del_help = root_gui.transform.Find("constructor/del_help").gameObject;

		// gold_vis must be found before UpdateMoney runs, because UpdateMoney writes to it.
		gold_vis = constructor_gui.Find ("money/Text").GetComponent<Text> ();
		UpdateMoney ();
		bay_item_window = constructor_gui.Find ("true_bay_element").gameObject;
		no_money_window = constructor_gui.Find ("no_money").gameObject;
		shop_window = constructor_gui.Find ("shop").gameObject;

		rate_q_window = root_gui.transform.Find("rate_q").gameObject;

		money_effect = root_gui.transform.Find ("controls/money").gameObject;

		offer_window = root_gui.transform.Find ("offer").gameObject;
		offet_cost = offer_window.transform.Find ("cost").GetComponent<Text>();

        delete_all_q = root_gui.transform.Find("delete_all_q").gameObject;
		delete_all_button = constructor_gui.transform.Find ("destroy_all").gameObject;

		build_natification = root_gui.transform.Find ("build_natif").gameObject;
		send_ban_natification = root_gui.transform.Find ("send_ban_natif").gameObject;

		sender_input_window = root_gui.transform.Find("sender_nick").gameObject;
		blocks_cound_natification_window = root_gui.transform.Find("blocks_count_natif").gameObject;

		thanks_window = root_gui.transform.Find("thanks").gameObject;

        input = save_gui.Find("Panel/name").GetComponent<InputField>();
        // The construction root is the object tagged Player. Placed and loaded blocks become its
        // children, and saves, counts and deletions read them from it.
        root_obj = GameObject.FindGameObjectWithTag("Player");
		root_body = root_obj.GetComponent<Rigidbody> ();

		config_window = root_gui.transform.Find ("config_mode").gameObject;
		config_chose_obj = config_window.transform.Find ("chose_obj").gameObject;
		config_timing_window = config_window.transform.Find ("config").gameObject;
		config_buttons_root = config_timing_window.transform.Find ("timing/buttons").GetComponent<RectTransform>();

		sender_nick = root_gui.transform.Find("sender_nick").gameObject;


		notes_window = constructor_gui.transform.Find ("notes").gameObject;

		tips_helps = root_gui.transform.Find ("tips_helps").gameObject;
		next_tip_button = tips_helps.transform.Find ("next").gameObject;
		prev_tip_button = tips_helps.transform.Find ("prev").gameObject;

        // Started last because it uses all_categories, local and root_obj, which are resolved
        // above.
        StartCoroutine("CreateButtons");
	}


	public void ReturnShaft(){

		orbit_cam.SendMessage("ReturnToStart", SendMessageOptions.DontRequireReceiver);

	}

	/// <summary>
	/// Bumps the PlayerPrefs counter "sesion" on every call; Loading calls it each time it
	/// finishes. The rating window shows only on the call that finds the counter equal to 22. A
	/// stored 22 opens the window and becomes 23, after which the test never matches again.
	/// </summary>
	private void RateGameQ(){
		if(PlayerPrefs.GetInt("sesion") == 22){
			rate_q_window.SetActive(true);
			recenter_button.SetActive(false);
			state = "rate_q";
			PlayerPrefs.SetInt("sesion", PlayerPrefs.GetInt("sesion") + 1);
		}else{
			PlayerPrefs.SetInt("sesion", PlayerPrefs.GetInt("sesion") + 1);
		}
	}

	/// <summary>
	/// Both answers return to the editor; this one also opens an external page through
	/// Application.OpenURL.
	/// </summary>
	public void YesRate(){
		state = "constructor";
		rate_q_window.SetActive(false);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.sandbox");
	}

	public void NoRate(){
		state = "constructor";
		rate_q_window.SetActive(false);
	}

	//offer

	private void OfferCurensyCode(string code){

	}

	/// <summary>
	/// Keeps the received price text and shows it in the offer window's cost label.
	/// </summary>
	private void OfferCost(string cost){

		offer_cost_string = cost;
		offet_cost.text = offer_cost_string;
	}

	//offer


	private void AddMoney(int m){

		// Counts only in play mode: adds m to the persisted "money" value, hands the amount to the
		// money effect object and refreshes the label.
		if (state == "game") {

			money_effect.SendMessage("AddMoney", m, SendMessageOptions.DontRequireReceiver);

			PlayerPrefs.SetInt ("money", PlayerPrefs.GetInt ("money") + m);

			UpdateMoney ();
		}
	}

	/// <summary>
	/// Enters the shared-designs browser from the menu. It hides the editor GUI and asks the object
	/// tagged firebase for the list. LeftPage, RightPage, the two sorts and AlreadyCloseMess act
	/// only while state is "user_mechs".
	/// </summary>
	public void OpenUsersMechs(){
		if (state == "menu") {

			if(analit != null){
	            analit.SendMessage("SetCat", "Base", SendMessageOptions.DontRequireReceiver);
	            analit.SendMessage("SendEvent", "OPenBase", SendMessageOptions.DontRequireReceiver);
	        }

			menu.SetActive (false);
			recenter_button.SetActive (false);
			constructor_gui.gameObject.SetActive (false);
			//запроса к базе фаербейс на выгрузку всех механизмов пользователей и загрузку нужных

			firebase_manager.SendMessage("GetMechs", SendMessageOptions.DontRequireReceiver);

			state = "user_mechs";
		}
	}

	public void LeftPage(){
		if (state == "user_mechs") {
			firebase_manager.SendMessage("LeftPage", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void RightPage(){
		if (state == "user_mechs") {
			firebase_manager.SendMessage("RightPage", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SortByRating(){

		if (state == "user_mechs") {
			firebase_manager.SendMessage("SortMechsByRating", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SortByDate(){

		if (state == "user_mechs") {
			firebase_manager.SendMessage("SortMechsByDate", SendMessageOptions.DontRequireReceiver);
		}

	}


	/// <summary>
	/// Asks the object tagged firebase to drop its data and returns to the editor.
	/// </summary>
	public void CloseUserMecs(){
		if (state == "user_mechs") {
			print("close_mechs");
			firebase_manager.SendMessage("ClearData", SendMessageOptions.DontRequireReceiver);
			constructor_gui.gameObject.SetActive (true);
			state = "constructor";
		}

	}

	/// <summary>
	/// Gate before publishing. A construction holding any block stamped with another device's id is
	/// refused first, then one with fewer than 7 blocks. Both refusals share the "send_ban" state
	/// that SendBanClose leaves. Otherwise StateInput asks for the sender name.
	/// </summary>
	public void CheckSendBan(){
		if (CheckDeviceId ()) {
			send_ban_natification.SetActive (true);
			recenter_button.SetActive (false);
			menu.SetActive (false);
			state = "send_ban";
		} else {

			if (CheckBuildCount ()) {
				StateInput ();
			} else {
				blocks_cound_natification_window.SetActive(true);
				recenter_button.SetActive (false);
				menu.SetActive (false);
				state = "send_ban";
			}
		}
	}

	/// <summary>
	/// Counts active menu_image components at any depth under the root: 6 blocks return false and 7
	/// return true.
	/// </summary>
	private bool CheckBuildCount(){
		menu_image[] all_blocks;
		all_blocks = root_obj.GetComponentsInChildren<menu_image>();

		if (all_blocks.Length >= 7) {
			return true;
		} else {
			return false;
		}
	}

	public void SendBanClose(){
		blocks_cound_natification_window.SetActive(false);
		send_ban_natification.SetActive (false);
		state = "constructor";
	}

	/// <summary>
	/// Removes every block, including the foreign ones that caused the refusal, then returns to the
	/// editor.
	/// </summary>
	public void SendBanRemove(){
		RemoveConstruction ();
		send_ban_natification.SetActive (false);
		state = "constructor";
	}

	/// <summary>
	/// Opens the sender-name field; SendMech goes on only from the "input_constructor_name" state
	/// set here.
	/// </summary>
	public void StateInput(){
		sender_nick.SetActive (true);
		firebase_manager.SendMessage ("FocusInput", SendMessageOptions.DontRequireReceiver);
		state = "input_constructor_name";
	}

	/// <summary>
	/// Moves to "menu" before calling Save(true), because Save acts only in that state. Save stores
	/// the flag so that SaveCar later forwards the chosen name to the object tagged firebase.
	/// </summary>
	public void SendMech(){// вызываемая функция

		if (state == "input_constructor_name") {

			if(analit != null){
	            analit.SendMessage("SetCat", "Base", SendMessageOptions.DontRequireReceiver);
	            analit.SendMessage("SendEvent", "SendMech", SendMessageOptions.DontRequireReceiver);
	        }

            firebase_manager.SendMessage("SetSenderName", SendMessageOptions.DontRequireReceiver);
			state = "menu";
			Save(true);

		}

	}

	public void AlreadyCloseMess(){
		if (state == "user_mechs") {
			firebase_manager.SendMessage("CloseAlreadyMess", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Re-reads the persisted balance into gold and the label. Call it after every change to the
	/// "money" key, so purchases compare against the current value.
	/// </summary>
	private void UpdateMoney(){
		gold = PlayerPrefs.GetInt ("money");

		gold_vis.text = gold.ToString ();
	}

	public void OpenSite(){
		Application.OpenURL ("http://studio.example/");
	}

	public void OpenVK(){
		Application.OpenURL ("https://vk.com/example_group");
	}

	/// <summary>
	/// The menu opens only from the editor and closes only from the menu state, so it cannot open
	/// over another dialog.
	/// </summary>
	public void OpemMenu(){
		if (state == "constructor") {
			menu.SetActive (true);
			state = "menu";
		}
	}
	public void CloseMenu(){
		if (state == "menu") {
			menu.SetActive (false);
			state = "constructor";
		}
	}

	public void Help_q_Yes(){

	}

	public void Help_q_No(){

	}

	public void CloseNewHelps(){

	}

	void OnGUI(){

	}

	private void DisableGameGui(){

		game_gui.gameObject.SetActive (false);
	}

	public void OpenRulezz(){
		Application.OpenURL ("https://vk.com/topic-example_rules");
	}

	public void MoneyChet(){
	}

	/// <summary>
	/// Two-step delete: DeleteAllQ opens the question only from the editor, and DeleteAllYes or
	/// DeleteAllNo act only while the question is open.
	/// </summary>
	public void DeleteAllQ(){
		if (state == "constructor") {
			delete_all_q.SetActive(true);
			state = "delete_all_q";
		}
	}

	public void DeleteAllYes(){
		if(state == "delete_all_q"){
			state = "constructor";
			delete_all_q.SetActive(false);

			RemoveConstruction ();
		}
	}

	public void DeleteAllNo(){
		if(state == "delete_all_q"){
			state = "constructor";
			delete_all_q.SetActive(false);
		}
	}

	/// <summary>
	/// Destroys every active block under the root. Destroy takes effect at the end of the frame, so
	/// a count made later in the same frame still sees the blocks.
	/// </summary>
	public void RemoveConstruction(){
		menu_image[] all_blocks;
		all_blocks = root_obj.GetComponentsInChildren<menu_image>();

		for (int i = 0; i < all_blocks.Length; i++) {
			Destroy (all_blocks[i].gameObject);
		}
	}


	public void GetNextBallFocus(){

		orbit_cam.SendMessage ("GetNextBall", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Enters config mode: the part picker replaces the editor GUI, and any preview is destroyed so
	/// temp_obj can hold the picked part.
	/// </summary>
	public void ConfigMode(){
		if (state == "constructor") {

			constructor_gui.gameObject.SetActive (false);
			config_window.SetActive (true);

			config_chose_obj.SetActive (true);

			state = "config_chose_obj";

			if(temp_obj != null){
				Destroy (temp_obj);
				temp_obj = null;
			}
		}
	}

	/// <summary>
	/// Destroys the key buttons made by GetMovedData, so the next part starts with an empty list.
	/// It only drops the reference to the edited part, which is a placed block and stays in the
	/// construction.
	/// </summary>
	public void CloseConfigMode(){
		constructor_gui.gameObject.SetActive (true);

		for (int i = 0; i < config_buttons_root.childCount; i++) {
			Destroy (config_buttons_root.GetChild(i).gameObject);
		}

		config_chose_obj.SetActive (false);
		config_timing_window.SetActive (false);
		config_window.SetActive (false);

		state = "constructor";

		temp_obj = null;
	}

	/// <summary>
	/// Runs after Update has set state to "config_timing" and temp_obj to an object carrying
	/// moved_obj. It builds one config_button per key. The number given to each button is the key's
	/// list index, which Remove, GetTimeFromConfig and GetValueFromConfig receive back.
	/// </summary>
	private void GetMovedData(){
		if (state == "config_timing") {
			config_chose_obj.SetActive (false);
			config_timing_window.SetActive (true);

			moved_obj m_obj = temp_obj.GetComponent<moved_obj>();

			for (int i = 0; i < m_obj.keys.Count; i++) {

				GameObject m_temp_button = Instantiate (config_button);
				m_temp_button.transform.SetParent (config_buttons_root);

				
				// SetParent keeps the world transform by default, so the scale is reset to one
				// under the GUI parent.
				m_temp_button.transform.localScale = Vector3.one;

				config_value m_temp_config = m_temp_button.GetComponent<config_value>();
				m_temp_config.number = i;
				m_temp_config.SetValuesAtAwake (m_temp_config.number, m_obj.keys[i].time, m_obj.keys[i].value);
			}

			StartCoroutine (MoveScrollAtStart());
		}
	}

	/// <summary>
	/// After 0.1 s, scrolls the key list to its left end (0), so it opens at the first key.
	/// </summary>
	private IEnumerator MoveScrollAtStart(){
		yield return new WaitForSeconds (0.1f);

		config_buttons_root.parent.GetComponent<ScrollRect> ().horizontalNormalizedPosition = 0f;
	}

	/// <summary>
	/// Appends a key with direction 1, time 0 and value 0, plus a button for it. The button number
	/// is the key count read before the add, which is the new key's index: with 3 keys the button
	/// gets 3 and the key lands at keys[3].
	/// </summary>
	public void AddNewConfigValue(){
		moved_obj m_obj = temp_obj.GetComponent<moved_obj>();

		GameObject m_temp_button = Instantiate (config_button);
		m_temp_button.transform.SetParent (config_buttons_root);

		m_temp_button.transform.localScale = Vector3.one;
		
		config_value m_temp_config = m_temp_button.GetComponent<config_value>();
		m_temp_config.number = m_obj.keys.Count;

        MovedKey new_key = new MovedKey();

        new_key.direction = 1;
        new_key.time = 0;
        new_key.value = 0;

        m_obj.keys.Add (new_key);

		m_temp_config.SetValuesAtAwake (m_temp_config.number, 0.0f, 0.0f);

		// After 0.1 s, scrolls to the right end (1), where the new button sits.
		StartCoroutine (MoveScrollAddValue());
	}

	private IEnumerator MoveScrollAddValue(){
		yield return new WaitForSeconds (0.1f);


		config_buttons_root.parent.GetComponent<ScrollRect> ().horizontalNormalizedPosition = 1f;
	}

	/// <summary>
	/// Removes the key at index through List.Remove, which drops the first element equal to
	/// keys[index]. Indexes of later keys shift down by one.
	/// </summary>
	public void Remove(int index){

		moved_obj m_obj = temp_obj.GetComponent<moved_obj>();

        m_obj.keys.Remove(m_obj.keys[index]);
	}

	/// <summary>
	/// Writes the time from button index into the matching key of the edited part;
	/// GetValueFromConfig does the same for the value.
	/// </summary>
	public void GetTimeFromConfig(float t, int index){

		moved_obj m_obj = temp_obj.GetComponent<moved_obj>();

		m_obj.keys[index].time = t;
	}

	public void GetValueFromConfig(float v, int index){
		
		moved_obj m_obj = temp_obj.GetComponent<moved_obj>();
		
		m_obj.keys[index].value = v;
	}

	/// <summary>
	/// Routes input by state each frame. The branches are separate if statements, so a state set
	/// inside one branch takes effect from the next frame on.
	/// </summary>
	void Update () {

		if (state == "help_q") {

		}
		if (state == "help") {

		}

		if (state == "config_chose_obj") {
			
			if (Application.isEditor) {


				// ScreenPointToRay uses only the x and y of the point, so the 5 has no effect on
				// the ray.
				ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 5));
				Physics.Raycast(ray, out hit);

				// Input is ignored while the click_tester on the constructor GUI reports down.
				if (Input.GetMouseButtonDown (0) &&
					!constructor_gui.GetComponent<click_tester> ().down) {
					if (hit.collider != null) {
							
						if (hit.collider.GetComponent<moved_obj> () != null) {
							state = "config_timing";
							temp_obj = hit.collider.gameObject;


							GetMovedData ();
						}

						// A hit on a child of a moved_obj selects the parent, which GetMovedData
						// reads moved_obj from.
						if(hit.collider.transform.parent != null){
							if (hit.collider.transform.parent.GetComponent<moved_obj> () != null) {
								state = "config_timing";
								temp_obj = hit.collider.transform.parent.gameObject;
								
								
								GetMovedData ();
							}
						}
					}
				}
				
			} else {
				// Acts only when exactly one finger touches, and only on that touch's first frame.
				foreach(Touch touch in Input.touches){
					if (Input.touchCount == 1 && touch.phase == TouchPhase.Began &&
						!constructor_gui.GetComponent<click_tester> ().down) {
						ray = cam.ScreenPointToRay (new Vector3 (touch.position.x, touch.position.y, 5));
						Physics.Raycast (ray, out hit);

						if (hit.collider != null) {

							if (hit.collider.GetComponent<moved_obj> () != null) {
								state = "config_timing";
								temp_obj = hit.collider.gameObject;

								GetMovedData ();
							}

							if(hit.collider.transform.parent != null){
								if (hit.collider.transform.parent.GetComponent<moved_obj> () != null) {
									state = "config_timing";
									temp_obj = hit.collider.transform.parent.gameObject;

									GetMovedData ();
								}
							}
						}
					}
				}
			}

		}

		if (state == "constructor") {
			
				if (Application.isEditor) {
				ray = cam.ScreenPointToRay (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 5));
				Physics.Raycast (ray, out hit);
					// A press arms can_inst and stores the position. Any frame in which the mouse
					// moves more than 1 pixel disarms it, and release places a block only if it is
					// still armed. A 3-pixel move in any frame between press and release turns the
					// press into a drag with no placement.
					if (Input.GetMouseButtonDown (0)) {
						last_pos_for_delta = Input.mousePosition;
						can_inst = true;
					}

					Vector3 delta = last_pos_for_delta - Input.mousePosition;

					last_pos_for_delta = Input.mousePosition;

					if (delta.magnitude > 1){
						can_inst = false;
					}

					if (Input.GetMouseButtonUp (0) && can_inst &&
					!constructor_gui.GetComponent<click_tester> ().down) {
						if (hit.collider != null) {
						can_inst = false;
						CreateNewOrDelete (hit);
						}
					}
			} else {
				foreach(Touch touch in Input.touches){
					if (Input.touchCount == 1) {

						// Touch version of the click test: Began arms can_build, a per-frame move
						// above 0.8 pixels disarms it, and the action runs on Ended.
						if (touch.phase == TouchPhase.Began) {
							can_build = true;
						}
						
						if(touch.deltaPosition.magnitude > 0.8){
							can_build = false;
						}

						if (touch.phase == TouchPhase.Ended && can_build &&
					   !constructor_gui.GetComponent<click_tester> ().down) {
							ray = cam.ScreenPointToRay (new Vector3 (touch.position.x, touch.position.y, 5));
							Physics.Raycast (ray, out hit);


							
							// Placement is skipped while a preview object exists or the tap hit nothing.
							if (temp_obj == null && hit.collider != null) {
								can_build = false;
								CreateNewOrDelete (hit);
								
								
							}
						}
					}
					
					}
				}
				
				
		}
		
		if (state == "destroy") {
			
			if (Application.isEditor) {
				ray = cam.ScreenPointToRay (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 5));
				Physics.Raycast (ray, out hit);
					// The editor selects on press, and only colliders whose root object is named
					// "root". The touch path below selects on Began without that name check.
					if ( hit.collider != null && hit.collider.transform.root.name == "root" &&
					Input.GetMouseButtonDown (0) && !constructor_gui.GetComponent<click_tester> ().down) {
						GetObjForDestroy (hit);
					}
			} else {
				foreach(Touch touch in Input.touches){
					if (Input.touchCount == 1) {

						if (touch.phase == TouchPhase.Began) {
							can_build = true;
						}
						
						if(touch.deltaPosition.magnitude > 0.8){
							can_build = false;
						}

						
						if (touch.phase == TouchPhase.Began && !constructor_gui.GetComponent<click_tester> ().down) {
							ray = cam.ScreenPointToRay (new Vector3 (touch.position.x, touch.position.y, 5));
							Physics.Raycast (ray, out hit);


							
							if (hit.collider != null) {
								GetObjForDestroy (hit);
								
								
							}
						}
					}
					
					}
			}
				
				
		}



		if (state == "recenter") {

			if (Application.isEditor) {
					if (!constructor_gui.GetComponent<click_tester> ().down && Input.GetMouseButtonDown (0)) {
						ray = cam.ScreenPointToRay (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 5));
						Physics.Raycast (ray, out hit);
	
						// && binds tighter than ||, so this reads (hit and root named "root") or
						// (hit and the hit object itself named "root").
						if (hit.collider != null && hit.transform.root.name == "root" || hit.collider != null && hit.transform.name == "root") {
							// A joint collider sends its parent, the block, as the camera target.
							if (hit.collider.transform.name == "joint") {
								orbit_cam.SendMessage ("NewTarget", hit.collider.transform.parent, SendMessageOptions.DontRequireReceiver);
							} else {
								orbit_cam.SendMessage ("NewTarget", hit.collider.transform, SendMessageOptions.DontRequireReceiver);
							}

						}
	
					}
			} else {

				// Mobile uses the first touch only, with no click_tester check.
				if(Input.touchCount == 1){
					if(Input.GetTouch(0).phase == TouchPhase.Began){
						 ray = cam.ScreenPointToRay (new Vector3 (Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 5));
						 Physics.Raycast (ray, out hit);

						if (hit.collider != null && hit.transform.root.name == "root" || hit.collider != null && hit.transform.name == "root") {
							if (hit.collider.transform.name == "joint") {
								orbit_cam.SendMessage ("NewTarget", hit.collider.transform.parent, SendMessageOptions.DontRequireReceiver);
							} else {
								orbit_cam.SendMessage ("NewTarget", hit.collider.transform, SendMessageOptions.DontRequireReceiver);
							}

						}
					}
				}
			}

		}
		if (state == "game") {
			
		}
	}

	/// <summary>
	/// Gathers colliders named "joint" within 0.7 units of the hit point, picks the nearest one and
	/// toggles there. A block already within 0.2 of that joint is destroyed; otherwise the selected
	/// part obj is placed at the joint's position and rotation. With no joint in range, nothing is
	/// placed or removed.
	/// </summary>
	private void CreateNewOrDelete(RaycastHit hit){
		Collider[] hitColliders = Physics.OverlapSphere (hit.point, 0.7f);
		List<Collider> box_joins = new List<Collider>(); 
			
		for (int i = 0; i < hitColliders.Length; i++) {
			if(hitColliders[i].name == "joint"){
				
				box_joins.Add(hitColliders[i]);
			}
		}
		
		//view

		for (int a = 0; a < box_joins.Count; a++) {
			// Bubble sort by distance to the hit point, nearest first. Distances 0.5, 0.1, 0.3
			// become 0.1, 0.5, 0.3 after the first swap, then 0.1, 0.3, 0.5. Only box_joins[0] is
			// used afterwards.
			for(int j = 0; j < box_joins.Count - a - 1; j++){
				float this_wave_dist = Vector3.Distance(box_joins[j].transform.position, hit.point);
				float this_wave_dist2 = Vector3.Distance(box_joins[j + 1].transform.position, hit.point);
				if(this_wave_dist > this_wave_dist2){
					
					Collider temp_col = box_joins[j];
					box_joins[j] = box_joins[j+1];
					box_joins[j+1] = temp_col;
				}
			}
		}
		
		//view
		
		
		
		
		if (box_joins.Count > 0) {
			Collider first_point = box_joins[0];
			// The first block found near the joint is destroyed and placement is cancelled, so
			// tapping an occupied joint removes what sits there.
			Collider[] all_box = Physics.OverlapSphere(first_point.transform.position, 0.2f);
			bool can_place = true;
			for( int u = 0; u < all_box.Length; u++){
				if(all_box[u].GetComponent<menu_image>() != null){
                    Destroy(all_box[u].gameObject);
					
					
					can_place = false;
					break;
				}
			}
			
			
			if(can_place){
				// A foreign block shows the build notification and changes state, but the
				// placement below still goes ahead.
				if(CheckDeviceId()){
					BanBuildNatification ();
				}


				// The selected block is placed at the joint's pose.
				GameObject new_obj = Instantiate(obj, first_point.transform.position, first_point.transform.rotation);
				new_obj.name = obj.name;

				// Stamps this device's id, so CheckDeviceId treats the block as local.
				new_obj.GetComponent<menu_image>().device_id = device_id;

				// Parenting under the root includes the block in saves, block counts and
				// RemoveConstruction.
				new_obj.transform.SetParent(root_obj.transform);
			}
		}
		
		// Runs after the placement step, on the hit collider itself, whether or not a joint was in
		// range.
		if(hit.collider.GetComponent<music_note>() != null){
			hit.collider.SendMessage("PlayS", SendMessageOptions.DontRequireReceiver);
		}
	}


	/// <summary>
	/// Opens the tips panel at the first tip. NextTip and PrevTip step cur_tip_index, and
	/// HelpLister keeps the shown index inside the list.
	/// </summary>
	public void ShowHelps(){
		if (state == "constructor") {
			state = "tips_help";
			tips_helps.SetActive(true);

			HelpLister(0);
			cur_tip_index = 0;
		}
	}

	public void NextTip(){
		cur_tip_index += 1;
		HelpLister(cur_tip_index);
	}
	public void PrevTip(){
		cur_tip_index -= 1;
		HelpLister(cur_tip_index);
	}

	/// <summary>
	/// Collects children named "0", "1", ... in numeric order by testing each number against every
	/// child name; children with other names, such as next and prev, are left out. With children
	/// "0", "1", "2", next and prev, the list holds three tips, so ind -1 shows tip 0 and ind 5
	/// shows tip 2. It needs at least one numbered child, because an empty list leaves ind at -1
	/// for the final lookup.
	/// </summary>
	private void HelpLister(int ind){

		prev_tip_button.SetActive(true);
        next_tip_button.SetActive(true);

		List<Transform> all_tips_list = new List<Transform>();
		
		for (int i = 0; i < tips_helps.transform.childCount; i++) {
			for(int j = 0; j < tips_helps.transform.childCount; j++){
				if(tips_helps.transform.GetChild(j).name == i.ToString()){
					
					all_tips_list.Add(tips_helps.transform.GetChild(j));
				}
				
			}
		}


        if (ind < 0)
        {
            ind = 0;
        }

        if (ind > all_tips_list.Count - 1)
        {
            ind = all_tips_list.Count - 1;
        }

		// The previous button hides on the first tip and the next button on the last; a single tip
		// hides both.
		if(ind == 0){
			prev_tip_button.SetActive(false);
		}

		if(ind == all_tips_list.Count -1){
			next_tip_button.SetActive(false);
		}

		for (int i = 0; i < all_tips_list.Count; i++)
        {
            all_tips_list[i].gameObject.SetActive(false);
        }

        all_tips_list[ind].gameObject.SetActive(true);
		
	}

	public void CloseHelps(){
		if (state == "tips_help") {
			tips_helps.SetActive(false);
			state = "constructor";

			
		}
	}

	/// <summary>
	/// Toggles the notes panel, only from the editor.
	/// </summary>
	public void ShowNotes(){
		if(state == "constructor"){
			if(notes_window.activeInHierarchy)
			{
				notes_window.SetActive(false);
			}else{
				notes_window.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Marks the block under a destroy-mode tap: either the collider's own block or its nearest
	/// menu_image ancestor. ClearPaint must run before PaintForDestroy, because it restores the
	/// previous block through renders, which PaintForDestroy then overwrites with the new block's
	/// renderers.
	/// </summary>
	private void GetObjForDestroy(RaycastHit hit){
        if (hit.collider.GetComponent<menu_image>() != null)
        {
            temp_obj = hit.collider.gameObject;
        }
        else
        {
            // Children of a block are resolved to the block that owns menu_image; a hit on
            // anything that is not part of a block is ignored.
            menu_image block = hit.collider.gameObject.GetComponentInParent<menu_image>();
            if (block == null)
            {
                return;
            }
            temp_obj = block.gameObject;


        }

		

		if (temp_obj != null) {
			ClearPaint();
		} 
		PaintForDestroy();

	}

	/// <summary>
	/// Turns the preview 90° about its own Z axis, so four presses bring it back; rotate_ten steps
	/// 10°, so it takes 36. inst_rotation keeps the result.
	/// </summary>
	public void rotate(){
		if (state == "constructor") {
			if(temp_obj != null){
			temp_obj.transform.Rotate(0f, 0f, 90f, Space.Self);
			inst_rotation = temp_obj.transform.rotation;
			}
		}
	}

	public void rotate_ten(){
		if (state == "constructor") {
			if(temp_obj != null){
				temp_obj.transform.Rotate(0f, 0f, 10f, Space.Self);
				inst_rotation = temp_obj.transform.rotation;
			}
		}
	}

	/// <summary>
	/// Toggles between the editor and camera-target picking. The button caption switches between
	/// the back and zoom texts from GetText, and leaving opens category 0.
	/// </summary>
	public void RecenterCamera(){
		if (state == "constructor") {
			state = "recenter";
			recenter_button_text.text = back_text;

			constructor_gui.gameObject.SetActive(false);
		} else if (state == "recenter") {
			state = "constructor";
			recenter_button_text.text = zooming_text;

			constructor_gui.gameObject.SetActive(true);
			recenter_help.SetActive(false);

			OpenCategory(0);
		}
	}

	/// <summary>
	/// Runs 0.2 s after Awake. It makes one palette button per objs entry, inside the "buttons"
	/// child of the category given by its category_index, so that value must be 0 to 4. The index i
	/// sent by SetIndex is the position in objs, which is what Changeobj's index refers to.
	/// Afterwards it makes sure the saves1 folder exists, loads the temp autosave and resets the
	/// scroll views.
	/// </summary>
	private IEnumerator CreateButtons(){

		yield return new WaitForSeconds (0.2f);

		if(temp_obj != null)
		Destroy (temp_obj);

        for (int i = 0; i < objs.Length; i++) {
            temp_obj = Instantiate(button_example);
			
			temp_obj.transform.SetParent(all_categories[objs[i].GetComponent<menu_image>().category_index].Find("buttons"));

			temp_obj.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);

			// A part counts as bought if its menu_image says so or if PlayerPrefs holds 1 under
			// the prefab's name, the key TrueBayItem writes; otherwise a lock overlay shows the
			// price.
			if(!objs[i].GetComponent<menu_image>().bayed){
				if(PlayerPrefs.GetInt(objs[i].name) == 1){
					objs[i].GetComponent<menu_image>().bayed = true;
				}else{
					
					temp_obj.transform.Find("lock").gameObject.SetActive(true);
					temp_obj.transform.Find("lock/cost").GetComponent<Text>().text = objs[i].GetComponent<menu_image>().cost.ToString();
					
				}
			}

            temp_obj.transform.Find("Image").GetComponent<Image>().sprite = objs[i].GetComponent<menu_image>().img;
			// The caption comes from local.units_names at the part's my_id.
			temp_obj.transform.Find("Text").GetComponent<Text>().text = local.units_names[objs[i].GetComponent<menu_image>().my_id];

            temp_obj.SendMessage("SetListIndex", 1, SendMessageOptions.DontRequireReceiver);
            temp_obj.SendMessage("SetIndex", i, SendMessageOptions.DontRequireReceiver);
            // Cleared so the last palette button is not treated as a preview by later handlers.
            temp_obj = null;
        }


        if (!Directory.Exists(Application.persistentDataPath + "/saves1"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/saves1");
        }

        // StartGame writes temp.gn; when that file is absent, Loading reads the built-in "temp"
        // resource instead.
        StartCoroutine(Loading("temp"));
		StartCoroutine("MoveScrolls");

		OpenCategory (0);

        
    }


	/// <summary>
	/// Sets the integer "cat" on the palette Animator; CloseAll fires its "close" trigger and
	/// resets "cat" to 0.
	/// </summary>
	public void OpenCategory(int category){

		buttons_anim.SetInteger("cat", category);
	}

	public void CloseAll(){
		buttons_anim.SetTrigger ("close");
		buttons_anim.SetInteger ("cat", 0);
	}

	/// <summary>
	/// After 0.1 s, moves each category list to its top (1).
	/// </summary>
	private IEnumerator MoveScrolls(){
		yield return new WaitForSeconds (0.1f);

		for (int i = 0; i < all_categories.Length; i++) {
			all_categories [i].GetComponent<ScrollRect> ().verticalNormalizedPosition = 1f;
		}
	}

	/// <summary>
	/// Reloading the scene restarts everything; the construction comes back from the temp autosave
	/// through CreateButtons.
	/// </summary>
	public void ReloadLevel(){
		if (state == "game") {
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
	}

	/// <summary>
	/// Writes the current construction to temp.gn before play. SaveCar ends by setting state to
	/// "constructor" and showing the editor GUI, so the GUI changes and the "game" state below must
	/// come after it. Joint objects are destroyed only after the save, and every block then
	/// receives "NewParent" through BroadcastMessage.
	/// </summary>
	public void StartGame(){
		if (state == "constructor") {
			
	        car_name = "temp";
	
	        if (File.Exists(Application.persistentDataPath + "/saves1/" + car_name + ".gn"))
	        {
	            File.Delete(Application.persistentDataPath + "/saves1/" + car_name + ".gn");
	
	
	        }
			SaveCar();
			Transform[] all_child;
			// Searches from root_body's object, which is root_obj; inactive children are skipped.
			all_child = root_body.GetComponentsInChildren<Transform>();
			foreach(Transform item in all_child){
				if(item.name == "joint"){
					Destroy(item.gameObject);
				}
			}

            aud.PlayOneShot(start_sound, 0.7f);

			constructor_gui.gameObject.SetActive (false);
			game_gui.gameObject.SetActive (true);
			recenter_button.SetActive (false);
			orbit_cam.SendMessage ("StartGame", SendMessageOptions.DontRequireReceiver);


			root_obj.BroadcastMessage("NewParent", SendMessageOptions.DontRequireReceiver);

			can_create = false;

			 
			if(temp_obj != null)
			Destroy (temp_obj);
			
			state = "game";
		}
		
	}
	
	/// <summary>
	/// Control relays: each forwards the pressed flag to every component under root_obj by message
	/// name (fire, fireEnd, go, go_back, turnleft, turnright, fun_up, fun_down). A block reacts
	/// only if it defines a method with that name.
	/// </summary>
	public void TFire(bool s){
		
		root_obj.BroadcastMessage ("fire", s, SendMessageOptions.DontRequireReceiver);
	}

	public void FireEnd(bool s){
		root_obj.BroadcastMessage("fireEnd", s, SendMessageOptions.DontRequireReceiver);
	}
	
	public void Rool(bool r){
		root_obj.BroadcastMessage ("go", r, SendMessageOptions.DontRequireReceiver);
	}
	
	public void RoolBack(bool b){
		root_obj.BroadcastMessage ("go_back", b, SendMessageOptions.DontRequireReceiver);
	}
	
	public void TurnLeft(bool l){
		root_obj.BroadcastMessage ("turnleft", l, SendMessageOptions.DontRequireReceiver);
	}

	public void TurnRight(bool r){
		root_obj.BroadcastMessage ("turnright", r, SendMessageOptions.DontRequireReceiver);
	}

	public void FunUp(bool r){
		root_obj.BroadcastMessage ("fun_up", r, SendMessageOptions.DontRequireReceiver);
	}

	public void FunDowm(bool b){
		root_obj.BroadcastMessage ("fun_down", b, SendMessageOptions.DontRequireReceiver);
	}

	public void CanCreate(bool c){
		can_create = c;
	}

	/// <summary>
	/// Selects palette part index, only from the editor. A bought part replaces any preview and
	/// becomes obj, with its preview prefab and image. An unbought part opens the purchase window
	/// and stores the prefab, price and button for TrueBayItem. Loading calls this with index 0 and
	/// no button to select the first part.
	/// </summary>
	public void Changeobj(int index, GameObject butt){
		if (state == "constructor") {
            
            GameObject cur_obj = objs[index];

			temp_button_for_bay = butt;
            
            if (cur_obj.GetComponent<menu_image>().bayed)
            {
                
				if(temp_obj != null)
                    Destroy(temp_obj);
                
                obj = cur_obj;
                
                obj_priwiev = cur_obj.GetComponent<menu_image>().prewiev;

                obj_image.sprite = obj.GetComponent<menu_image>().img;
            }else{
                state = "true_bai_item";
                temp_bay_item = cur_obj;

				temp_cost = cur_obj.GetComponent<menu_image>().cost;


				bay_item_window.SetActive(true);
                
            }
		}
	}

	/// <summary>
	/// Buys the pending part against the cached gold. With 120 gold and a cost of 100, the part is
	/// unlocked, saved as bought under its prefab name, and gold becomes 20; with 80 gold the
	/// no-money window opens instead. CanselTrueBayItem runs while state is still "true_bai_item",
	/// which it requires, and it returns to "constructor" before OnClick is sent to the palette
	/// button.
	/// </summary>
	public void TrueBayItem(){
		if (state == "true_bai_item") {

			if(analit != null){
	            analit.SendMessage("SetCat", "Items", SendMessageOptions.DontRequireReceiver);
	            analit.SendMessage("SendEvent", "TryeGet:" + temp_bay_item.name, SendMessageOptions.DontRequireReceiver);
	        }

			if (gold >= temp_cost) {

				if (analit != null) {
					analit.SendMessage ("SetCat", "Items", SendMessageOptions.DontRequireReceiver);
					analit.SendMessage ("SendEvent", "GetIt:" + temp_bay_item.name, SendMessageOptions.DontRequireReceiver);
				}

				temp_bay_item.GetComponent<menu_image>().bayed = true;
				temp_button_for_bay.transform.Find("lock").gameObject.SetActive(false);
				
				PlayerPrefs.SetInt(temp_bay_item.name, 1);
				
				PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - temp_cost);
				UpdateMoney();
				
				CanselTrueBayItem();
				
				temp_button_for_bay.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			} else {

				if (analit != null) {
					analit.SendMessage ("SetCat", "Items", SendMessageOptions.DontRequireReceiver);
					analit.SendMessage ("SendEvent", "NoMoneyFor:" + temp_bay_item.name, SendMessageOptions.DontRequireReceiver);
				}

				bay_item_window.SetActive (false);
				
				
				temp_cost = 0;
				state = "no_money";
				no_money_window.SetActive (true);
			}
		}
	}

	public void CanselNoMoney(){
		if (state == "no_money") {
			state = "constructor";
			no_money_window.SetActive (false);
		}
	}

	/// <summary>
	/// Reachable from the editor or directly from the no-money window, which it closes.
	/// </summary>
	public void OpenShop(){
		if (state == "constructor" || state == "no_money") {

			if (analit != null) {
				analit.SendMessage ("SetCat", "money", SendMessageOptions.DontRequireReceiver);
				analit.SendMessage ("SendEvent", "OpenShop", SendMessageOptions.DontRequireReceiver);
			}

			no_money_window.SetActive(false);

			state = "shop";

			shop_window.SetActive (true);
		}
	}

	public void CloseShop(){
		if (state == "shop") {
			shop_window.SetActive (false);
			state = "constructor";
		}
	}

	/// <summary>
	/// Hands the product id to the object tagged billing; TrueGetFreeGold sends its request the
	/// same way.
	/// </summary>
	public void TrueBayGold(string sku){
		billing.SendMessage ("TrueBay", sku, SendMessageOptions.DontRequireReceiver);
	}

	public void TrueGetFreeGold(){
				
		billing.SendMessage ("GetFreeMoney", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Adds the amount to the gold (a bought pack sends 0) and switches the UI to the thanks window.
	/// </summary>
	private void TakeMoney(int m){
		PlayerPrefs.SetInt ("money", PlayerPrefs.GetInt ("money") + m);

		UpdateMoney ();

		shop_window.SetActive (false);

		thanks_window.SetActive (true);

		state = "thanks";
	}

	/// <summary>
	/// Closes the thanks window without a state check.
	/// </summary>
	public void CloseThanksWindow(){
		thanks_window.SetActive (false);
		state = "constructor";
	}

	public void CanselTrueBayItem(){
		if (state == "true_bai_item") {

			bay_item_window.SetActive(false);
			
			temp_cost = 0;
			state = "constructor";
		}
	}

	/// <summary>
	/// In the editor, swaps the preview temp_obj for a real instance of obj at the same pose,
	/// parented under the root and stamped with this device's id. It then clears temp_obj and
	/// can_create, so each grant places one block. In destroy mode it destroys the marked block and
	/// asks each custom_button under the game GUI to recheck its indexes.
	/// </summary>
	public void Create(){
		if (state == "constructor" && temp_obj != null && can_create) {

			// The notification changes state to "build_natif", but the creation below still
			// completes in this call.
			if(CheckDeviceId()){
				BanBuildNatification ();
			}

			inst_rotation = temp_obj.transform.rotation;

			Vector3 temp_pos = temp_obj.transform.position;
			Quaternion temp_rotion = temp_obj.transform.rotation;

			Destroy(temp_obj);
			temp_obj = Instantiate(obj, temp_pos, temp_rotion);
			temp_obj.transform.SetParent(root_obj.transform);
			temp_obj.GetComponent<menu_image>().device_id = device_id;

			temp_obj.name = obj.name;
        	
			temp_obj = null;

			can_create = false;
		}


			
		if (state == "destroy") {
			
			
			Destroy (temp_obj);

			// Set to null so a later ClearPaint does not touch the destroyed block's renderers.
			renders = null;
				
			custom_button[] all_custom_b;

			all_custom_b = game_gui.GetComponentsInChildren<custom_button>();

			foreach(custom_button custom_b in all_custom_b){
				game_gui.gameObject.SetActive(true);
				custom_b.SendMessage("ReCheckIndexis", SendMessageOptions.DontRequireReceiver);
			}
			
			
		}
	}

	private void BanBuildNatification(){

		build_natification.SetActive (true);

		state = "build_natif";
	}

	public void CloseBanNatification(){
		build_natification.SetActive (false);

		state = "constructor";
	}

	/// <summary>
	/// Closes the notification and removes the whole construction.
	/// </summary>
	public void BanNatifDelAll(){
		build_natification.SetActive (false);

		RemoveConstruction ();

		state = "constructor";
	}

	/// <summary>
	/// True when any block under the root carries a device id other than
	/// SystemInfo.deviceUniqueIdentifier read in Awake; only the first such block is printed.
	/// Loaded designs keep their stored ids, so a 3-block design made elsewhere with one foreign
	/// block returns true.
	/// </summary>
	private bool CheckDeviceId(){
		
		bool created_stranger_block = false;

        menu_image[] all_blocks;
        all_blocks = root_obj.GetComponentsInChildren<menu_image>();

		for(int i = 0; i < all_blocks.Length; i++){
			
			if(!created_stranger_block && all_blocks[i].device_id != device_id){
				print(all_blocks[i].name);
				created_stranger_block = true;
			}
		}

		return created_stranger_block;
	}

	/// <summary>
	/// Toggles between the editor and destroy mode, swapping the visible buttons, captions and
	/// icons. Leaving destroy mode restores the marked block's colour and drops the reference
	/// without destroying the block; entering it destroys the preview. In state "help" only the
	/// captions swap, chosen by the current caption text.
	/// </summary>
	public void destr () {
        if (state != "help")
        {
            if (state == "destroy")
            {
                ClearPaint();
                renders = null;
                if (temp_obj != null)
                {
                    temp_obj = null;
                }

                scroll.SetActive(true);
                play_button.SetActive(true);
                rot_ten_button.SetActive(true);
                rot_button.SetActive(true);

                menu_button.SetActive(true);
                obj_image.gameObject.SetActive(true);
				del_help.SetActive(false);

				delete_all_button.SetActive(false);

				button_state_text.text = destroy_text;
				build_del_text.text = build_text;

				eraseing_building_ico.sprite = erasing_ico;
				erase_build_ico.sprite = build_ico;

				OpenCategory (0);

                state = "constructor";
            }
            else if (state == "constructor")
            {
                scroll.SetActive(false);
                play_button.SetActive(false);
                rot_ten_button.SetActive(false);
                rot_button.SetActive(false);
                menu_button.SetActive(false);
                obj_image.gameObject.SetActive(false);
                recenter_button.SetActive(false);
				del_help.SetActive(true);

				delete_all_button.SetActive(true);

				button_state_text.text = building_text;
				build_del_text.text = destroing_text;

				eraseing_building_ico.sprite = building_ico;
				erase_build_ico.sprite = erase_ico;

                state = "destroy";

                if (temp_obj != null)
                {
                    Destroy(temp_obj);
                }

            }
        }
        else
        {
			if (button_state_text.text == destroy_text) {
				button_state_text.text = building_text;
				build_del_text.text = destroing_text;
			} else {
				button_state_text.text = destroy_text;
				build_del_text.text = build_text;
			}
        }
	}

	/// <summary>
	/// Restores startColor on every renderer painted by PaintForDestroy; does nothing when no block
	/// is marked.
	/// </summary>
	void ClearPaint () {
		if (renders != null) {
			foreach(Renderer item in renders){
				item.material.color = startColor;
			}
		}
	}
	
	/// <summary>
	/// Reading material gives each renderer its own material instance, so only this block turns
	/// red. The first renderer's colour is kept for ClearPaint.
	/// </summary>
	void PaintForDestroy () {
		if (temp_obj != null) {
			renders = temp_obj.GetComponentsInChildren<Renderer> ();
			if (renders.Length > 0) {
				
				startColor = renders[0].material.color;
			}
			
			foreach(Renderer item in renders){
				item.material.color = Color.red;
			}
		}
	}

	
	/// <summary>
	/// Deletes save t and its thumbnail. File.Delete does not throw for a missing file, but it does
	/// throw when the saves1 folder itself is missing.
	/// </summary>
	public void Remove(string t){
		File.Delete (Application.persistentDataPath + "/saves1/" + t + ".gn");
        File.Delete(Application.persistentDataPath + "/saves1/" + Path.GetFileNameWithoutExtension(t) + ".jpg");
	}
	
	/// <summary>
	/// Acts only from the menu: records whether the save is to be sent, opens the name dialog and
	/// focuses the input that EnterEnded reads.
	/// </summary>
	public void Save(bool send){
		if (state == "menu") {
			send_to_base = send;
			state = "save";
			save_gui.gameObject.SetActive (true);
			constructor_gui.gameObject.SetActive (false);
			menu.SetActive (false);
			recenter_button.SetActive (false);

			input.Select();
		}
	}

	/// <summary>
	/// An empty name becomes "def" plus a number from 0 to 9998, for example "def42", because
	/// Random.Range with ints excludes the upper bound. A save with the same name and its thumbnail
	/// are deleted first; the match is on the exact file name, case included.
	/// </summary>
	public void EnterEnded(){

        car_name = input.text;

		if (car_name == string.Empty) {
			car_name = "def" + Random.Range(0, 9999);
		}

        if (!Directory.Exists(Application.persistentDataPath + "/saves1"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/saves1");
        }

        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/saves1/");
        FileInfo[] info = dir.GetFiles();

        foreach (FileInfo f in info)
        {
            if (f.Name == car_name + ".gn")
            {
                File.Delete(f.FullName);
                File.Delete(Application.persistentDataPath + "/saves1/" + Path.GetFileNameWithoutExtension(f.Name) + ".jpg");
            }
        }

        // The thumbnail is taken first; CaptureScren then saves.
        StartCoroutine(CaptureScren());
	}

	/// <summary>
	/// Hides the whole GUI and waits for the end of the frame, because ReadPixels must run after
	/// rendering; the thumbnail therefore shows only the scene. The full screen is read, rescaled
	/// to 500×300, encoded as JPG at quality 30 and written as &lt;name&gt;.jpg. The GUI then
	/// returns, and SaveCar writes the .gn file.
	/// </summary>
	public IEnumerator CaptureScren(){

        
        root_gui.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        Texture2D tex = new Texture2D(
            width,
            height,
            TextureFormat.RGB24,
            false);
        // Поместить пиксели на текстуру

        tex.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);

		TextureScale.Bilinear (tex, 500, 300);

        tex.Apply();

        // Кодирование текстуры в JPG
        byte[] byt = tex.EncodeToJPG(30);
        // The texture is destroyed once encoded; only the byte array is written.
        Destroy(tex);

        File.WriteAllBytes(

            Application.persistentDataPath + "/saves1/" + car_name + ".jpg", byt);

        root_gui.gameObject.SetActive(true);

        SaveCar();
    }

	/// <summary>
	/// Snapshots every active block under root_obj, in GetComponentsInChildren order, into the
	/// parallel arrays and then into a machine object. The write index is the shared id field,
	/// which must be 0 on entry: with 3 blocks it fills slots 0, 1 and 2 and is reset to 0 after
	/// the loop. Positions and angles are local to each block's parent.
	/// </summary>
	public void SaveCar(){
		menu_image[] all_blocks;
		all_blocks = root_obj.GetComponentsInChildren<menu_image>();

		all_transforms = new Transform [all_blocks.Length];

		for (int i = 0; i < all_blocks.Length; i++) {
			all_transforms[i] = all_blocks[i].transform;
		}
		obj_count = all_transforms.Length;
		object_tupe = new string[obj_count];
        device_ids = new string[obj_count];
		obj_pos_x = new float[obj_count];
		obj_pos_y = new float[obj_count];
		obj_pos_z = new float[obj_count];
		obj_rot_x = new float[obj_count];
		obj_rot_y = new float[obj_count];
		obj_rot_z = new float[obj_count];
        chaild_of = new int[obj_count];
        keys = new Motor[obj_count];

        ids = new int[obj_count];

        foreach (Transform item in all_transforms){

            ids[id] = id;

			// Objects named "joint" keep empty slots: a null name and a zero pose.
			if(item.name != "joint"){
				object_tupe[id] = item.name;

                if(item.GetComponent<menu_image>() != null){
                    device_ids[id] = item.GetComponent<menu_image>().device_id;
                }
				obj_pos_x[id] = item.transform.localPosition.x;
				obj_pos_y[id] = item.transform.localPosition.y;
				obj_pos_z[id] = item.transform.localPosition.z;
				obj_rot_x[id] = item.transform.localEulerAngles.x;
				obj_rot_y[id] = item.transform.localEulerAngles.y;
				obj_rot_z[id] = item.transform.localEulerAngles.z;
			}
			id ++;
		}

		id = 0;

		machine the_machine = new machine ();

		the_machine.obj_count = obj_count;
		the_machine.object_tupe = object_tupe;
        the_machine.device_id = device_ids;
		the_machine.obj_pos_x = obj_pos_x;
		the_machine.obj_pos_y = obj_pos_y;
		the_machine.obj_pos_z = obj_pos_z;
		the_machine.obj_rot_x = obj_rot_x;
		the_machine.obj_rot_y = obj_rot_y;
		the_machine.obj_rot_z = obj_rot_z;
        
		// File.Create replaces any file with that name, so saving under an existing name
		// overwrites it.
		BinaryFormatter bf = new BinaryFormatter ();
        FileStream file = File.Create (Application.persistentDataPath + "/saves1/" + car_name + ".gn");
		
		bf.Serialize(file, the_machine);
		
		file.Close();


		// The flag is consumed, so later saves are not sent.
		if (send_to_base) {
			send_to_base = false;



            firebase_manager.SendMessage("SetMech", car_name, SendMessageOptions.DontRequireReceiver);
		
		}

        // Always ends in the editor with the save and menu windows closed, whatever state called
        // it.
        save_gui.gameObject.SetActive(false);
        menu.SetActive(false);
		constructor_gui.gameObject.SetActive (true);
		orbit_cam.SendMessage ("StartGame", SendMessageOptions.DontRequireReceiver);

		state = "constructor";


    }

    /// <summary>
    /// Rebuilds the save list, only from the menu. Old buttons are destroyed, and one button is
    /// made per .gn file other than temp, carrying its name without extension. The emptiness test
    /// counts every file in the folder, of any type: a lone temp.gn gives 1 and shows the message
    /// instead, while one save plus its thumbnail gives 2 and keeps the list.
    /// </summary>
    public void Load(){
        
        if (state == "menu")
            {
                state = "load";

				constructor_gui.gameObject.SetActive (false);
				recenter_button.SetActive (false);
                
				for (int i = 0; i < buttons_scroll.childCount; i++) {
					Destroy (buttons_scroll.GetChild (i).gameObject);
				}

                if (!Directory.Exists(Application.persistentDataPath + "/saves1"))
                {
                    Directory.CreateDirectory(Application.persistentDataPath + "/saves1");
                }

                DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/saves1/");
                FileInfo[] info = dir.GetFiles();
                                
                foreach (FileInfo f in info)
                {

                    if (f.Extension == ".gn" && Path.GetFileNameWithoutExtension(f.Name) != "temp")
                    {
						load_temp_button = Instantiate (load_button);
						load_temp_button.transform.SetParent (buttons_scroll);
						load_temp_button.transform.localScale = new Vector3(1f, 1f, 1f);
						load_temp_button.transform.Find ("Text").GetComponent<Text> ().text = Path.GetFileNameWithoutExtension (f.Name);
						load_temp_button.GetComponent<load_button>().target_file = Path.GetFileNameWithoutExtension (f.Name); 

                    }
                }

				load_gui.gameObject.SetActive (true);
				
				if (info.Length < 2) {
					
					load_gui.gameObject.SetActive(false);
					constructor_gui.gameObject.SetActive (true);

					state = "mes";
					
					mes.gameObject.SetActive(true);
				}

            }

			
    }

    /// <summary>
    /// Returns from the save list to the menu state with the editor GUI shown.
    /// </summary>
    public void CenselLoad(){
		   
		constructor_gui.gameObject.SetActive (true);
		load_gui.gameObject.SetActive (false);


		orbit_cam.SendMessage ("StartGame", SendMessageOptions.DontRequireReceiver);
        state = "menu";
    }


    /// <summary>
    /// Replaces the construction with the one in saves1/&lt;file_load&gt;.gn. When file_load is
    /// "temp" and no such file exists, it uses the built-in "temp" resource instead. Runs as a
    /// coroutine, started by CreateButtons and by load buttons, and waits between blocks. It ends
    /// in the editor state with part 0 selected and the rating counter bumped.
    /// </summary>
    public IEnumerator Loading(string file_load){

		constructor_gui.gameObject.SetActive (true);
		load_gui.gameObject.SetActive (false);
        
		if (temp_obj != null) {
			Destroy (temp_obj);
		}

        // Destroy is deferred to the end of the frame, so childCount and the indexes stay stable
        // while this loop runs.
        for (int z = 0; z < root_obj.transform.childCount; z++)
        {
            if (root_obj.transform.GetChild(z).GetComponent<menu_image>() != null)
            {
                Destroy(root_obj.transform.GetChild(z).gameObject);
            }
        }
        if(File.Exists(Application.persistentDataPath + "/saves1/" + file_load + ".gn") || file_load == "temp"){
            BinaryFormatter bf = new BinaryFormatter();
            // MachineBinder accepts only the machine type, so any other type named in the file
            // makes Deserialize throw SerializationException.
            bf.Binder = new MachineBinder();
            machine the_loading_machine = new machine();
            
            if (File.Exists(Application.persistentDataPath + "/saves1/" + file_load + ".gn"))
            {
                FileStream file = File.Open(Application.persistentDataPath + "/saves1/" + file_load + ".gn", FileMode.Open);

                // On a bad file the error window shows and the empty machine made above is kept;
                // its obj_count of 0 builds nothing.
                try
                {
                    the_loading_machine = (machine)bf.Deserialize(file);
                }
                catch(System.Runtime.Serialization.SerializationException){
                    load_mech_error.SetActive(true);
                    print("error dats");
                }
                
                file.Close();

            }
            else
            {
                // The fallback design is read from the raw bytes of a TextAsset resource.
                TextAsset default_design = Resources.Load("temp") as TextAsset;
                System.IO.MemoryStream stream = new System.IO.MemoryStream(default_design.bytes);
                
                the_loading_machine = (machine)bf.Deserialize(stream);
            }

			all_transforms = null;
			for (int i = 0; i < the_loading_machine.obj_count; i++) {

				// Every prefab in objs whose name equals the saved name is instantiated; a saved
				// name with no match is skipped.
				foreach(GameObject item in objs)
					if(item.name == the_loading_machine.object_tupe[i]){
						
						temp_obj = Instantiate(item, Vector3.zero, Quaternion.identity);
						
						// WaitForSeconds resumes on a later frame, so blocks appear at most one
						// per frame.
						yield return new WaitForSeconds(0.001f);
						
						temp_obj.name = item.name;
						temp_obj.transform.SetParent(root_obj.transform);

						// The pose is applied after parenting, so the saved local values are read
						// as relative to root_obj.
						temp_obj.transform.localPosition = new Vector3(the_loading_machine.obj_pos_x[i], the_loading_machine.obj_pos_y[i], the_loading_machine.obj_pos_z[i]);
						temp_obj.transform.localEulerAngles = new Vector3(the_loading_machine.obj_rot_x[i], the_loading_machine.obj_rot_y[i], the_loading_machine.obj_rot_z[i]);
                        
                        temp_obj.GetComponent<menu_image>().device_id = the_loading_machine.device_id[i];

						temp_obj = null;
					}
			}

        }else{

			state = "mes";

			mes.gameObject.SetActive (true);

		}
		
        all_transforms = null;

        // "tempory_user_mech" is deleted once loaded, so it does not stay in the save list.
        if (file_load == "tempory_user_mech")
        {
            File.Delete(Application.persistentDataPath + "/saves1/" + file_load + ".gn");
        }

        menu.SetActive(false);

		state = "constructor";

		// Selects the first palette part, with no button passed.
		Changeobj (0, null);

		RateGameQ ();

    }

	/// <summary>
	/// Closes the message and returns to the menu state.
	/// </summary>
	public void PonMes(){

		state = "menu";

		mes.gameObject.SetActive (false);
	}



    private void ClearClass()
    {
        machine m_class = new machine();
        m_class.obj_count = 0;
        m_class.object_tupe = null;
        m_class.obj_pos_x = null;
        m_class.obj_pos_y = null;
        m_class.obj_pos_z = null;
        m_class.obj_rot_x = null;
        m_class.obj_rot_y = null;
        m_class.obj_rot_z = null;

    }
}
