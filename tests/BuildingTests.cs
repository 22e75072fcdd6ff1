/*
 * Drives the builder screen through Game's command helpers and checks what a player would see:
 * palette locks and costs, buying blocks with gold, placing and erasing blocks on joints, saving,
 * loading and removing designs, play mode, tips, the rate prompt and the menu links. Each test
 * begins with Game.Start, StartWithPrefs or StartEmpty, which make a new data folder, so a test
 * depends only on the prefs it writes itself. Commands given to one Game.Do run in order. A
 * trailing wait is added where a later check needs frames to pass. Game.cs turns off parallel runs
 * because Game keeps its output and data folder in static fields.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildingTests
{
	/// <summary>
	/// Path prefix of the block palette. A category's buttons sit under its buttons child. Going by
	/// the sibling counts these tests rely on, an [n] suffix picks among siblings of the same name:
	/// element(Clone) is a category's first button and element(Clone)[1] its second.
	/// </summary>
	const string Palette = "GUI/constructor/elements/";

	[Fact]
	public void PaletteShowsLocksAndCostsAndOpensCategories()
	{
		Game.Start();
		// The first metall block starts locked at a cost of 50, while the first woods block has no
		// lock. The purchase test below buys that metall block with 60 gold and is left with 10.
		Assert.True(Game.Active(Palette + "metall/buttons/element(Clone)/lock"));
		Assert.Equal("50", Game.Text(Palette + "metall/buttons/element(Clone)/lock/cost"));
		Assert.False(Game.Active(Palette + "woods/buttons/element(Clone)/lock"));
		Assert.Equal("wood", Game.Get<Image>(Palette + "woods/buttons/element(Clone)/Image").sprite.name);
		// A verticalNormalizedPosition of 1 is the top of a ScrollRect, so the palette opens
		// scrolled to its start.
		Assert.Equal(1f, Game.Get<ScrollRect>(Palette + "metall").verticalNormalizedPosition);
		Animator anim = Game.Get<Animator>("GUI/constructor/elements");
		// The palette animator's cat integer follows the open category: the marbles button sets it
		// to 4, and close resets it to 0 and also sets the close bool.
		Game.Do("click " + Palette + "tupes/marbles");
		Assert.Equal(4, anim.GetInteger("cat"));
		Game.Do("click " + Palette + "tupes/close");
		Assert.Equal(0, anim.GetInteger("cat"));
		Assert.True(anim.GetBool("close"));
		// After switching to erase mode, the tupes panel is expected at anchored position (-120,
		// -240.64).
		Game.Do("click GUI/constructor/destroy");
		Assert.Equal(new Vector2(-120, -240.64f), ((RectTransform)Game.Find(Palette + "tupes").transform).anchoredPosition);
	}

	[Fact]
	public void ABoughtBlockStaysUnlockedAtTheNextStart()
	{
		// A prefs line of metal with value 1 marks the block as bought before start, so its lock
		// is hidden. The purchase test below writes that same key.
		Game.StartWithPrefs("metal\t1");
		Assert.False(Game.Active(Palette + "metall/buttons/element(Clone)/lock"));
	}

	[Fact]
	public void SelectingABlockShowsItsPicture()
	{
		Game.Start();
		Game.Do("click " + Palette + "decor/buttons/element(Clone)");
		// The first decor button selects the note block. The constructor's obj and the obj_img
		// preview both carry its name.
		Assert.Equal("note", Game.Constructor.obj.name);
		Assert.Equal("note", Game.Get<Image>("GUI/constructor/obj_img").sprite.name);
	}

	[Fact]
	public void EnoughGoldUnlocksTheBlockForGoodAndSelectsIt()
	{
		// A cost of 50 against 60 gold leaves 10. Confirming unlocks the block, selects it and
		// stores metal as 1 in PlayerPrefs, which is the key the previous test seeds.
		Game.StartWithPrefs("money\t60");
		Game.Do("click " + Palette + "metall/buttons/element(Clone)", "click GUI/constructor/true_bay_element/yes");
		Assert.False(Game.Active(Palette + "metall/buttons/element(Clone)/lock"));
		Assert.Equal("10", Game.Text("GUI/constructor/money/Text"));
		Assert.Equal("metal", Game.Constructor.obj.name);
		Assert.Equal(1, PlayerPrefs.GetInt("metal"));
	}

	[Fact]
	public void TooLittleGoldOpensNoMoneyWhichLeadsToTheShopOrBack()
	{
		// Without a money pref the gold is below the cost of 50. Confirming opens no_money and the
		// block stays locked.
		Game.Start();
		Game.Do("click " + Palette + "metall/buttons/element(Clone)", "click GUI/constructor/true_bay_element/yes");
		Assert.True(Game.Active("GUI/constructor/no_money"));
		Assert.True(Game.Active(Palette + "metall/buttons/element(Clone)/lock"));
		Game.Do("click GUI/constructor/no_money/shop");
		Assert.True(Game.Active("GUI/constructor/shop"));
		Assert.False(Game.Active("GUI/constructor/no_money"));
		// Answering no closes the purchase dialog and leaves the earlier selection, wood, in
		// place.
		Game.Do("click GUI/constructor/shop/close", "click " + Palette + "metall/buttons/element(Clone)", "click GUI/constructor/true_bay_element/no");
		Assert.False(Game.Active("GUI/constructor/true_bay_element"));
		Assert.Equal("wood", Game.Constructor.obj.name);
	}

	[Fact]
	public void TappingAFreeJointPlacesTheSelectionAndAnOccupiedOneRemovesIt()
	{
		// StartEmpty has already removed the bundled design, so the block counts in this test
		// start from zero.
		Game.StartEmpty();
		Game.Do("click " + Palette + "decor/buttons/element(Clone)");
		// A free joint takes the selected note at that joint's position. The block is tagged with
		// this device's id, device-1.
		Game.TapOn("root/joint[0]");
		GameObject note = Game.Find("root/note");
		Assert.Equal(Game.Find("root/joint[0]").transform.position, note.transform.position);
		Assert.Equal("device-1", note.GetComponent<menu_image>().device_id);
		Game.Do("click " + Palette + "woods/buttons/element(Clone)");
		// The first tap on the note's joint attaches a wood block. A second tap on the same joint,
		// now occupied, removes the wood again and leaves only the note.
		Game.TapOn("root/note/joint[1]");
		Assert.NotNull(Game.Find("root/wood"));
		Game.TapOn("root/note/joint[1]");
		Assert.Null(Game.Find("root/wood"));
		Assert.Equal(1, Game.Blocks);
		// A tap on empty screen at (5, 5) places nothing and logs no error.
		Game.Do("tap 5 5", "wait 0.1");
		Assert.Equal(1, Game.Blocks);
		Assert.DoesNotContain("[error]", Game.Output);
		// Outside erase mode, tapping a placed note plays its sound, which shows in the captured
		// output.
		Game.TapOn("root/note");
		Assert.Contains("[audio] note: note", Game.Output);
	}

	[Fact]
	public void ForeignBlocksRaiseTheNoticeWhichClosesOrDeletesAll()
	{
		// The bundled default design has four blocks, made on another device. The tap still adds a
		// fifth block, and it also raises the build_natif notice.
		Game.Start();
		Game.TapOn("root/joint[3]");
		Assert.True(Game.Active("GUI/build_natif"));
		Assert.Equal(5, Game.Blocks);
		Game.Do("click GUI/build_natif/close");
		Assert.False(Game.Active("GUI/build_natif"));
		// Tapping again reopens the notice. Its delete_all removes every block, the default ones
		// and the new one alike.
		Game.TapOn("root/wood/joint[0]");
		Game.Do("click GUI/build_natif/delete_all", "wait 0.1");
		Assert.Equal(0, Game.Blocks);
	}

	[Fact]
	public void EraseModeSwapsCaptionsPaintsTheTappedBlockAndErasesIt()
	{
		Game.Start();
		// Erase mode swaps the captions and icon of the destroy and build buttons and shows
		// destroy_all. The second destroy click at the end swaps them back.
		Game.Do("click GUI/constructor/destroy");
		Assert.Equal("Build mode", Game.Text("GUI/constructor/destroy/Text"));
		Assert.Equal("Erase", Game.Text("GUI/constructor/build/Text"));
		Assert.Equal("building", Game.Get<Image>("GUI/constructor/destroy/Image").sprite.name);
		Assert.True(Game.Active("GUI/constructor/destroy_all"));
		// In erase mode a tap paints a block red, and a tap on another block moves the mark. The
		// build button then erases the marked note, taking the four default blocks to 3.
		Game.TapOn("root/wood[1]");
		Assert.Equal(Color.red, Game.Get<Renderer>("root/wood[1]").material.color);
		Game.TapOn("root/note");
		Assert.NotEqual(Color.red, Game.Get<Renderer>("root/wood[1]").material.color);
		Game.Do("click GUI/constructor/build", "wait 0.1");
		Assert.Equal(3, Game.Blocks);
		Game.Do("click GUI/constructor/destroy");
		Assert.Equal("Erase mode", Game.Text("GUI/constructor/destroy/Text"));
		Assert.Equal("Build", Game.Text("GUI/constructor/build/Text"));
		Assert.Equal("erasing", Game.Get<Image>("GUI/constructor/destroy/Image").sprite.name);
	}

	[Fact]
	public void DeleteAllAsksFirst()
	{
		Game.Start();
		// Answering no keeps all four default blocks. Answering yes removes them and closes the
		// question.
		Game.Do("click GUI/constructor/destroy", "click GUI/constructor/destroy_all", "click GUI/delete_all_q/no", "wait 0.1");
		Assert.Equal(4, Game.Blocks);
		Game.Do("click GUI/constructor/destroy", "click GUI/constructor/destroy_all", "click GUI/delete_all_q/yes", "wait 0.1");
		Assert.Equal(0, Game.Blocks);
		Assert.False(Game.Active("GUI/delete_all_q"));
		// With no blocks left, a tap on a joint in erase mode must still log no error.
		Game.Do("click GUI/constructor/destroy");
		Game.TapOn("root/joint[0]");
		Assert.DoesNotContain("[error]", Game.Output);
	}

	/// <summary>
	/// Saves through the menu and the save window. Typing the name is the last step before a 0.1 s
	/// wait, and the .gn file and its .jpg thumbnail are then expected in saves1 under the data
	/// folder.
	/// </summary>
	static void Save(string name) => Game.Do("click GUI/constructor/menu", "click GUI/menu_window/save", "type GUI/save_gui/Panel/name " + name, "wait 0.1");
	static string Saves => Path.Combine(Game.Data, "saves1");

	/// <summary>
	/// Reads the size from a JPEG's baseline start-of-frame segment, marker FF C0. A two-byte
	/// length and one precision byte follow the marker, then the height and the width as big-endian
	/// pairs. The method returns them as (width, height).
	/// </summary>
	static (int width, int height) JpegSize(byte[] jpg)
	{
		// First throws if no FF C0 pair exists, as in a progressive JPEG, which uses FF C2
		// instead.
		int i = Enumerable.Range(0, jpg.Length - 1).First(k => jpg[k] == 0xFF && jpg[k + 1] == 0xC0);
		// For a 500 by 300 image, bytes 5 and 6 are 0x01 0x2C (300) and bytes 7 and 8 are 0x01
		// 0xF4 (500).
		return (jpg[i + 7] << 8 | jpg[i + 8], jpg[i + 5] << 8 | jpg[i + 6]);
	}

	[Fact]
	public void SavingWritesTheDesignWithA500By300Thumbnail()
	{
		Game.Start();
		Save("house");
		Assert.True(File.Exists(Path.Combine(Saves, "house.gn")));
		Assert.Equal((500, 300), JpegSize(File.ReadAllBytes(Path.Combine(Saves, "house.jpg"))));
		// After saving, the GUI and its constructor panel are expected to be visible again.
		Assert.True(Game.Active("GUI/constructor"));
		Assert.True(Game.Active("GUI"));
	}

	[Fact]
	public void AnEmptyNameGetsADefNameAndTheSameNameReplacesTheSave()
	{
		Game.Start();
		Save("");
		// An empty name saves as def followed by digits. Single also proves that only one .gn file
		// exists at this point.
		Assert.Matches("^def[0-9]+\\.gn$", Path.GetFileName(Directory.GetFiles(Saves, "*.gn").Single()));
		Save("house");
		// The design is cleared and saved as house again, so getting zero blocks when loading
		// house shows that the second save replaced the first.
		Game.Do("click GUI/constructor/destroy", "click GUI/constructor/destroy_all", "click GUI/delete_all_q/yes", "wait 0.1");
		Save("house");
		Game.Do("click GUI/constructor/menu", "click GUI/menu_window/load");
		Transform list = Game.Find("GUI/load_gui/scroll/buttons").transform;
		// The house row is found by its text rather than by its position. Single fails if house
		// were listed twice.
		int house = Enumerable.Range(0, list.childCount).Single(i => list.GetChild(i).Find("Text").GetComponent<Text>().text == "house");
		Game.Do("click GUI/load_gui/scroll/buttons/save(Clone)[" + house + "]", "wait 0.5");
		Assert.Equal(0, Game.Blocks);
	}

	[Fact]
	public void LoadListsSavesButNotTheAutosaveAndRebuildsOne()
	{
		Game.Start();
		Save("house");
		// Play writes the temp autosave, and reload returns to the constructor before the design
		// is cleared.
		Game.Do("click GUI/constructor/play", "click GUI/controls/reload", "wait 1");
		Game.Do("click GUI/constructor/destroy", "click GUI/constructor/destroy_all", "click GUI/delete_all_q/yes", "wait 0.1");
		// The GUI is halved so the next check shows that a list row keeps a scale of one anyway.
		Game.Find("GUI").transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		Game.Do("click GUI/constructor/menu", "click GUI/menu_window/load");
		Transform list = Game.Find("GUI/load_gui/scroll/buttons").transform;
		// Only house is listed, so the temp autosave written by play is left out.
		Assert.Equal(1, list.childCount);
		Assert.Equal("house", list.GetChild(0).Find("Text").GetComponent<Text>().text);
		Assert.Equal(Vector3.one, list.GetChild(0).localScale);
		Game.Do("click GUI/load_gui/scroll/buttons/save(Clone)", "wait 0.5");
		Assert.Equal(4, Game.Blocks);
		Assert.False(Game.Active("GUI/load_gui"));
		// With house deleted and a three-byte broken.gn in its place, loading that file opens
		// mech_load_error and closes the menu.
		File.Delete(Path.Combine(Saves, "house.gn"));
		File.WriteAllBytes(Path.Combine(Saves, "broken.gn"), new byte[] { 1, 2, 3 });
		Game.Do("click GUI/constructor/menu", "click GUI/menu_window/load", "wait 0.1", "click GUI/load_gui/scroll/buttons/save(Clone)", "wait 0.5");
		Assert.True(Game.Active("GUI/mech_load_error"));
		Assert.False(Game.Active("GUI/menu_window"));
	}

	[Fact]
	public void ASaveCanBeRemovedAndWithNoneAMessageShows()
	{
		Game.Start();
		Save("house");
		// Removing the only save deletes its .gn and its .jpg, leaving saves1 empty, and drops its
		// row from the list.
		Game.Do("click GUI/constructor/menu", "click GUI/menu_window/load", "click GUI/load_gui/scroll/buttons/save(Clone)/remove", "wait 0.1");
		Assert.Empty(Directory.GetFiles(Saves));
		Assert.Equal(0, Game.Find("GUI/load_gui/scroll/buttons").transform.childCount);
		// With no saves, load opens the mes message instead of the load window, and ok closes it.
		Game.Do("click GUI/load_gui/close", "click GUI/menu_window/load");
		Assert.True(Game.Active("GUI/mes"));
		Assert.False(Game.Active("GUI/load_gui"));
		Game.Do("click GUI/mes/ok");
		Assert.False(Game.Active("GUI/mes"));
	}

	[Fact]
	public void TheLastPlayedDesignComesBackAtTheNextStart()
	{
		Game.StartEmpty();
		Game.TapOn("root/joint[0]");
		// Play autosaves the design. Starting again on the same data folder brings back this
		// single wood block at joint[0].
		Game.Do("click GUI/constructor/play");
		Game.Start(Game.Data);
		Assert.Equal(1, Game.Blocks);
		Assert.Equal(Game.Find("root/joint[0]").transform.position, Game.Find("root/wood").transform.position);
	}

	[Fact]
	public void PlayAutosavesRemovesJointsStartsTheBlocksAndReloadStartsOver()
	{
		Game.StartEmpty();
		// A piston, a ball on the piston and a gear from the second metall button are placed
		// before play.
		Game.Do("click " + Palette + "moved/buttons/element(Clone)");
		Game.TapOn("root/joint[0]");
		Game.Do("click " + Palette + "marbles/buttons/element(Clone)");
		Game.TapOn("root/piston/joint[0]");
		Game.Do("click " + Palette + "metall/buttons/element(Clone)[1]");
		Game.TapOn("root/joint[1]");
		Game.Do("click GUI/constructor/play", "wait 0.5");
		Assert.True(File.Exists(Path.Combine(Saves, "temp.gn")));
		// Play removes every joint from the design and swaps the constructor for the play
		// controls.
		Assert.DoesNotContain(Game.Root.GetComponentsInChildren<Transform>(), t => t.name == "joint");
		Assert.True(Game.Active("GUI/controls"));
		Assert.False(Game.Active("GUI/constructor"));
		Assert.Equal(2, Game.Get<moved_obj>("root/piston").keys.Count);
		Assert.False(Game.Get<Rigidbody>("root/ball").isKinematic);
		Assert.NotEqual(new Vector3(270, 0, 0), Game.Find("root/gear").transform.localEulerAngles);
		// A dot product under 0.5 means the shaft's forward has turned more than 60 degrees from
		// world forward, since cos 60° is 0.5.
		Game.Do("wait 1");
		Assert.True(Vector3.Dot(Game.Find("root/piston/shtock").transform.forward, Vector3.forward) < 0.5f);
		// Reload returns to the constructor with the same three blocks.
		Game.Do("click GUI/controls/reload", "wait 1");
		Assert.True(Game.Active("GUI/constructor"));
		Assert.Equal(3, Game.Blocks);
	}

	[Fact]
	public void MovingPartKeysShowAsRowsThatAddEditAndRemoveKeys()
	{
		Game.StartEmpty();
		Game.Do("click " + Palette + "moved/buttons/element(Clone)");
		Game.TapOn("root/joint[0]");
		// In cos_control mode, tapping the piston opens its key rows under config_mode. A fresh
		// piston has one key whose value reads 45.
		Game.Do("click GUI/constructor/cos_control");
		Game.TapOn("root/piston");
		moved_obj piston = Game.Get<moved_obj>("root/piston");
		const string Rows = "GUI/config_mode/config/timing/buttons/";
		Assert.Equal("45", Game.Get<InputField>(Rows + "key(Clone)/value").text);
		// add appends a second row. Typing into that row's time and value fields writes straight
		// into piston.keys[1].
		Game.Do("click GUI/config_mode/config/add", "type " + Rows + "key(Clone)[1]/time 2.5", "type " + Rows + "key(Clone)[1]/value 30");
		Assert.Equal(2.5f, piston.keys[1].time);
		Assert.Equal(30f, piston.keys[1].value);
		// Removing row 0 leaves one key, renumbered 0, and the remaining row's value field edits
		// that key.
		Game.Do("click " + Rows + "key(Clone)[0]/remove", "type " + Rows + "key(Clone)/value 60");
		Assert.Equal(60f, piston.keys.Single().value);
		Assert.Equal("0", Game.Text(Rows + "key(Clone)/number"));
		// Closing destroys the rows and returns to the constructor while the edit stays on the
		// piston. Tapping the piston's joint reopens the editor showing 60.
		Game.Do("click GUI/config_mode/config/close", "wait 0.1");
		Assert.Equal(0, Game.Find(Rows.TrimEnd('/')).transform.childCount);
		Assert.True(Game.Active("GUI/constructor"));
		Assert.Single(Game.Get<moved_obj>("root/piston").keys);
		Game.Do("click GUI/constructor/cos_control");
		Game.TapOn("root/piston/joint[0]");
		Assert.Equal("60", Game.Get<InputField>(Rows + "key(Clone)/value").text);
	}

	[Fact]
	public void TipsPageWithinTheirRangeAndTheNotesWindowToggles()
	{
		Game.Start();
		// Tips run from page 0 to 2. prev is hidden on the first page and next on the last, and
		// calling NextTip directly on the last page stays on page 2.
		Game.Do("click GUI/constructor/help");
		Assert.True(Game.Active("GUI/tips_helps/0"));
		Assert.False(Game.Active("GUI/tips_helps/prev"));
		Game.Do("click GUI/tips_helps/next", "click GUI/tips_helps/next");
		Assert.True(Game.Active("GUI/tips_helps/2"));
		Assert.False(Game.Active("GUI/tips_helps/next"));
		Game.Constructor.NextTip();
		Assert.True(Game.Active("GUI/tips_helps/2"));
		Game.Do("click GUI/tips_helps/prev");
		Assert.True(Game.Active("GUI/tips_helps/2"));
		Game.Do("click GUI/tips_helps/prev");
		Assert.True(Game.Active("GUI/tips_helps/1"));
		// notes_button toggles the notes window each time it is clicked.
		Game.Do("click GUI/tips_helps/close", "click GUI/constructor/notes_button");
		Assert.False(Game.Active("GUI/tips_helps"));
		Assert.True(Game.Active("GUI/constructor/notes"));
		Game.Do("click GUI/constructor/notes_button");
		Assert.False(Game.Active("GUI/constructor/notes"));
	}

	[Theory]
	[InlineData(22, true)]
	[InlineData(21, false)]
	public void TheRatePromptShowsOnlyOnThe22ndLoad(int loads, bool shown)
	{
		// The sesion pref goes up by one at each start. A stored 22 shows the rate prompt and a
		// stored 21 does not.
		Game.StartWithPrefs("sesion\t" + loads);
		Assert.Equal(shown, Game.Active("GUI/rate_q"));
		Assert.Equal(loads + 1, PlayerPrefs.GetInt("sesion"));
		if (!shown) return;
		// yes logs the store page as a [url] line and closes the prompt.
		Game.Do("click GUI/rate_q/yes");
		Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.example.sandbox", Game.Output);
		Assert.False(Game.Active("GUI/rate_q"));
	}

	[Fact]
	public void MenuLinksOpenPagesAndQuitEndsThePlayer()
	{
		Game.Start();
		// Each link button logs its page as a [url] line. Clicking quit makes Player.Run return
		// false.
		Game.Do("click GUI/constructor/menu", "click GUI/menu_window/site", "click GUI/menu_window/vk", "click GUI/menu_window/rules");
		Assert.Contains("[url] http://studio.example/", Game.Output);
		Assert.Contains("[url] https://vk.com/example_group", Game.Output);
		Assert.Contains("[url] https://vk.com/topic-example_rules", Game.Output);
		Assert.False(Player.Run("click GUI/menu_window/quit"));
	}
}
