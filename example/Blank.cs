// Blank placeholders for a script's Inspector references that are only art or layout (panels, labels,
// buttons, cameras, clips, styles): what a scene file would hand in, made by one mechanism instead of by hand.
using System;
using System.Reflection;
using UnityEngine;

public static class Blank
{
	// Fills every public field of the script that is still empty and whose type is the engine's or a GUI
	// plugin's (never the game's own scripts, which the scene builders hand in themselves). Arrays are
	// left to the builders, who know their lengths.
	public static T Fill<T>(T script) where T : Component
	{
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if (f.IsDefined(typeof(NonSerializedAttribute)) || f.FieldType.IsArray || f.FieldType.Assembly != typeof(Component).Assembly) continue;
			object value = f.GetValue(script);
			if (value is UnityEngine.Object ? (UnityEngine.Object)value : value != null) continue;
			object made = Make(f.FieldType, f.Name, script.transform);
			if (made != null) f.SetValue(script, made);
		}
		return script;
	}

	// Fills the empty slots of an array field, making it `length` long when it is missing.
	public static void FillArray(Component script, string field, int length)
	{
		FieldInfo f = script.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		Type element = f.FieldType.GetElementType();
		Array array = (Array)f.GetValue(script) ?? Array.CreateInstance(element, length);
		for (int i = 0; i < array.Length; i++)
			if (array.GetValue(i) == null) array.SetValue(Make(element, field + i, script.transform), i);
		f.SetValue(script, array);
	}

	public static object Make(Type type, string name, Transform parent)
	{
		if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			if (type == typeof(GameObject)) return go;
			if (type == typeof(Transform)) return go.transform;
			if (type.IsAbstract) return null;
			return go.AddComponent(type);
		}
		if (type.IsAbstract || type.IsEnum || type.IsValueType || type == typeof(string)) return null;
		if (type.GetConstructor(Type.EmptyTypes) == null) return null;
		object made = Activator.CreateInstance(type);
		if (made is UnityEngine.Object) ((UnityEngine.Object)made).name = name;
		return made;
	}

	// A child made blank, or a named object at the root of the scene.
	public static GameObject Object(string name, Transform parent = null, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// An object at a path such as "UI-Container/Panel-CareerCash", making the missing parents.
	public static GameObject Path(string path, params Type[] components)
	{
		Transform parent = null;
		GameObject go = null;
		foreach (string part in path.Split('/')) {
			Transform found = parent == null ? (GameObject.Find("/" + part) ? GameObject.Find("/" + part).transform : null) : parent.Find(part);
			go = found ? found.gameObject : Object(part, parent);
			parent = go.transform;
		}
		foreach (Type t in components) if (!go.GetComponent(t)) go.AddComponent(t);
		return go;
	}
}
