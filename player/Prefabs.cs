using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The prefabs of scene 1, one block a palette category and a few more: each block spans one unit
/// along its local z from 0.15 in front of its pivot (a marble is a sphere there), with a joint
/// a quarter unit outside each face. A joint that a block was placed on is 0.15 from that block,
/// within constructor's 0.2 for an occupied joint, and its own block is 0.25 away.
/// </summary>
static class Prefabs
{
	static GameObject Block(string name, int category, int id, bool bayed, int cost, Color color, bool joints = true)
	{
		GameObject b = Obj(name, null, Vector3.zero);
		Add<menu_image>(b, m => { m.category_index = category; m.my_id = id; m.bayed = bayed; m.cost = cost; m.img = Sprite(name); });
		if (joints) Add<BoxCollider>(b, c => c.center = new Vector3(0, 0, 0.65f));
		else Add<SphereCollider>(b, c => { c.center = new Vector3(0, 0, 0.55f); c.radius = 0.4f; });
		Add<MeshRenderer>(b, r => r.material.color = color);
		if (joints)
			Joints(b.transform, (new Vector3(0, 0, 1.4f), Vector3.zero), (new Vector3(0.75f, 0, 0.65f), new Vector3(0, 90, 0)), (new Vector3(-0.75f, 0, 0.65f), new Vector3(0, -90, 0)),
				(new Vector3(0, 0.75f, 0.65f), new Vector3(-90, 0, 0)), (new Vector3(0, -0.75f, 0.65f), new Vector3(90, 0, 0)));
		return b;
	}

	public static GameObject[] Blocks()
	{
		var blocks = new List<GameObject>();
		blocks.Add(Block("wood", 0, 0, true, 0, new Color(0.6f, 0.4f, 0.2f)));
		blocks.Add(Block("metal", 1, 1, false, 50, new Color(0.7f, 0.7f, 0.7f)));

		GameObject piston = Block("piston", 2, 2, true, 0, Color.white);
		GameObject shtock = Obj("shtock", piston.transform, new Vector3(0, 0, 0.65f));
		Add<Rigidbody>(shtock, r => r.isKinematic = true);
		Add<MeshRenderer>(shtock);
		Add<moved_obj>(piston, m => { m.rotation = true; m.keys.Add(new MovedKey { direction = 1, value = 45, time = 1 }); });
		blocks.Add(piston);

		GameObject note = Block("note", 3, 3, true, 0, Color.yellow);
		Add<AudioSource>(note, a => { a.clip = Clip("note"); a.playOnAwake = false; });
		Add<music_note>(note);
		blocks.Add(note);

		GameObject marble = Block("ball", 4, 4, true, 0, Color.white, false);
		marble.tag = "ball";
		Add<Rigidbody>(marble, r => r.isKinematic = true);
		Add<ConfigurableJoint>(marble);
		Add<rb_awake>(marble);
		Add<ball>(marble);
		blocks.Add(marble);

		GameObject gun = Block("cannon", 4, 5, true, 0, Color.black);
		Add<Animator>(gun);
		Add<AudioSource>(gun, a => { a.clip = Clip("shot"); a.playOnAwake = false; });
		Add<shoot_translator>(gun);
		GameObject barrel = Obj("barrel", gun.transform, new Vector3(0, 0, 1.25f));
		Add<SphereCollider>(barrel, c => { c.radius = 0.35f; c.isTrigger = true; });
		Add<cannon>(barrel);
		blocks.Add(gun);

		GameObject gear = Block("gear", 1, 6, true, 0, Color.green);
		Add<root_val>(gear, r => r.speed = 90);
		blocks.Add(gear);
		return blocks.ToArray();
	}

	/// <summary>A palette button: ButtonPress on a Button, a hidden lock with the cost, the block's picture and name.</summary>
	public static GameObject PaletteButton()
	{
		GameObject b = Ui("element", null);
		Add<Image>(b);
		ButtonPress press = Add<ButtonPress>(b);
		Add<Button>(b).onClick.AddPersistentListener(press, "OnClick");
		GameObject lock_obj = Ui("lock", b.transform, 0, 0, false);
		Add<Image>(lock_obj);
		Label("cost", lock_obj.transform);
		Add<Image>(Ui("Image", b.transform));
		Label("Text", b.transform);
		return b;
	}

	/// <summary>A save in the load list; its Button's listener is added by load_button itself.</summary>
	public static GameObject LoadButton()
	{
		GameObject b = Ui("save", null);
		Add<Image>(b);
		Add<Button>(b);
		load_button load = Add<load_button>(b);
		Label("Text", b.transform);
		Button("remove", b.transform, 150, 0, (load, "SendRemove", null));
		return b;
	}

	/// <summary>A shared design: its Button loads it through firebase_manager, then load_button's own listener; two rating buttons.</summary>
	public static GameObject SharedEntry()
	{
		GameObject e = Ui("mech", null);
		Add<Image>(e);
		load_button load = Add<load_button>(e, l => l.user_mechs = true);
		Add<Button>(e).onClick.AddPersistentListener(load, "SendLoad");
		Label("Text", e.transform);
		Label("name", e.transform);
		foreach (bool plus in new[] { true, false })
		{
			rating_change rate = Add<rating_change>(Ui(plus ? "plus" : "minus", e.transform, plus ? 200 : 250, 0), r => r.rating_pluse = plus);
			Add<Button>(rate.gameObject).onClick.AddPersistentListener(rate, "Rating");
		}
		return e;
	}

	/// <summary>A key row of a moving part.</summary>
	public static GameObject KeyRow()
	{
		GameObject row = Ui("key", null);
		config_value value = Add<config_value>(row);
		Label("number", row.transform);
		Field("time", row.transform, 40, 0, value, "TimeChanged");
		Field("value", row.transform, 80, 0, value, "ValueChanged");
		Button("remove", row.transform, 120, 0, (value, "RemoveKey", null));
		return row;
	}
}
