// Stand-in for UnityEngine's LayerMask (Unity is not on this machine): a bit mask of layers and the project's layer table.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		// The project's layers: Unity's built-in ones, Settings.cs (World 8, Character 9, ObjectBlocker 11, Glass 14) and the names the scripts use.
		static readonly Dictionary<int, string> s_names = new Dictionary<int, string>
		{
			{ 0, "Default" },
			{ 1, "TransparentFX" },
			{ 2, "Ignore Raycast" },
			{ 4, "Water" },
			{ 5, "UI" },
			{ 8, "World" },
			{ 9, "Character" },
			{ 11, "ObjectBlocker" },
			{ 12, "Pushable" },
			{ 13, "GUI" },
			{ 14, "Glass" },
			{ 15, "IgnoreGlobalLight" },
		};

		int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			foreach (KeyValuePair<int, string> pair in s_names) {
				if (pair.Value == layerName) {
					return pair.Key;
				}
			}
			return -1;
		}
	}
}
