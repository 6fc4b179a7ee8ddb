/*
 * Defines a Unity asset holding a list of text skins, each pairing a text type with font, size,
 * style, casing modifier, best-fit, colour and outline settings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UITools
{
	public enum TextModifier
	{
		None,
		ToLowercase,
		ToUppercase
	}

	/// <summary>
	/// The shared text skin: one entry per text type, read by FlexibleUIText.
	/// </summary>
	[CreateAssetMenu(fileName = "FlexibleUIData", menuName = "FlexibleUIData")]
	public class FlexibleUIData : ScriptableObject
	{
		public enum TEXT_TYPES
		{
			None,
			Body
		}

		/// <summary>
		/// Marked serializable so Unity stores each skin inside the asset's list.
		/// </summary>
		[System.Serializable]
		public class TextSkin
		{
			public TEXT_TYPES type;
			public Font fontAsset;
			public int fontSize;
			public FontStyle fontStyle;
			public TextModifier modifier;
			public bool hasBestFit;
			public Color color;
			public bool hasOutline;
			public Material outlineMaterial;
		}

		public List<TextSkin> flexibleUIText;
	}
}
