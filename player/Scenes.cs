/*
 * Registers builders for the two scenes by index, so loading scene 0 or 1 builds it from code.
 * Scene 1 is built in dependency order: localise, the machine root and its joints, the camera with
 * the constructor, then the canvas wired to that constructor. After those come the musicbox-only
 * or orbit-camera setup, the other scene objects, and finally the prefabs handed to the
 * constructor and firebase_manager. musicbox is set by Player.Start before scenes load and selects
 * the layout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using static Build;

/// <summary>
/// The game's two scenes as the editor would hold them: scene 0 "loader" with the services that
/// live for the whole run, and scene 1 "constructor" with the camera, the canvas, the root of the
/// machine and the block prefabs. Art is blank; sounds are named empty clips.
/// </summary>
static partial class Scenes
{
	public static bool musicbox;

	public static void Register()
	{
		SceneManager.Register(0, "loader", Loader);
		SceneManager.Register(1, "constructor", Constructor);
	}

	static void Loader()
	{
		Add<loader>(Obj("loader", null, Vector3.zero));
		Add<billing>(Obj("billing", null, Vector3.zero, "billing"));
		Add<analitics>(Obj("analitics", null, Vector3.zero, "analit"));
		Add<ads_manager>(Obj("ads_manager", null, Vector3.zero));
	}

	/// <summary>
	/// This rotation is shared by every joint on the root.
	/// </summary>
	static readonly Vector3 up = new Vector3(-90, 0, 0);

	static void Constructor()
	{
		// Texts.Fill fills the localise arrays when the component is added.
		Add<localise>(Obj("localize", null, Vector3.zero, "localize"), Texts.Fill);

		GameObject root = Obj("root", null, Vector3.zero, "Player");
		Add<Rigidbody>(root, b => b.isKinematic = true);
		// The musicbox variant places three joints along z at height 0.6; the normal root has four
		// joints one unit around the origin.
		if (musicbox)
			Joints(root.transform, (new Vector3(0, 0.6f, -1), up), (new Vector3(0, 0.6f, 0), up), (new Vector3(0, 0.6f, 1), up));
		else
			Joints(root.transform, (new Vector3(-1, 0, 0), up), (new Vector3(1, 0, 0), up), (new Vector3(0, 0, 1), up), (new Vector3(0, 0, -1), up));

		GameObject pivot = Obj("orbit_cam", null, Vector3.zero, "orbit_cam");
		// The normal camera is 8 along z and turned 180 degrees to face the pivot, which matches
		// the orbit_camera dist of 8.
		GameObject cam_obj = Obj("camera", pivot.transform, musicbox ? new Vector3(0, 0, -10) : new Vector3(0, 0, 8), "MainCamera");
		if (!musicbox) cam_obj.transform.localEulerAngles = new Vector3(0, 180, 0);
		Add<Camera>(cam_obj);
		Add<AudioSource>(cam_obj);
		constructor constr = Add<constructor>(cam_obj, c => { c.start_sound = Clip("start"); c.erasing_ico = Sprite("erasing"); c.building_ico = Sprite("building");
			c.erase_ico = Sprite("erase"); c.build_ico = Sprite("build"); });
		Add<screehoter>(cam_obj);

		// The canvas needs the constructor, because its buttons are wired to it.
		GameObject gui = Canvas(constr);

		if (musicbox)
		{
			pivot.transform.eulerAngles = new Vector3(10, 90, 0);
			GameObject test = Obj("test", null, Vector3.zero);
			Add<music_box_cam>(pivot, c => { c.max_zoom = -20; c.min_zoom = -4; c.zoom_speed = 5; c.max_pos = 5; c.move_speed = 2; c.rot_speed = 60; c.test = test.transform; });
			GameObject box = Obj("box", null, Vector3.zero, "box");
			GameObject notes_obj = Obj("notes", box.transform, Vector3.zero, "note");
			string[] names = { "do", "re", "mi" };
			// This path exists only after Canvas has built the panel.
			GameObject notes_window = gui.transform.Find("constructor/notes").gameObject;
			for (int i = 0; i < names.Length; i++)
			{
				// Notes sit at z -1, 0 and 1, the same as the three musicbox root joints.
				GameObject note = Obj("note_" + names[i], notes_obj.transform, new Vector3(1.6f, -0.9f, i - 1));
				Add<AudioSource>(note, a => { a.clip = Clip(names[i]); a.playOnAwake = false; });
				Add<SphereCollider>(note, c => { c.radius = 0.3f; c.isTrigger = true; });
				Add<music_note>(note);
				// Labels go at x 600 with y 100, 180 and 260, and each gets a child that carries a
				// LineRenderer.
				Add<LineRenderer>(Obj("line", Label("label_" + names[i], notes_window.transform, names[i], 600, 100 + 80 * i).transform, Vector3.zero));
			}
			Add<notes>(notes_window);
			Add<rotate_child>(Obj("gear", box.transform, new Vector3(0, -1, 0)), r => { r.z = true; r.percent = 0.5f; });
		}
		else
		{
			pivot.transform.eulerAngles = new Vector3(-30, 0, 0);
			Add<orbit_camera>(pivot, c => { c.dist = new Vector3(0, 0, 8); c.angle = new Vector3(-30, 0, 0); c.speed_rot = 0.3f; c.zoom_speed = 5; });
		}

		firebase_manager shared = Add<firebase_manager>(Obj("firebase", null, Vector3.zero, "firebase"));
		GameObject music_obj = Obj("music", null, Vector3.zero);
		Add<AudioSource>(music_obj, a => { a.volume = 0; a.clip = Clip("theme"); });
		Add<music>(music_obj);
		Add<clock_light>(Obj("light", null, Vector3.zero));
		Add<rotator>(Obj("fan", null, new Vector3(0, 5, 5)), r => r.speed = new Vector3(0, 0, 90));
		GameObject spark = Obj("spark", null, new Vector3(0, 10, 0));
		Add<SphereCollider>(Obj("glow", spark.transform, Vector3.zero));
		Add<time_destrucor>(spark, t => t.timer = 1);
		GameObject ambient = Obj("ambient", null, Vector3.zero);
		Add<AudioSource>(ambient);
		Add<sounds>(ambient, s => s.clips = new[] { Clip("wind"), Clip("birds") });
		GameObject debug = Obj("debug", null, new Vector3(0, -10, 0));
		Obj("center", debug.transform, new Vector3(0, 0.5f, 0));
		Add<Rigidbody>(debug, b => b.isKinematic = true);
		Add<ConfigurableJoint>(debug);
		Add<tests>(debug, t => t.cen = debug.transform.Find("center").gameObject);

		// The prefabs are built last, between BeginAssets and EndAssets, and assigned to the
		// fields the constructor and firebase_manager use.
		Engine.BeginAssets();
		constr.objs = Prefabs.Blocks();
		constr.button_example = Prefabs.PaletteButton();
		constr.load_button = Prefabs.LoadButton();
		constr.config_button = Prefabs.KeyRow();
		shared.entry = Prefabs.SharedEntry();
		Engine.EndAssets();
	}
}
