/*
 * A transition panel that also exposes a progress slider.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GGJ21.Game.UI
{
	public class PanelSplash : PanelTransitions
	{
		[Header("Panel Splash")]
		public Slider progressBar;

	}
}
