// Stand-in for UnityEngine.Resources (Unity is not on this machine): what the host registered under a path,
// else a text file under a Resources folder beside the program as a TextAsset (Unity packs Assets/Resources so),
// else null for a text the program does not ship, else a blank placeholder asset of the asked type (the art is missing),
// kept for later loads.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (Host.s_resources.TryGetValue(path, out asset) && asset != null) {
				if (systemTypeInstance.IsInstanceOfType(asset)) {
					return asset;
				}
				GameObject go = asset as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance) && go.GetComponent(systemTypeInstance) != null) {
					return go.GetComponent(systemTypeInstance);
				}
			}
			string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && System.IO.File.Exists(file)) {
				asset = new TextAsset { name = path.Substring(path.LastIndexOf('/') + 1), text = System.IO.File.ReadAllText(file) };
				Host.s_resources[path] = asset;
				return asset;
			}
			if (systemTypeInstance == typeof(TextAsset)) {
				return null;
			}
			asset = Placeholder(path, systemTypeInstance);
			Host.s_resources[path] = asset is Component ? ((Component)asset).gameObject : asset;
			return asset;
		}

		static Object Placeholder(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				GameObject go = new GameObject(name);
				Host.MakeAsset(go);
				return type == typeof(Object) || type == typeof(GameObject) ? go : (Object)go.AddComponent(type);
			}
			Object o;
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
				o = (Object)Activator.CreateInstance(type, true);
			} else {
				o = (Object)RuntimeHelpers.GetUninitializedObject(type);
				o.m_id = Object.NextId();
			}
			o.m_name = name;
			return o;
		}

		public static void UnloadUnusedAssets() { }
	}
}
