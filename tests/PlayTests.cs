/*
 * Checks the play side through Game's helpers: play controls, the orbit and music box cameras,
 * note and cannon blocks, the shop, ads, the gold counter, the FPS counter and several screen
 * helpers that act without input. ControlProbe is attached to a block at run time to record the
 * messages the play controls send to it. Some tests set a purchase answer or a product on
 * AndroidInAppPurchaseManager, or set Time values, before issuing commands, so those calls have to
 * come first. Output captured by Game is searched for the [audio], [ads] and [billing] lines the
 * game writes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Records the play controls' messages on a block.</summary>
public class ControlProbe : MonoBehaviour
{
	/// <summary>
	/// Each handler appends its message name and flag, so got keeps the order in which messages
	/// arrive.
	/// </summary>
	public List<string> got = new List<string>();
	/// <summary>
	/// The flag is true on press and false on release, as the expected list below shows.
	/// </summary>
	void fire(bool s) => got.Add("fire " + s);
	void fireEnd(bool s) => got.Add("fireEnd " + s);
	void go(bool s) => got.Add("go " + s);
	void go_back(bool s) => got.Add("go_back " + s);
	void turnleft(bool s) => got.Add("turnleft " + s);
	void turnright(bool s) => got.Add("turnright " + s);
	void fun_up(bool s) => got.Add("fun_up " + s);
	void fun_down(bool s) => got.Add("fun_down " + s);
}

public class PlayTests
{
	[Fact]
	public void PlayControlsReachEveryBlock()
	{
		Game.Start();
		Game.Do("click GUI/constructor/play");
		// The probe is added to the note after play starts, so it records only control messages.
		ControlProbe probe = Game.Find("root/note").AddComponent<ControlProbe>();
		// Each click gives a press and then a release. fire_end arrives as fireEnd, back as
		// go_back, and left and right as turnleft and turnright.
		foreach (string control in new[] { "fire", "fire_end", "go", "back", "left", "right", "fun_up", "fun_down" })
			Game.Do("click GUI/controls/" + control);
		Assert.Equal(new[] { "fire True", "fire False", "fireEnd True", "fireEnd False", "go True", "go False", "go_back True", "go_back False",
			"turnleft True", "turnleft False", "turnright True", "turnright False", "fun_up True", "fun_up False", "fun_down True", "fun_down False" }, probe.got);
	}

	[Fact]
	public void OrbitTurnsByDragWithinThePitchLimitsAndZoomsByPinch()
	{
		Game.Start();
		orbit_camera orbit = Game.Get<orbit_camera>("orbit_cam");
		// A sideways drag changes the yaw. Dragging to y -3000 pins the pitch at min_angle, and
		// dragging to y 5000 pins it at max_angle.
		float z = orbit.dist.z;
		Game.Do("drag 400 300 300 300 0.2");
		Assert.NotEqual(0f, orbit.angle.y);
		Game.Do("drag 400 300 400 -3000 0.2");
		Assert.Equal(orbit.min_angle, orbit.angle.x);
		Game.Do("drag 400 300 400 5000 0.2");
		Assert.Equal(orbit.max_angle, orbit.angle.x);
		// A pinch of 300 brings the camera closer, lowering dist.z.
		Game.Do("pinch 300");
		Assert.True(orbit.dist.z < z);
		// Restarts with --editor, where pinching past either end clamps dist.z to min_dist or
		// max_dist.
		Game.Start(null, "--editor");
		orbit = Game.Get<orbit_camera>("orbit_cam");
		Game.Do("pinch 3000");
		Assert.Equal(orbit.min_dist, orbit.dist.z);
		Game.Do("pinch -5000");
		Assert.Equal(orbit.max_dist, orbit.dist.z);
	}

	[Fact]
	public void RecenterFocusesATappedBlockAndAGoneTargetGivesWayToTheRoot()
	{
		Game.Start();
		orbit_camera orbit = Game.Get<orbit_camera>("orbit_cam");
		// recenter changes its caption to Back. A tap then makes the gear the orbit target and
		// moves orbit_cam onto it.
		Game.Do("click GUI/recenter");
		Assert.Equal("Back", Game.Text("GUI/recenter/Text"));
		Game.TapOn("root/gear");
		Assert.Equal(Game.Find("root/gear").transform, orbit.target);
		Assert.Equal(Game.Find("root/gear").transform.position, Game.Find("orbit_cam").transform.position);
		// Erasing the targeted gear makes the orbit fall back to the root.
		Game.Do("click GUI/recenter", "click GUI/constructor/destroy");
		Game.TapOn("root/gear");
		Game.Do("click GUI/constructor/build", "wait 0.1");
		Assert.Equal(Game.Root, orbit.target);
		Game.Do("click GUI/constructor/destroy", "click GUI/constructor/play");
		// In play, with the target set by hand to the note, next_ball makes the root the target.
		orbit.target = Game.Find("root/note").transform;
		Game.Do("click GUI/controls/next_ball");
		Assert.Equal(Game.Root, orbit.target);
	}

	[Fact]
	public void MusicBoxDragTurnsTheShaftAndMovesTheBoxWithinLimitsThenReturnsAndGlidesToPlay()
	{
		Game.Start(null, "--musicbox");
		music_box_cam cam = Game.Get<music_box_cam>("orbit_cam");
		Transform box = Game.Find("box").transform;
		// Under --musicbox a drag turns the root about z and slides the box along z. A long drag
		// left stops the box at max_pos.
		Game.Do("drag 400 300 300 400 0.5", "wait 1");
		Assert.NotEqual(0f, Game.Root.eulerAngles.z);
		Assert.True(box.position.z > 0.1f);
		Game.Do("drag 400 300 -9000 300 0.5", "wait 3");
		Assert.Equal(cam.max_pos, box.position.z, 2);
		Game.Do("pinch 3000");
		Assert.True(Game.Find("orbit_cam/camera").transform.localPosition.z > -10);
		// return resets the root's z angle to 0. Play then glides the box to x 6.5 and the camera
		// to -max_pos within five seconds.
		Game.Do("click GUI/constructor/return", "wait 0.1");
		Assert.Equal(0f, Game.Root.eulerAngles.z);
		Game.Do("click GUI/constructor/play", "wait 5");
		Assert.Equal(new Vector3(6.5f, -5.6f, 0).x, box.position.x, 1);
		Assert.Equal(-cam.max_pos, Game.Find("orbit_cam/camera").transform.localPosition.z, 1);
	}

	[Fact]
	public void MusicBoxZoomStaysWithinItsLimits()
	{
		Game.Start(null, "--musicbox", "--editor");
		music_box_cam cam = Game.Get<music_box_cam>("orbit_cam");
		// Pinching past either end clamps the camera's local z to min_zoom or max_zoom.
		Game.Do("pinch 3000");
		Assert.Equal(cam.min_zoom, Game.Find("orbit_cam/camera").transform.localPosition.z);
		Game.Do("pinch -5000");
		Assert.Equal(cam.max_zoom, Game.Find("orbit_cam/camera").transform.localPosition.z);
	}

	[Fact]
	public void APinOrABallEnteringANotePlaysItAndLinesJoinNotesToLabels()
	{
		Game.StartEmpty("--musicbox");
		Game.TapOn("root/joint[1]");
		Game.Do("click GUI/constructor/elements/marbles/buttons/element(Clone)");
		Game.TapOn("root/joint[0]");
		// A bare LineRenderer child is added under the notes panel, and the last check confirms
		// that no [error] was logged while it was there.
		new GameObject("line").AddComponent<LineRenderer>().transform.SetParent(Game.Find("GUI/constructor/notes").transform);
		// The output length is noted so that only output after the drag is searched for the do
		// note.
		int before = Game.Output.Length;
		Game.Do("drag 400 300 400 420 1");
		Assert.Contains("[audio] note_do: do", Game.Output.Substring(before));
		// Moving the ball onto note_mi by hand plays mi after a short wait.
		Game.Find("root/ball").transform.position = Game.Find("box/notes/note_mi").transform.position;
		Game.Do("wait 0.1");
		Assert.Contains("[audio] note_mi: mi", Game.Output);
		Game.Do("click GUI/constructor/notes_button", "wait 0.1");
		// Opening notes draws each label's line from its note: point 0 of label_re's line sits on
		// note_re.
		Assert.Equal(Game.Find("box/notes/note_re").transform.position, Game.Get<LineRenderer>("GUI/constructor/notes/label_re/line").GetPosition(0));
		Assert.DoesNotContain("[error]", Game.Output);
	}

	[Fact]
	public void ACannonCatchesABallAndShootsItOnTheShootEvent()
	{
		Game.StartEmpty();
		// The second marbles button places a cannon, and the first places a ball on the cannon's
		// joint. The ball is held at the barrel and Shoot is set while building.
		Game.Do("click GUI/constructor/elements/marbles/buttons/element(Clone)[1]");
		Game.TapOn("root/joint[0]");
		Game.Do("click GUI/constructor/elements/marbles/buttons/element(Clone)");
		Game.TapOn("root/cannon/joint[0]");
		Rigidbody marble = Game.Get<Rigidbody>("root/ball");
		Assert.True(Game.Get<Animator>("root/cannon").GetBool("Shoot"));
		Assert.Equal(Game.Find("root/cannon/barrel").transform.position, marble.position);
		// In play, the Shoot message frees the ball, gives it the barrel's forward times 200 as
		// its velocity, and logs the shot sound.
		Game.Do("click GUI/constructor/play", "send root/cannon Shoot", "wait 0.2");
		Assert.False(marble.isKinematic);
		Assert.Equal(Game.Find("root/cannon/barrel").transform.forward * 200, marble.velocity);
		Assert.Contains("[audio] cannon: shot", Game.Output);
	}

	[Fact]
	public void AGoldPackIsAnsweredUnpaidAndLeavesAdsOn()
	{
		Game.Start();
		// Without a test answer, pack 1 comes back unpaid: no thanks window and no ads pref.
		Game.Do("click GUI/constructor/shop_button", "click GUI/constructor/shop/s/1/Button");
		Assert.Contains("[billing] purchase 1: unpaid", Game.Output);
		Assert.False(Game.Active("GUI/thanks"));
		Assert.False(PlayerPrefs.HasKey("ads"));
		Game.Do("click GUI/constructor/shop/close");
		Assert.False(Game.Active("GUI/constructor/shop"));
	}

	[Fact]
	public void APaidPackShowsThanksAndTurnsAdsOffForTheNextLoads()
	{
		Game.Start();
		// This has to run before the click so that pack 2 comes back paid. The stored ads pref
		// then keeps the next load of scene 1 free of an interstitial.
		AndroidInAppPurchaseManager.AnswerPaidForTest();
		Game.Do("click GUI/constructor/shop_button", "click GUI/constructor/shop/s/2/Button", "wait 0.1");
		Assert.True(Game.Active("GUI/thanks"));
		Assert.True(Game.Active("GUI/thanks/ads_off"));
		Assert.Equal(56879, PlayerPrefs.GetInt("ads"));
		Game.Do("click GUI/thanks/close", "click GUI/constructor/play", "click GUI/controls/reload", "wait 1");
		Assert.DoesNotContain("[ads] interstitial shown", Game.Output);
	}

	[Fact]
	public void FreeGoldByARewardedAdShowsThanksAndStorePricesFillTheShop()
	{
		Game.StartWithPrefs("money\t30");
		// Shop prices start empty. Once the details are retrieved, product 4 at $1.99 fills the
		// cost of row s/3.
		Assert.Equal("", Game.Text("GUI/constructor/shop/s/3/Button/cost"));
		AndroidInAppPurchaseManager.AddProductForTest("4", "$1.99");
		AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
		Assert.Equal("$1.99", Game.Text("GUI/constructor/shop/s/3/Button/cost"));
		// The rewarded video reports Finished at once, which adds 20 gold (30 to 50), saves it,
		// and replaces the shop with the thanks window.
		Game.Do("click GUI/constructor/shop_button", "click GUI/constructor/shop/s/free");
		Assert.Contains("[ads] show rewardedVideo", Game.Output);
		Assert.True(Game.Active("GUI/thanks"));
		Assert.False(Game.Active("GUI/constructor/shop"));
		Assert.Equal("50", Game.Text("GUI/constructor/money/Text"));
		Assert.Equal(50, PlayerPrefs.GetInt("money"));
	}

	[Fact]
	public void AnInterstitialShowsOnlyWhenSceneOneLoadsAgain()
	{
		Game.Start();
		Assert.DoesNotContain("[ads] interstitial shown", Game.Output);
		// No interstitial appears on the first load. Play followed by reload loads scene 1 again
		// and shows one.
		Game.Do("click GUI/constructor/play", "click GUI/controls/reload", "wait 1");
		Assert.Contains("[ads] interstitial shown", Game.Output);
	}

	[Fact]
	public void GoldEarnedInPlayCountsUpWithARisingSoundThenTheCounterResets()
	{
		Game.Start();
		// AddMoney outside play saves nothing. In play, 3 gold is saved at once while the
		// on-screen counter counts up.
		Game.Do("send orbit_cam/camera AddMoney 30");
		Assert.Equal(0, PlayerPrefs.GetInt("money"));
		Game.Do("click GUI/constructor/play", "send orbit_cam/camera AddMoney 3", "wait 0.25");
		AudioSource coin = Game.Get<AudioSource>("GUI/controls/money");
		Assert.Equal("2", Game.Text("GUI/controls/money/Text"));
		// At a count of 2 the pitch is 1.02, so it rises 0.01 per coin. After the last coin there
		// are three plays, the pitch is back to 1 and add is cleared.
		Assert.Equal(1.02f, coin.pitch, 3);
		Assert.True(Game.Get<Animator>("GUI/controls/money").GetBool("add"));
		Assert.Equal(3, PlayerPrefs.GetInt("money"));
		Assert.Equal("3", Game.Text("GUI/constructor/money/Text"));
		Game.Do("wait 0.3");
		Assert.Equal(3, coin.plays);
		Assert.Equal(1f, coin.pitch);
		Assert.False(Game.Get<Animator>("GUI/controls/money").GetBool("add"));
	}

	/// <summary>
	/// At 30 the counter is fully green, at 25 red with green 0.92, and at 10 fully red. The text
	/// always has two decimals.
	/// </summary>
	[Theory]
	[InlineData(30, 0.6f, 0f, 1f)]
	[InlineData(25, 1f, 1f, 0.92f)]
	[InlineData(10, 1f, 1f, 0f)]
	public void TheFpsCounterColoursByRate(int fps, float timeScale, float red, float green)
	{
		Game.Start();
		Time.captureFramerate = fps;
		Time.timeScale = timeScale; // at 30 frames a second and 0.6 the counter reads exactly 30.00
		Game.Do("wait 2");
		Color c = Game.Get<Text>("GUI/fps").color;
		Assert.Equal((red, green), (c.r, c.g));
		Assert.Equal("FPS: " + fps + ".00", Game.Text("GUI/fps"));
	}

	[Fact]
	public void ScreenHelpersRunOnTheirOwn()
	{
		Game.Start();
		// Q saves one screen*.png into the data folder. The remaining checks cover helpers that
		// act on their own: music volume, light angle, fan spin, a removed spark, ambient audio
		// and a centre of mass.
		Game.Do("key Q", "wait 2");
		Assert.Contains("[audio] music: theme", Game.Output);
		Assert.Single(Directory.GetFiles(Game.Data, "screen*.png"));
		Assert.Equal(0.15f, Game.Get<AudioSource>("music").volume, 3);
		Assert.Equal(19f, Game.Find("light").transform.eulerAngles.x, 2);
		Assert.NotEqual(0f, Game.Find("fan").transform.eulerAngles.z);
		Assert.Null(Game.Find("spark"));
		Assert.Null(Game.Find("ambient").GetComponent<AudioSource>());
		Assert.Contains("[audio] ambient: ", Game.Output);
		Assert.Equal(new Vector3(0, 0.5f, 0), Game.Get<Rigidbody>("debug").centerOfMass);
	}

	[Fact]
	public void TextFlashTouchMarkAndDragMoveFollowInput()
	{
		Game.Start();
		// Effect tints the money text away from white, and a second later it is white again.
		Game.Do("send GUI/constructor/money/Text Effect", "wait 0.1");
		Assert.True(Game.Get<Text>("GUI/constructor/money/Text").color.g < 1);
		Game.Do("wait 1");
		Assert.Equal(Color.white, Game.Get<Text>("GUI/constructor/money/Text").color);
		Vector2 mark = Player.ScreenPoint(Game.Find("GUI/drag_mark"));
		// After enter on the click mark, a drag moves that mark to the drag end (200, 150) and
		// shifts drag_mark right. The click mark is destroyed within half a second.
		Game.Do("send GUI/click enter 0", "drag 100 100 200 150 0.2");
		Assert.Equal(new Vector2(200, 150), ((RectTransform)Game.Find("GUI/click").transform).anchoredPosition);
		Assert.True(Player.ScreenPoint(Game.Find("GUI/drag_mark")).x > mark.x);
		Game.Do("wait 0.5");
		Assert.Null(Game.Find("GUI/click"));
	}
}
