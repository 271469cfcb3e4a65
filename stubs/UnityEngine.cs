// Stand-in for the Unity engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object { public string name; }
	public class MonoBehaviour : Component { }
	public class Camera : MonoBehaviour { }
	public class RectTransform : Transform { public Vector2 pivot, anchoredPosition, sizeDelta; }
	public class Sprite : Object { public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new(); }
	public struct Rect { public Rect(float x, float y, float width, float height) { } }

	public class ScriptableObject : Object { public static T CreateInstance<T>() where T : ScriptableObject, new() => new(); }

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
	}

	public class GameObject : Object
	{
		readonly List<Component> components = new();
		public readonly Transform transform;
		public bool activeSelf = true;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			this.components.Add(transform);
		}

		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new() { gameObject = this };
			components.Add(component);
			// The engine calls a new component's Awake
			typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
			return component;
		}
	}

	public class Transform : Component
	{
		readonly List<Transform> children = new();
		public Vector3 position, forward = new(0, 0, 1);
		/// <summary>
		/// The child stays in its old parent's list in this stub, whereas Unity moves it and
		/// unparents it on null.
		/// </summary>
		public void SetParent(Transform parent) => parent.children.Add(this);
		/// <summary>
		/// Only direct children are matched here, by exact name, whereas Unity's Find also follows
		/// paths such as "a/b".
		/// </summary>
		public Transform Find(string name) => children.Find(child => child.gameObject.name == name);
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => default;
		public static Vector2 operator /(Vector2 v, float d) => new(v.x / d, v.y / d);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 v, float d) => new(v.x * d, v.y * d, v.z * d);
		public override string ToString() => $"({x}, {y}, {z})";
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color white => new() { r = 1, g = 1, b = 1, a = 1 };
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
		/// <summary>
		/// Any non-empty data counts as loaded here, whereas Unity decodes the image and returns
		/// false when it cannot.
		/// </summary>
		public bool LoadImage(byte[] data) => data.Length > 0;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Log(message);
	}
}

namespace UnityEngine.UI { public class Image : MonoBehaviour { public Sprite sprite; } }

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public enum InputButton { Left, Right }
		public InputButton button;
	}
}
