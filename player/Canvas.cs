/*
 * Builds scene 1's UI hierarchy under a root "GUI" and returns that root. Every button is wired by
 * method name, with an optional argument, mostly to the given constructor. Children get fixed
 * names and positions because other code finds them by path: "constructor/notes" in Scenes, and
 * the names that Player.Find resolves. A few steps call Find on a child created just before them,
 * so each of those must stay after the creation it looks up. Captions and window titles get a
 * getmytext id that indexes the caption arrays Texts fills, so changing an id changes the text
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Scene 1's canvas "GUI": every window, button and label that the scripts look up, with the
/// buttons wired to the constructor as the inspector would.
/// </summary>
static partial class Scenes
{
	static GameObject Canvas(constructor c)
	{
		GameObject gui = Ui("GUI", null, 0, 0, true, "GUI");
		Transform g = gui.transform;
		Ui("help_q", g, 400, 300, false);
		// The label's starting text "Zoom" matches english[26], the id that getmytext receives on
		// the next line.
		Label("Text", Button("recenter", g, 740, 560, (c, "RecenterCamera", null)).transform, "Zoom");
		// This Find only works because the "Text" label was created under "recenter" on the line
		// above.
		Add<getmytext>(g.Find("recenter/Text").gameObject, t => t.my_id = 26);
		Ui("recenter_help", g, 400, 500, false);
		Add<local_localisator>(Label("title", g, "", 400, 590).gameObject, t => { t.en = "Sandbox"; t.ru = "Песочница"; t.cn = "沙盒"; });
		Add<fps_counter>(Label("fps", g, "", 40, 590).gameObject);
		Add<click>(Ui("click", g, 0, 0).AddComponent<Image>().gameObject);
		Add<MoveControl>(Ui("drag_mark", g, 400, 300).AddComponent<Image>().gameObject);

		// The building panel.
		GameObject panel = Ui("constructor", g, 0, 0, true, "constructor");
		Transform p = panel.transform;
		Add<click_tester>(panel);
		// obj_img is the panel's first "Image" child and sits at (60, 540), above the money
		// display at (60, 480).
		Add<Image>(Ui("obj_img", p, 60, 540));
		Add<helper>(panel);
		// The build button gets two listeners: CanCreate with true, then Create.
		Button build = Button("build", p, 700, 40, (c, "CanCreate", true), (c, "Create", null));
		Caption(build, 1);
		Add<Image>(Ui("Image", build.transform));
		Button destroy = Button("destroy", p, 700, 100, (panel.GetComponent<helper>(), "ToDestroy", null));
		Caption(destroy, 2);
		Add<Image>(Ui("Image", destroy.transform));
		Caption(Button("play", p, 740, 300, (c, "StartGame", null)), 0);
		Label("Text", Add<Image>(Ui("money", p, 60, 480)).transform, "0");
		Add<text_effect>(p.Find("money/Text").gameObject);
		Button("rot_ten", p, 640, 160, (c, "rotate_ten", null));
		Button("rot", p, 700, 160, (c, "rotate", null));
		Button("cos_control", p, 640, 220, (c, "ConfigMode", null));
		Caption(Button("menu", p, 740, 500, (c, "OpemMenu", null)), 4);
		Label("del_help", p, "", 400, 560).gameObject.SetActive(false);
		// destroy_all shares the build/destroy column area but starts hidden, with two constructor
		// listeners: destr, then DeleteAllQ.
		Button("destroy_all", p, 640, 100, (c, "destr", null), (c, "DeleteAllQ", null)).gameObject.SetActive(false);
		Caption(Button("help", p, 740, 440, (c, "ShowHelps", null)), 21);
		Caption(Button("notes_button", p, 740, 380, (c, "ShowNotes", null)), 22);
		Caption(Button("shop_button", p, 60, 420, (c, "OpenShop", null)), 15);
		Button("return", p, 640, 280, (c, "ReturnShaft", null));
		Ui("notes", p, 0, 0, false);

		GameObject elements = Ui("elements", p, 120, 0);
		Add<Animator>(elements);
		Add<anumator_reanimate>(elements);
		GameObject tabs = Ui("tupes", elements.transform, 0, 40);
		// The order here matches the category indices the block prefabs use. woods is 0 (wood),
		// metall is 1 (metal, gear), moved is 2 (piston), decor is 3 (note), and marbles is 4
		// (ball, cannon). OpenCategory receives that index.
		string[] categories = { "woods", "metall", "moved", "decor", "marbles" };
		for (int i = 0; i < categories.Length; i++)
		{
			// Tabs sit 60 apart, so the five tabs cover x 0 to 240 and "close" at 300 comes right
			// after them.
			Button(categories[i], tabs.transform, 60 * i, 0, (c, "OpenCategory", i));
			Add<ScrollRect>(Ui(categories[i], elements.transform, 0, 100));
			// Each category page gets a "buttons" child; the Find relies on the page created on
			// the line above.
			Ui("buttons", elements.transform.Find(categories[i]));
		}
		Button("close", tabs.transform, 300, 0, (c, "CloseAll", null));

		Window("true_bay_element", p, 17, ("yes", c, "TrueBayItem"), ("no", c, "CanselTrueBayItem"));
		Window("no_money", p, 16, ("shop", c, "OpenShop"), ("back", c, "CanselNoMoney"));
		GameObject shop = Window("shop", p, 15, ("close", c, "CloseShop"));
		GameObject packs = Ui("s", shop.transform);
		string[] skus = { "1", "2", "4", "8" };
		for (int i = 0; i < skus.Length; i++)
			Label("cost", Button("Button", Ui((i + 1).ToString(), packs.transform, 100 * i, 0).transform, 0, 0, (c, "TrueBayGold", skus[i])).transform, "");
		// "free" takes the slot after the four packs, at x 400.
		Button("free", packs.transform, 400, 0, (c, "TrueGetFreeGold", null));

		// The play controls; each hold button presses and releases.
		GameObject controls = Ui("controls", g, 0, 0, false);
		Transform k = controls.transform;
		GameObject money = Ui("money", k, 400, 560);
		Add<Animator>(money);
		Add<AudioSource>(money, a => { a.clip = Clip("coin"); a.playOnAwake = false; });
		Label("Text", money.transform, "0");
		Add<add_money>(money, m => m.range = 0.1f);
		(string name, string method, bool press, bool release)[] holds = {
			("fire", "TFire", true, false), ("fire_end", "FireEnd", true, false), ("go", "Rool", true, false), ("back", "RoolBack", true, false),
			("left", "TurnLeft", true, false), ("right", "TurnRight", true, false), ("fun_up", "FunUp", true, false), ("fun_down", "FunDowm", true, false) };
		// Each control gets two listeners on the same method, first with the press value and then
		// with the release value. Buttons sit 60 apart from x 60, so fire is at 60 and fun_down (i
		// = 7) is at 480.
		for (int i = 0; i < holds.Length; i++)
			Add<custom_button>(Button(holds[i].name, k, 60 + 60 * i, 40, (c, holds[i].method, holds[i].press), (c, holds[i].method, holds[i].release)).gameObject);
		Button("reload", k, 740, 560, (c, "ReloadLevel", null));
		Button("next_ball", k, 740, 500, (c, "GetNextBallFocus", null));

		// Save and load.
		GameObject save = Ui("save_gui", g, 400, 300, false);
		// The name field sits inside the save window's "Panel" child and calls EnterEnded on the
		// constructor.
		Field("name", Ui("Panel", save.transform).transform, 0, 0, c, "EnterEnded");
		GameObject load = Ui("load_gui", g, 400, 300, false);
		Ui("buttons", Add<ScrollRect>(Ui("scroll", load.transform)).transform);
		Button("close", load.transform, 0, -200, (c, "CenselLoad", null));
		Window("mes", g, 12, ("ok", c, "PonMes"));
		Ui("mech_load_error", g, 400, 300, false);

		// With eight buttons, Window places five in the first row. "quit" (i = 6) lands at (-100,
		// -160) and "close" (i = 7) at (0, -160). "save" is added separately because it passes
		// false.
		GameObject menu = Window("menu_window", g, 4, ("load", c, "Load"), ("share", c, "CheckSendBan"), ("users", c, "OpenUsersMechs"),
			("site", c, "OpenSite"), ("vk", c, "OpenVK"), ("rules", c, "OpenRulezz"), ("quit", c, "QuitGame"), ("close", c, "CloseMenu"));
		Button("save", menu.transform, 0, 0, (c, "Save", false));
		Window("rate_q", g, 23, ("yes", c, "YesRate"), ("no", c, "NoRate"));
		Label("cost", Ui("offer", g, 400, 300, false).transform);
		Window("delete_all_q", g, 12, ("yes", c, "DeleteAllYes"), ("no", c, "DeleteAllNo"));
		Window("build_natif", g, 12, ("close", c, "CloseBanNatification"), ("delete_all", c, "BanNatifDelAll"));
		Window("send_ban_natif", g, 12, ("close", c, "SendBanClose"), ("remove", c, "SendBanRemove"));
		Window("blocks_count_natif", g, 12, ("close", c, "SendBanClose"));
		// This name field is created with no target or method.
		Field("name", Window("sender_nick", g, 3, ("send", c, "SendMech")).transform, 0, 0);
		Add<thank_you>(Label("ads_off", Window("thanks", g, 18, ("close", c, "CloseThanksWindow")).transform, "Ads are off").gameObject);

		GameObject config = Ui("config_mode", g, 0, 0, false);
		Window("chose_obj", config.transform, 12, ("close", c, "CloseConfigMode"));
		GameObject timing = Window("config", config.transform, 12, ("add", c, "AddNewConfigValue"), ("close", c, "CloseConfigMode"));
		Ui("buttons", Add<ScrollRect>(Ui("timing", timing.transform)).transform);

		GameObject tips = Window("tips_helps", g, 21, ("next", c, "NextTip"), ("prev", c, "PrevTip"), ("close", c, "CloseHelps"));
		// The tips window gets three hidden labels named "0", "1" and "2", with the texts "Tip 1"
		// to "Tip 3".
		for (int i = 0; i < 3; i++) Label(i.ToString(), tips.transform, "Tip " + (i + 1)).gameObject.SetActive(false);
		// The Find needs label "0" from the line above, and only that first tip gets English and
		// Russian text.
		Add<help_localise>(tips.transform.Find("0").gameObject, h => { h.txt_en = "Tap a joint to place the selected block."; h.txt_ru = "Нажмите на якорь, чтобы поставить блок."; });

		GameObject users = Window("users_mechs", g, 7, ("left", c, "LeftPage"), ("right", c, "RightPage"), ("by_rating", c, "SortByRating"),
			("by_date", c, "SortByDate"), ("close", c, "CloseUserMecs"));
		Ui("buttons", Ui("scroll", users.transform).transform);
		// "already" is nested inside the shared-designs window, so it shows only while that window
		// is active.
		Window("already", users.transform, 12, ("ok", c, "AlreadyCloseMess"));
		return gui;
	}

	/// <summary>
	/// A caption is a child named "Text" whose getmytext id picks the localised string. For
	/// example, id 1 gives "Build".
	/// </summary>
	static void Caption(Button b, int id) => Add<getmytext>(Label("Text", b.transform).gameObject, t => t.my_id = id);

	/// <summary>A hidden window with a localised title and buttons wired to the constructor.</summary>
	static GameObject Window(string name, Transform parent, int title, params (string name, constructor target, string method)[] buttons)
	{
		// Windows start hidden at (400, 300) and take their title from the caption id. Buttons
		// fill rows of five, 100 apart from x -200, and each row is 60 lower from y -100. For
		// example, button 5 starts the second row at (-200, -160). Every button is invoked with no
		// argument.
		GameObject w = Ui(name, parent, 400, 300, false);
		Add<getmytext>(Label("title", w.transform).gameObject, t => t.my_id = title);
		for (int i = 0; i < buttons.Length; i++)
			Button(buttons[i].name, w.transform, -200 + 100 * (i % 5), -100 - 60 * (i / 5), (buttons[i].target, buttons[i].method, null));
		return w;
	}
}
