// Stand-in for Unity's UnityEngine.Resources (engine replacement, see README): prefabs the player registered,
// ScriptableObjects from Resources/<path>.json beside the program, blank placeholders for art, else null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(GameObject));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			// For Object or a null type this stub only asks Host.LoadPrefab, whereas Unity's
			// Resources.Load(path) returns whatever asset lies at that path, whatever its type.
			if (type == null || type == typeof(Object) || type == typeof(GameObject))
				return Host.LoadPrefab(path);
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = Host.LoadPrefab(path);
				return prefab == null ? null : prefab.GetComponent(type);
			}
			string key = type.FullName + ":" + path;
			Object asset;
			if (assets.TryGetValue(key, out asset))
				return asset;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				if (!File.Exists(file))
					return null;
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
					asset = (Object)FromJson(doc.RootElement, type);
			}
			else if (type == typeof(Sprite) || type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(AudioClip) || type == typeof(Material))
			{
				asset = (Object)Activator.CreateInstance(type, true);
			}
			else
			{
				return null;
			}
			asset.name = path.Substring(path.LastIndexOf('/') + 1);
			assets[key] = asset;
			return asset;
		}

		// Public fields by name; Unity objects named by their Resources path; enums by name.
		static object FromJson(JsonElement e, Type type)
		{
			if (e.ValueKind == JsonValueKind.Null)
				return null;
			if (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
				return Load(e.GetString(), type);
			if (type == typeof(string))
				return e.GetString();
			if (type == typeof(bool))
				return e.GetBoolean();
			if (type.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt32());
			if (type.IsPrimitive)
				return Convert.ChangeType(e.GetDouble(), type);
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				Array a = Array.CreateInstance(et, e.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray())
					a.SetValue(FromJson(item, et), i++);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(FromJson(item, type.GetGenericArguments()[0]));
				return list;
			}
			object o = Activator.CreateInstance(type, true);
			foreach (JsonProperty p in e.EnumerateObject())
			{
				FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null)
					f.SetValue(o, FromJson(p.Value, f.FieldType));
			}
			return o;
		}

		internal static void Reset()
		{
			assets.Clear();
		}
	}

	public class ScriptableObject : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	// A blank sprite, one world unit square.
	public class Sprite : Object
	{
		internal Vector2 size = Vector2.one;
	}

	public class AudioClip : Object
	{
		internal float clipLength = 1f;

		public float length { get { return clipLength; } }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		[NonSerialized] Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string name, Color value)
		{
			if (name == "_Color")
				color = value;
			colors[name] = value;
		}

		public Color GetColor(string name)
		{
			Color c;
			return name == "_Color" ? color : colors.TryGetValue(name, out c) ? c : Color.white;
		}

		/// <summary>
		/// This does nothing in this stub, unlike Unity, where SetTextureScale and SetTextureOffset
		/// change the tiling and offset of the material's named texture.
		/// </summary>
		public void SetTextureScale(string name, Vector2 scale)
		{
		}

		public void SetTextureOffset(string name, Vector2 offset)
		{
		}
	}

	public sealed class MaterialPropertyBlock
	{
		internal Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public void AddVector(string name, Vector4 value)
		{
			vectors[name] = value;
		}

		public void Clear()
		{
			vectors.Clear();
		}
	}
}
