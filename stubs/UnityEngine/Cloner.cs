// Plain stand-in for the Unity engine's Instantiate, written from the scripts' calls: clones a
// hierarchy with its components' serialized fields (public or [SerializeField]); references to
// objects inside the hierarchy point at the clones, others stay as they are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine {
	static class Cloner {
		internal static Object Clone (Object original, Transform parent, Vector3? position, Quaternion? rotation) {
			if (original is Material material) return new Material (material) { name = material.name + "(Clone)" };
			if (original is ScriptableObject so) {
				var copy = (ScriptableObject)Activator.CreateInstance (so.GetType (), true);
				CopyFields (so, copy, new Dictionary<object, object> ());
				copy.name = so.name + "(Clone)";
				return copy;
			}
			var sourceGo = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object> ();
			GameObject clone = null;
			Host.deferDepth++;
			bool assets = Host.CreatingAssets;
			Host.CreatingAssets = false;
			try {
				clone = CloneTree (sourceGo, map);
				clone.name = sourceGo.name + "(Clone)";
				foreach (var pair in map.ToArray ())
					if (pair.Key is Component c && !(c is Transform)) CopyFields (c, pair.Value, map);
				var t = clone.transform;
				if (parent != null) t.SetParent (parent, position.HasValue);
				if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
			} finally {
				Host.deferDepth--;
				Host.CreatingAssets = assets;
			}
			if (clone.InScene && !Host.Deferring) Host.Activate (clone);
			return original is GameObject ? clone : (Object)map [original];
		}

		static GameObject CloneTree (GameObject source, Dictionary<object, object> map) {
			var go = new GameObject (source.name) { tag = source.tag, layer = source.layer };
			go.activeSelfValue = source.activeSelfValue;
			map [source] = go;
			// Of a RectTransform only pivot and sizeDelta are carried over, besides the local
			// position, rotation and scale below; Unity's Instantiate copies every RectTransform
			// property, anchors included.
			if (source.transform is RectTransform sr) {
				go.transform.MakeRect ();
				var r = (RectTransform)go.transform;
				r.pivot = sr.pivot; r.sizeDelta = sr.sizeDelta;
			}
			map [source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (var c in source.components.Skip (1)) {
				var copy = (Component)Activator.CreateInstance (c.GetType (), true);
				go.Attach (copy);
				if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
				map [c] = copy;
			}
			foreach (Transform child in source.transform) {
				var childCopy = CloneTree (child.gameObject, map);
				childCopy.transform.parentValue = go.transform;
				go.transform.children.Add (childCopy.transform);
			}
			return go;
		}

		static IEnumerable<FieldInfo> SerializedFields (Type type) {
			for (var t = type; t != null && t != typeof (Object) && t != typeof (object); t = t.BaseType)
				foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined (typeof (SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable (f.FieldType))
						yield return f;
		}

		static bool Serializable (Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof (string) || typeof (Object).IsAssignableFrom (t)) return true;
			if (t.IsArray) return Serializable (t.GetElementType ());
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) return Serializable (t.GetGenericArguments () [0]);
			if (typeof (Delegate).IsAssignableFrom (t)) return false;
			return t.IsValueType || t.IsDefined (typeof (SerializableAttribute), false);
		}

		/// <summary>As the engine's deserialization: serialized fields of class types are never null.</summary>
		internal static void FillDefaults (object component) {
			foreach (var f in SerializedFields (component.GetType ()))
				if (f.GetValue (component) == null && !typeof (Object).IsAssignableFrom (f.FieldType) && f.FieldType != typeof (string)) {
					var t = f.FieldType;
					if (t.IsArray) f.SetValue (component, Array.CreateInstance (t.GetElementType (), 0));
					else if (!t.IsAbstract && t.GetConstructor (Type.EmptyTypes) != null) f.SetValue (component, Activator.CreateInstance (t));
				}
		}

		internal static void CopyFields (object from, object to, Dictionary<object, object> map, int depth = 0) {
			foreach (var f in SerializedFields (from.GetType ()))
				f.SetValue (to, CopyValue (f.GetValue (from), map, depth));
		}

		static object CopyValue (object value, Dictionary<object, object> map, int depth) {
			if (value == null || value is string || value.GetType ().IsPrimitive || value.GetType ().IsEnum) return value;
			if (value is Object o) return map.TryGetValue (o, out var mapped) ? mapped : o;
			if (depth > 8) return value;
			if (value is Array array) {
				var copy = Array.CreateInstance (array.GetType ().GetElementType (), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue (CopyValue (array.GetValue (i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list && value.GetType ().IsGenericType) {
				var copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (var item in list) copy.Add (CopyValue (item, map, depth + 1));
				return copy;
			}
			var type = value.GetType ();
			if (!type.IsDefined (typeof (SerializableAttribute), false) && !type.IsValueType) return value;
			if (type.IsValueType && type.Namespace == "UnityEngine") return value;
			var result = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance (type, true) : FormatterServices.GetUninitializedObject (type);
			CopyFields (value, result, map, depth + 1);
			return result;
		}
	}
}
