/*
 * Checks sharing a design, browsing, paging and sorting shared designs, rating them once per
 * device, and loading one. Shared entries are read back from the JSON file in the data folder
 * under its mechs key. Seed overwrites that file with five known entries after the game starts, so
 * opening the users list afterwards sees them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class SharingTests
{
	static void Share(string nick, string name) => Game.Do("click GUI/constructor/menu", "click GUI/menu_window/share",
		"type GUI/sender_nick/name " + nick, "click GUI/sender_nick/send", "type GUI/save_gui/Panel/name " + name, "wait 0.1");

	static JsonNode Shared => JsonNode.Parse(File.ReadAllText(Path.Combine(Game.Data, "firebase.json")))["mechs"];

	[Fact]
	public void ADesignOfSevenBlocksIsSharedUnderANickAndAName()
	{
		Game.StartEmpty();
		// Six taps place six blocks, and sharing is then stopped by blocks_count_natif. After a
		// seventh block the share goes through.
		foreach (string joint in new[] { "root/joint[0]", "root/joint[1]", "root/joint[2]", "root/joint[3]", "root/wood/joint[0]", "root/wood[1]/joint[0]" })
			Game.TapOn(joint);
		Game.Do("click GUI/constructor/menu", "click GUI/menu_window/share");
		Assert.True(Game.Active("GUI/blocks_count_natif"));
		Game.Do("click GUI/blocks_count_natif/close");
		Game.TapOn("root/wood[2]/joint[0]");
		Share("Ann", "tower");
		JsonNode tower = Shared["tower"];
		Assert.Equal("Ann", (string)tower["nick"]);
		Assert.Equal("device-1", (string)tower["device"]);
		Assert.Equal(0, (int)tower["rating"]);
		// The shared data is the base64 of the saved tower.gn, so sharing also writes the design
		// to saves1.
		Assert.Equal(File.ReadAllBytes(Path.Combine(Game.Data, "saves1", "tower.gn")), Convert.FromBase64String((string)tower["data"]));
		Assert.False(Game.Active("GUI/sender_nick"));
		Assert.True(Game.Active("GUI/constructor"));
	}

	[Fact]
	public void ForeignBlocksBlockSharingUntilClosedOrRemoved()
	{
		Game.Start();
		// The default design's foreign blocks open send_ban_natif instead of the nick prompt, and
		// its remove deletes all four blocks.
		Game.Do("click GUI/constructor/menu", "click GUI/menu_window/share");
		Assert.True(Game.Active("GUI/send_ban_natif"));
		Assert.False(Game.Active("GUI/sender_nick"));
		Game.Do("click GUI/send_ban_natif/close");
		Assert.Equal(4, Game.Blocks);
		Game.Do("click GUI/constructor/menu", "click GUI/menu_window/share", "click GUI/send_ban_natif/remove", "wait 0.1");
		Assert.Equal(0, Game.Blocks);
		Assert.False(Game.Active("GUI/send_ban_natif"));
	}

	/// <summary>Five shared designs (the bundled default's blocks): ratings 0..4, dates one day apart, voted on by "voter".</summary>
	static void Seed()
	{
		// Ratings rise from m0 to m4 while dates fall, so date order begins at m0 and rating order
		// begins at m4.
		string design = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "temp.bytes")));
		var mechs = new JsonObject();
		for (int i = 0; i < 5; i++)
			mechs["m" + i] = new JsonObject { ["nick"] = "n" + i, ["device"] = "d", ["date"] = "2026-01-0" + (5 - i) + " 10:00:00",
				["rating"] = i, ["data"] = design, ["voters"] = new JsonObject { ["voter"] = true } };
		File.WriteAllText(Path.Combine(Game.Data, "firebase.json"), new JsonObject { ["mechs"] = mechs }.ToJsonString());
	}

	static string[] Listed => Enumerable.Range(0, Game.Find("GUI/users_mechs/scroll/buttons").transform.childCount)
		.Select(i => Game.Find("GUI/users_mechs/scroll/buttons").transform.GetChild(i).Find("name").GetComponent<UnityEngine.UI.Text>().text).ToArray();

	[Fact]
	public void SharedDesignsPageAndSortWithinBounds()
	{
		Game.Start();
		Seed();
		Game.Do("click GUI/constructor/menu", "click GUI/menu_window/users", "wait 0.1");
		// A page holds four designs. left on the first page stays put, and two clicks on right
		// still end on the last page, which holds only m4.
		Assert.Equal(new[] { "m0", "m1", "m2", "m3" }, Listed);
		Game.Do("click GUI/users_mechs/left", "wait 0.1");
		Assert.Equal(new[] { "m0", "m1", "m2", "m3" }, Listed);
		Game.Do("click GUI/users_mechs/right", "click GUI/users_mechs/right", "wait 0.1");
		Assert.Equal(new[] { "m4" }, Listed);
		Game.Do("click GUI/users_mechs/by_rating", "wait 0.1");
		Assert.Equal(new[] { "m4", "m3", "m2", "m1" }, Listed);
		Game.Do("click GUI/users_mechs/by_date", "wait 0.1");
		Assert.Equal(new[] { "m0", "m1", "m2", "m3" }, Listed);
		Game.Do("click GUI/users_mechs/close", "wait 0.1");
		Assert.False(Game.Active("GUI/users_mechs"));
		Assert.Empty(Listed);
		Assert.True(Game.Active("GUI/constructor"));
	}

	[Fact]
	public void ADeviceRatesOnceAndLoadsASharedDesign()
	{
		// The device voter2 differs from the seeded voter, so its plus raises m1's rating from 1
		// to 2, and its later minus is refused with the already notice.
		Game.StartEmpty("--device", "voter2");
		Seed();
		Game.Do("click GUI/constructor/menu", "click GUI/menu_window/users", "wait 0.1");
		Game.Do("click GUI/users_mechs/scroll/buttons/mech(Clone)[1]/plus", "wait 0.1");
		Assert.Equal(2, (int)Shared["m1"]["rating"]);
		// A row's text is the nick and the rating joined by two spaces.
		Assert.Equal("n1  2", Game.Text("GUI/users_mechs/scroll/buttons/mech(Clone)[1]/Text"));
		Game.Do("click GUI/users_mechs/scroll/buttons/mech(Clone)[1]/minus", "wait 0.1");
		Assert.Equal(2, (int)Shared["m1"]["rating"]);
		Assert.True(Game.Active("GUI/users_mechs/already"));
		Game.Do("click GUI/users_mechs/already/ok");
		Assert.False(Game.Active("GUI/users_mechs/already"));
		// Loading the third row builds its four blocks, leaves no temporary save in saves1 and
		// closes the list.
		Game.Do("click GUI/users_mechs/scroll/buttons/mech(Clone)[2]", "wait 0.5");
		Assert.Equal(4, Game.Blocks);
		Assert.False(File.Exists(Path.Combine(Game.Data, "saves1", "tempory_user_mech.gn")));
		Assert.False(Game.Active("GUI/users_mechs"));
		Assert.True(Game.Active("GUI/constructor"));
	}
}
