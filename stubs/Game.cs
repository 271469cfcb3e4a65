// Stand-in for the game; what it shows, places or plays is printed.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Landfall.TABS.Workshop { public enum WorkshopContentType { Faction } }

namespace Landfall.TABS
{
	public struct DatabaseID { public int m_modID, m_ID; }

	public class DatabaseEntity
	{
		public string Name;
		public DatabaseID m_guid;
		public DatabaseEntity(Workshop.WorkshopContentType type) { }
		public DatabaseID GUID => m_guid;
		public void SetSpriteIcon(Sprite icon) { }
	}

	public class CustomFactionColorDatabase { public class CustomFactionColor { public Color m_Color; } }

	public class Faction : ScriptableObject
	{
		public DatabaseEntity m_entity;
		public CustomFactionColorDatabase.CustomFactionColor CustomFactionColor;
		public bool m_displayFaction;
		public UnitBlueprint[] Units;
	}

	public class UnitBlueprint : ScriptableObject
	{
		public DatabaseID Id;
		public float Cost;
		public float GetUnitCost(bool includeModifiers) => Cost;
	}

	public class UnitButton : MonoBehaviour
	{
		public class UnitButtonData { public UnitBlueprint Unit; }
		UnitBlueprint unit;
		public MonoBehaviour m_placementUI;
		public bool m_unlocked = true;
		public bool Unlocked => m_unlocked;
		public DatabaseID UnitID => unit.Id;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetupUnit(UnitButtonData data) => unit = data.Unit;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnPointerClick(PointerEventData eventData) => Debug.Log($"Placed {unit.name}");
	}

	public class UnitLayoutGroup { public GameObject m_Element = new("UnitButton"); }
	public class FactionButton { public Faction faction; }

	public class PlacementUI : MonoBehaviour
	{
		public static PlacementUI Instance;
		public UnitLayoutGroup unitLayoutGroup = new();
		public FactionButton selectedFactionButton;
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Awake() => Instance = this;
		public void RedrawFactionUnits(Faction faction) => Debug.Log($"{faction.m_entity.Name}: {string.Join(", ", faction.Units.Select(u => u.name))}");
	}

	public static class ServiceLocator
	{
		public static T GetService<T>() where T : new() => Service<T>.Instance;
		static class Service<T> where T : new() { public static readonly T Instance = new(); }
	}

	public class SoundEffectVariations { public enum MaterialType { None } }
	public class SoundPlayer
	{
		public void PlaySoundEffect(string effect, float volume, Vector3 position, SoundEffectVariations.MaterialType material, Transform parent, float pitch) => Debug.Log($"Sound {effect} plays at {position}");
	}
}

namespace DM
{
	public class ContentDatabase
	{
		static readonly ContentDatabase instance = new();
		public LandfallContentDatabase LandfallContentDatabase = new();
		public AssetLoader AssetLoader = new();
		public static ContentDatabase Instance() => instance;
		public IEnumerable<UnitBlueprint> GetUnitBlueprintsByIds(IEnumerable<DatabaseID> ids) => ids.Select(id => LandfallContentDatabase.m_units.Find(u => u.Id.Equals(id)));
	}

	public class LandfallContentDatabase
	{
		public Dictionary<DatabaseID, Faction> m_factions = new();
		public List<UnitBlueprint> m_units = new();
	}

	public class AssetLoader { public Dictionary<DatabaseID, Object> m_nonStreamableAssets = new(); }
}

namespace TFBGames
{
	public enum Player { One }

	public class PlayerCamerasManager
	{
		readonly Camera mainCam = new GameObject("Main Camera").AddComponent<Camera>();
		public Camera GetMainCam(Player player) => mainCam;
	}
}
