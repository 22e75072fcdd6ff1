/*
 * Starts the game through the Game harness, once plainly, once with saved prefs and once with a
 * language argument, then checks the active scene, the text log in Game.Output, the object
 * hierarchy and the on-screen captions. Each query reads state that the preceding start call
 * produced.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoaderShowsThenSceneOneLoadsWithServicesAndPalette()
	{
		Game.Start();
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		string log = Game.Output;
		int loader = log.IndexOf("[scene] loaded 0 loader");
		// IndexOf gives -1 when the entry is absent, so the first check requires the loader entry
		// to exist and the second requires it to come before scene 1's entry.
		Assert.True(loader >= 0 && loader < log.IndexOf("[scene] loaded 1 constructor"));
		Assert.Contains("[billing] connected", log);
		Assert.Contains("[analytics] started", log);
		Assert.Contains("[ads] interstitial loaded", log);
		Assert.Equal(1, Game.Find("GUI/constructor/elements/woods/buttons").transform.childCount);
		Assert.Equal(2, Game.Find("GUI/constructor/elements/metall/buttons").transform.childCount);
		Assert.NotNull(Game.Find("billing"));
	}

	[Fact]
	public void NoInterstitialIsLoadedOnceAdsWereBought()
	{
		// Prefs are given as a tab-separated key and value.
		Game.StartWithPrefs("ads\t56879");
		Assert.DoesNotContain("[ads] interstitial", Game.Output);
	}

	[Theory]
	[InlineData("English", "Build", "Wood block", "Sandbox", "Tap a joint")]
	[InlineData("Russian", "Создать", "Деревянный блок", "Песочница", "Нажмите на якорь")]
	[InlineData("Chinese", "创建", "木块", "沙盒", "Tap a joint")]
	public void CaptionsFollowTheSystemLanguage(string language, string build, string wood, string title, string tip)
	{
		Game.Start(null, "--lang", language);
		Assert.Equal(build, Game.Text("GUI/constructor/build/Text"));
		Assert.Equal(wood, Game.Text("GUI/constructor/elements/woods/buttons/element(Clone)/Text"));
		Assert.Equal(title, Game.Text("GUI/title"));
		Game.Do("click GUI/constructor/help");
		// The Chinese case expects the English tip text.
		Assert.StartsWith(tip, Game.Text("GUI/tips_helps/0"));
		Game.Do("click GUI/tips_helps/close");
		Game.Do("click GUI/constructor/destroy");
		// After destroy, the build caption must equal entry 25 of the language table on the
		// localize object.
		Assert.Equal(Game.Get<localise>("localize").language[25], Game.Text("GUI/constructor/build/Text"));
	}
}
