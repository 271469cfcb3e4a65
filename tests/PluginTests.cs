/*
 * Drives the example host from start to finish and checks the plugin by what it prints and by what
 * it leaves on the shared button and favourites. The static constructor seeds the config file,
 * sends Console output into a StringWriter, starts the host once, and records the star and the
 * opening output before any test runs. Each click first clears that writer, so its assertions see
 * only that click's output, while all tests share one button, one star object and one favourites
 * list.
 */
using System;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using DM;
using Landfall.TABS;
using StarStamped;
using StarStamped.Example;
using UnityEngine;
using Xunit;

// Started once; each test leaves the favourites as it found them.
public class PluginTests
{
	static readonly StringWriter Output = new();
	static readonly GameObject Star;
	static readonly bool StarShownOnOpen;
	static readonly string Opened;

	static PluginTests()
	{
		// Saved: Knight, a unit the game no longer holds, and Squire
		new ConfigFile("BepInEx/config/me.sample.starStamped.cfg").Bind("General", "Favorites", "").Value = "[{\"m_ID\":1},{\"m_ID\":99},{\"m_ID\":2}]";
		Console.SetOut(Output);
		Host.Start();
		Star = Host.Button.transform.Find("FavIcon").gameObject;
		StarShownOnOpen = Star.activeSelf;
		Opened = Output.ToString();
	}

	static string Favorites => string.Join(" ", Main.Favorites.Select(id => id.m_ID));

	static string Click(string click)
	{
		Output.GetStringBuilder().Clear();
		Host.Click(click);
		return Output.ToString();
	}

	[Fact]
	public void Start_RegistersFactionAndRestoresFavorites()
	{
		var guid = new DatabaseID { m_ID = 999666777 };
		Assert.Same(Main.FavFaction, ContentDatabase.Instance().LandfallContentDatabase.m_factions[guid]);
		Assert.Same(Main.FavFaction, ContentDatabase.Instance().AssetLoader.m_nonStreamableAssets[guid]);
		Assert.Equal("Favorite", Main.FavFaction.m_entity.Name);
		Assert.NotNull(Main.FavSprite);
		Assert.Equal("1 99 2", Favorites);
	}

	[Fact]
	public void PlacementScreen_AddsHiddenStarAndSortsFavorites()
	{
		Assert.False(StarShownOnOpen);
		Assert.Same(Main.FavSprite, Star.GetComponent<UnityEngine.UI.Image>().sprite);
		// Knight was saved first but costs 120 against Squire's 60, so this order is the cost
		// order.
		Assert.StartsWith("Favorite: Squire, Knight", Opened);
	}

	[Fact]
	public void SetupUnit_ShowsStarOnlyForFavorites()
	{
		var favorite = new UnitButton.UnitButtonData { Unit = Main.FavFaction.Units[0] };
		Host.Button.SetupUnit(favorite);
		Assert.True(Star.activeSelf);
		Host.Button.SetupUnit(new() { Unit = new UnitBlueprint() });
		Assert.False(Star.activeSelf);
		// A button without the template's star is left alone
		new GameObject("Button").AddComponent<UnitButton>().SetupUnit(favorite);
	}

	[Fact]
	public void RightClick_TogglesSortsRedrawsSavesAndPlaysSound()
	{
		string output = Click("right:Archer");
		Assert.True(Star.activeSelf);
		Assert.Contains("Favorite: Squire, Archer, Knight", output);
		Assert.Contains("Sound UI/Click plays at (0, 0, 25)", output);
		// Archer got m_ID 3 in Host.Start, and the new favourite is the last entry of the saved
		// JSON.
		Assert.EndsWith("{\"m_modID\":0,\"m_ID\":3}]", Main.SavedFavoriteJson.Value);
		Assert.DoesNotContain("Placed", output);

		Assert.Contains("Sound UI/Wrong plays at (0, 0, 25)", Click("right:Archer"));
		Assert.False(Star.activeSelf);
		Assert.Equal("1 99 2", Favorites);
	}

	[Fact]
	public void LeftClickOrLockedButton_PlacesUnitAndKeepsFavorites()
	{
		Assert.Contains("Placed Archer", Click("left:Archer"));
		Host.Button.m_unlocked = false;
		Assert.Contains("Placed Archer", Click("right:Archer"));
		// This is restored so that later tests see an unlocked button.
		Host.Button.m_unlocked = true;
		Assert.Equal("1 99 2", Favorites);
	}
}
