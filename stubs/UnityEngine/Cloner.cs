// Stand-in for Unity's Instantiate (engine replacement, see README): copies a whole hierarchy and each component's
// serialized fields (public or [SerializeField]; [Serializable] classes, lists and arrays copied deeply), points references
// inside the copied hierarchy at the copies, and names the root name + "(Clone)".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
			{
				// Objects that are neither GameObjects nor components get a shallow memberwise
				// copy, so a list or array field is shared with the original, whereas Unity copies
				// such an object's serialized data.
				Object copy = (Object)MemberwiseCopy(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root;
			Host.BeginDeferred();
			try
			{
				root = CopyHierarchy(source, null, map);
				root.name = source.name + "(Clone)";
				if (position.HasValue)
					root.transform.position = position.Value;
				if (rotation.HasValue)
					root.transform.rotation = rotation.Value;
				foreach (KeyValuePair<Object, Object> kv in map)
					if (kv.Key is Component && !(kv.Key is Transform))
						CopyFields(kv.Key, kv.Value, map, kv.Key is MonoBehaviour);
			}
			finally
			{
				Host.EndDeferred();
			}
			return original is GameObject ? root : map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelfFlag = source.activeSelfFlag;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
			{
				copy.transform.parentTransform = parent;
				parent.children.Add(copy.transform);
			}
			copy.transform.CopyPlacement(source.transform);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.go = copy;
				if (c is Behaviour)
					((Behaviour)cc).EnabledSilently(((Behaviour)c).enabled);
				copy.components.Add(cc);
				map[c] = cc;
				Host.OnComponentAdded(cc);
			}
			foreach (Transform child in source.transform.children)
				if (!child.go.destroyed)
					CopyHierarchy(child.go, copy.transform, map);
			return copy;
		}

		// Gives scene-built behaviours what Unity's deserialization gives: [Serializable] class fields are never null.
		internal static void FillDefaults(MonoBehaviour b)
		{
			foreach (FieldInfo f in Fields(b.GetType(), true))
				if (f.GetValue(b) == null)
					f.SetValue(b, Default(f.FieldType));
		}

		// What Unity's deserialization puts in a null field: an empty string, list or array, a new [Serializable] object.
		static object Default(Type t)
		{
			if (t == typeof(string))
				return "";
			if (t.IsArray)
				return Array.CreateInstance(t.GetElementType(), 0);
			if (IsSerializableClass(t) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
				return Activator.CreateInstance(t, true);
			return null;
		}

		static List<FieldInfo> Fields(Type type, bool script)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list))
				return list;
			list = new List<FieldInfo>();
			Type stop = script ? typeof(MonoBehaviour) : typeof(Component);
			for (Type t = type; t != null && t != stop && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral)
						continue;
					if (script && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					if (script && !IsSerializable(f.FieldType))
						continue;
					list.Add(f);
				}
			}
			fieldCache[type] = list;
			return list;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System")
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsElement(t.GetGenericArguments()[0]);
			if (t.IsValueType)
				return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
			return IsSerializableClass(t);
		}

		static bool IsElement(Type t)
		{
			return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t);
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool script)
		{
			foreach (FieldInfo f in Fields(from.GetType(), script))
				f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, script, 0));
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, bool script, int depth)
		{
			if (value == null)
				return script && depth < 7 ? Default(type) : null;
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			Type vt = value.GetType();
			if (vt.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(vt.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
					dst.SetValue(CopyValue(src.GetValue(i), vt.GetElementType(), map, script, depth + 1), i);
				return dst;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)value;
				IList dst = (IList)Activator.CreateInstance(vt);
				foreach (object item in src)
					dst.Add(CopyValue(item, vt.GetGenericArguments()[0], map, script, depth + 1));
				return dst;
			}
			if (script && IsSerializableClass(vt) && depth < 7)
			{
				object copy = Activator.CreateInstance(vt, true);
				foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && IsSerializable(f.FieldType))
						f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, script, depth + 1));
				return copy;
			}
			return value;
		}

		static object MemberwiseCopy(object o)
		{
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
		}
	}
}
