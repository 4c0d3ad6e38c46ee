// Stand-in for Unity's UnityEngine.LayerMask (engine replacement, see README).
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		// The project's layers; the other slots are unnamed.
		static readonly string[] layerNames = new string[32]
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Transition", "Background", "P01", "P02", "P03", "P04", "Alien", "AlienBullet",
			"", "", "", "", "", "", "", "",
			"", "", "", "", "", "", "", ""
		};

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.m_Mask = intVal;
			return mask;
		}

		/// <summary>
		/// Layer names are fixed in this stub, while Unity reads them from the project's layer
		/// settings.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			return Array.IndexOf(layerNames, layerName);
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= layerNames.Length)
			{
				return "";
			}
			return layerNames[layer];
		}
	}
}
