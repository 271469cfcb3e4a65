/*
 * Adds a "Favorite" faction to the game's unit picker. Right-clicking an unlocked unit button
 * toggles a star on it, adds or removes the unit's ID in a shared favorites list, re-sorts the
 * faction's units by cost, and saves the list as JSON in the plugin config. On start, Main applies
 * every Harmony patch, binds the config, builds the faction, loads the saved IDs and registers the
 * faction. The PlacementUI Awake prefix creates a hidden star under the unit layout element. The
 * SetupUnit and click patches look that star up by the name "FavIcon" to show or toggle it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Landfall.TABS;
using Landfall.TABS.Workshop;
using DM;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace StarStamped
{
	[BepInPlugin(modGUID, modName, modVersion)]
	public sealed class Main : BaseUnityPlugin
	{
		public readonly Harmony harmony = new(modGUID);
		public static readonly string modPrefix = "[StarStamped] ";
		public const string modGUID = "me.sample.starStamped";
		public const string modName = "StarStamped";
		public const string modVersion = "1.0.1";
		public static ConfigEntry<string> SavedFavoriteJson;
		public static List<DatabaseID> Favorites = new();
		/// <summary>
		/// Static initializer, so the embedded image loads the first time Main is used; it stays
		/// null if loading fails.
		/// </summary>
		public static Sprite FavSprite = GetSprite("StarStamped.favicon.png", 512);
		public static Faction FavFaction;

		private void Start()
		{
			// Patch all patchables or something
			harmony.PatchAll();

			// Create config entry
			SavedFavoriteJson = Config.Bind("General", "Favorites", "[]");

			// Create faction to hold favorites
			FavFaction = ScriptableObject.CreateInstance<Faction>();
			FavFaction.m_entity = new DatabaseEntity(WorkshopContentType.Faction);
			FavFaction.m_entity.SetSpriteIcon(FavSprite);
			FavFaction.m_entity.Name = "Favorite";
			FavFaction.m_entity.m_guid.m_ID = 999666777; // Random unused ID number
			FavFaction.m_entity.m_guid.m_modID = 0;
			FavFaction.CustomFactionColor = new CustomFactionColorDatabase.CustomFactionColor { m_Color = Color.white };
			FavFaction.m_displayFaction = true;
			
			// Boot up saved units
			Favorites = JsonConvert.DeserializeObject<List<DatabaseID>>(SavedFavoriteJson.Value);

			// Add custom faction to faction list
			ContentDatabase.Instance().LandfallContentDatabase.m_factions.Add(FavFaction.m_entity.GUID, FavFaction);
			// The faction is added under the same GUID both as a Landfall faction and as a
			// non-streamable asset.
			ContentDatabase.Instance().AssetLoader.m_nonStreamableAssets.Add(FavFaction.m_entity.GUID, FavFaction);
		}

		public static Sprite GetSprite(string path, int dimensions) => GetSprite(path, dimensions, dimensions);
		/// <summary>
		/// The Rect uses the given width and height, not the loaded texture's size, so callers must
		/// pass the image's real dimensions; any exception is logged with the resource path and
		/// gives null.
		/// </summary>
		public static Sprite GetSprite(string path, int width, int height)
		{
			try
			{
				Texture2D texture = new(width, height);
				using Stream inputStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(path);
				texture.LoadImage(ReadFully(inputStream));
				return Sprite.Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
			}
			catch (System.Exception e)
			{
				Debug.LogError($"Couldn't load image '{path}': {e}");
			}
			return null;
		}

		/// <summary>
		/// Copies in 16 KB chunks until Read returns 0, so the stream's length need not be known.
		/// </summary>
		private static byte[] ReadFully(Stream input)
		{
			byte[] buffer = new byte[16 * 1024];
			using var ms = new MemoryStream();
			int read;
			while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
				ms.Write(buffer, 0, read);
			return ms.ToArray();
		}
	}

	[HarmonyPatch(typeof(UnitButton), "OnPointerClick")]
	class PointerClickUnitButtonPatch
	{
		/// <summary>
		/// Returning false skips the game's own click handler; only right-clicks on unlocked
		/// buttons inside a PlacementUI are taken over.
		/// </summary>
		static bool Prefix(UnitButton __instance, UnityEngine.EventSystems.PointerEventData eventData)
		{
			if (__instance.m_placementUI is PlacementUI && __instance.m_unlocked && __instance.Unlocked && eventData.button == UnityEngine.EventSystems.PointerEventData.InputButton.Right)
			{
				// Play sound when stamping
				TFBGames.PlayerCamerasManager service = ServiceLocator.GetService<TFBGames.PlayerCamerasManager>();
				// The main camera's transform for player one, or null when there is no camera
				// service or camera; it is used below to place the sound.
				Transform transform = ((service != null) ? service.GetMainCam(TFBGames.Player.One) : null) != null ? service.GetMainCam(TFBGames.Player.One).transform : null;

				// Toggle the favorite icon for the unit whenever right-clicked
				GameObject favStar = __instance.transform.Find("FavIcon").gameObject;
				// The star's new state decides the list change, and the Contains checks keep IDs
				// from being added twice.
				favStar.SetActive(!favStar.activeSelf);

				// Adjust favorites list
				if (favStar.activeSelf && !Main.Favorites.Contains(__instance.UnitID))
					Main.Favorites.Add(__instance.UnitID);
				else if (!favStar.activeSelf && Main.Favorites.Contains(__instance.UnitID))
					Main.Favorites.Remove(__instance.UnitID);

				// Re-order pile
				Main.FavFaction.Units = ContentDatabase.Instance().GetUnitBlueprintsByIds(Main.Favorites).Where(u => u != null).OrderBy(u => u.GetUnitCost(true)).ToArray();

				// Play sound according to stamp action
				string sound = favStar.activeSelf ? "UI/Click" : "UI/Wrong";

				// Redraw favorite faction units if choosing while that faction is displayed
				if (PlacementUI.Instance.selectedFactionButton != null && PlacementUI.Instance.selectedFactionButton.faction == Main.FavFaction)
					PlacementUI.Instance.RedrawFactionUnits(Main.FavFaction);

				// Save favorites
				Main.SavedFavoriteJson.Value = JsonConvert.SerializeObject(Main.Favorites);
				// The sound plays 25 units in front of the camera: a camera at (0,0,0) facing +z
				// gives (0,0,25).
				ServiceLocator.GetService<SoundPlayer>().PlaySoundEffect(sound, 2f, transform.position + transform.forward * 25f, SoundEffectVariations.MaterialType.None, null, 2f);

				// Skip original method, so right-click does not spawn in a unit!
				return false;
			}
			// Left-clicks and clicks on locked buttons run the original handler unchanged.
			return true;
		}
	}
	[HarmonyPatch(typeof(UnitButton), "SetupUnit", new[] { typeof(UnitButton.UnitButtonData) })]
	class UnitButtonSetupPatch
	{
		static void Postfix(UnitButton __instance)
		{
			// Show the star only for favorited units when setting up the unit
			var star = __instance.transform.Find("FavIcon");
			// The null check skips buttons that have no FavIcon child.
			star?.gameObject.SetActive(Main.Favorites.Contains(__instance.UnitID));
		}
	}

	[HarmonyPatch(typeof(PlacementUI), "Awake")]
	class PlacementUIPatch
	{
		/// <summary>
		/// Runs before PlacementUI's own Awake and builds the favorites list with the same null
		/// filter and cost order as the click patch.
		/// </summary>
		static void Prefix(PlacementUI __instance)
		{
			// Order the pile of favorites as the game begins
			Main.FavFaction.Units = ContentDatabase.Instance().GetUnitBlueprintsByIds(Main.Favorites).Where(u => u != null).OrderBy(u => u.GetUnitCost(true)).ToArray();

			// Create star graphic next to elite star
			var favStar = new GameObject("FavIcon", new System.Type[] { typeof(RectTransform) });
			favStar.transform.SetParent(__instance.unitLayoutGroup.m_Element.transform);
			favStar.AddComponent<Image>().sprite = Main.FavSprite;
			var starRect = favStar.GetComponent<RectTransform>();
			// A pivot of -0.5 puts the rect's lower-left corner half a size up and right of the
			// anchor, so the star sits beside the button's corner.
			starRect.pivot = new Vector2(-0.5f, -0.5f);
			starRect.anchoredPosition = Vector2.zero;
			// Shrinks the default size to a third: 100×100 becomes about 33×33.
			starRect.sizeDelta /= 3;
			// Hidden by default; the SetupUnit postfix shows it only for favorited units.
			favStar.SetActive(false);
		}
	}
}
