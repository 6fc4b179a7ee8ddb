/*
 * Applies the shared skin to a Text component. On Awake the base loads the skin data and calls
 * OnSkinUI. OnSkinUI finds each skin entry whose type matches textTypes and copies its font, size,
 * style, best-fit, text case and material onto the label. It also copies color and max size when
 * those options are on. TEXT_TYPES.None leaves the label untouched.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
	[RequireComponent(typeof(Text))]
	public class FlexibleUIText : FlexibleUI
	{
		public FlexibleUIData.TEXT_TYPES textTypes = FlexibleUIData.TEXT_TYPES.Body;
		public bool changeColor = true;
		public bool changeMaxSize = false;
		
		private Text textLabel;

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void OnSkinUI()
		{
			if (textTypes == FlexibleUIData.TEXT_TYPES.None)
				return;

			if (textLabel == null)
				textLabel = GetComponent<Text>();


			for (int i = 0; i < skinData.flexibleUIText.Count; i++)
			{
				if (skinData.flexibleUIText[i].type.Equals(textTypes))
				{
					textLabel.font = skinData.flexibleUIText[i].fontAsset;
					textLabel.fontSize = skinData.flexibleUIText[i].fontSize;
					textLabel.fontStyle = skinData.flexibleUIText[i].fontStyle;
					textLabel.text = ModifyText(textLabel.text, skinData.flexibleUIText[i].modifier);
					textLabel.resizeTextForBestFit = skinData.flexibleUIText[i].hasBestFit;
					if (changeMaxSize)
					{
						textLabel.resizeTextMaxSize = skinData.flexibleUIText[i].fontSize;
					}
					if (changeColor)
					{
						textLabel.color = skinData.flexibleUIText[i].color;
					}

					// Without an outline, a new material on the UI/Default shader is created every
					// time this runs.
					textLabel.material = skinData.flexibleUIText[i].hasOutline
						? skinData.flexibleUIText[i].outlineMaterial
						: new Material(Shader.Find("UI/Default"));
				}
			}

			base.OnSkinUI();
		}

		/// <summary>
		/// Null or empty text and any unlisted modifier return the input unchanged.
		/// </summary>
		protected string ModifyText(string text, TextModifier modifier)
		{
			if (!string.IsNullOrEmpty(text))
			{
				if (modifier == TextModifier.None)
				{
					return text;
				}
				else if (modifier == TextModifier.ToLowercase)
				{
					return text.ToLower();
				}
				else if (modifier == TextModifier.ToUppercase)
				{
					return text.ToUpper();
				}
			}

			return text;
		}
	}
}
