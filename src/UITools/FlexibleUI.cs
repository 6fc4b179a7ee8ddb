/*
 * On Awake, even in edit mode, loads FlexibleUIData from Resources and calls OnSkinUI so
 * subclasses can apply it.
 */
using UnityEngine;

namespace UITools
{
	[ExecuteInEditMode]
	public class FlexibleUI : MonoBehaviour
	{
		protected FlexibleUIData skinData;

		protected virtual void OnSkinUI()
		{
		}

		// Use this for initialization
		protected virtual void Awake()
		{
			skinData = Resources.Load("FlexibleUIData") as FlexibleUIData;
			OnSkinUI();
		}
	}
}
