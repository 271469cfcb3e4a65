// Stand-in for the BepInEx mod loader; settings live in BepInEx/config/<GUID>.cfg, one "Section.Key = value" a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
	public class BepInPlugin : Attribute
	{
		public readonly string GUID;
		public BepInPlugin(string GUID, string Name, string Version) => this.GUID = GUID;
	}

	public abstract class BaseUnityPlugin : MonoBehaviour
	{
		public ConfigFile Config { get; }
		protected BaseUnityPlugin() => Config = new ConfigFile($"BepInEx/config/{GetType().GetCustomAttribute<BepInPlugin>().GUID}.cfg");
	}
}

namespace BepInEx.Configuration
{
	public class ConfigFile
	{
		readonly string path;
		readonly Dictionary<string, string> values = new();

		public ConfigFile(string path)
		{
			this.path = path;
			// Lines are read without [Section] headers or # comment lines, both of which the real
			// BepInEx ConfigFile writes and reads.
			foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : [])
				values[line.Remove(line.IndexOf(" = "))] = line.Substring(line.IndexOf(" = ") + 3);
		}

		public ConfigEntry<string> Bind(string section, string key, string defaultValue) =>
			new() { save = value => Save($"{section}.{key}", value), value = values.TryGetValue($"{section}.{key}", out string saved) ? saved : defaultValue };

		void Save(string key, string value)
		{
			values[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, values.Select(v => $"{v.Key} = {v.Value}"));
		}
	}

	public class ConfigEntry<T>
	{
		internal Action<T> save;
		internal T value;
		public T Value { get => value; set => save(this.value = value); }
	}
}
