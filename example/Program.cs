// The host: the game's units, the loader, the engine and the player's clicks.
using System;
using System.Reflection;
using DM;
using Landfall.TABS;
using StarStamped.Example;
using UnityEngine;
using UnityEngine.EventSystems;

Host.Start();
foreach (string arg in args)
	Console.WriteLine($"{arg}: star {(Host.Click(arg) ? "shown" : "hidden")}");

namespace StarStamped.Example
{
	public static class Host
	{
		public static UnitButton Button;

		public static void Start()
		{
			var units = ContentDatabase.Instance().LandfallContentDatabase.m_units;
			// Each Id comes from the list's count before its Add, so on an empty list Knight gets
			// 1, Squire 2 and Archer 3.
			foreach (var (name, cost) in new[] { ("Knight", 120f), ("Squire", 60f), ("Archer", 90f) })
				units.Add(new() { name = name, Id = new DatabaseID { m_ID = units.Count + 1 }, Cost = cost });

			var plugin = new GameObject("StarStamped").AddComponent<Main>();
			// Start is not public, so it is looked up with NonPublic flags and invoked through
			// reflection, once the units above are already in the database.
			typeof(Main).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);

			// The placement screen opens; its template button serves every unit
			var placementUI = new GameObject("PlacementUI").AddComponent<PlacementUI>();
			Button = placementUI.unitLayoutGroup.m_Element.AddComponent<UnitButton>();
			Button.m_placementUI = placementUI;
			placementUI.selectedFactionButton = new() { faction = Main.FavFaction };
			placementUI.RedrawFactionUnits(Main.FavFaction);
		}

		// "right:NAME" or "left:NAME"
		public static bool Click(string click)
		{
			string[] parts = click.Split(':');
			// The button is first set up with the named unit, because OnPointerClick acts on the
			// unit last set up.
			Button.SetupUnit(new() { Unit = ContentDatabase.Instance().LandfallContentDatabase.m_units.Find(u => u.name == parts[1]) });
			// Parsing ignores case, so "right" and "Right" both give InputButton.Right.
			Button.OnPointerClick(new() { button = Enum.Parse<PointerEventData.InputButton>(parts[0], true) });
			// True when the button's FavIcon child is active after the click.
			return Button.transform.Find("FavIcon").gameObject.activeSelf;
		}
	}
}
