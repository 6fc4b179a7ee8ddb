/*
 * Shows and hides a panel's CanvasGroup using separate open and close transitions: none, a DOTween
 * fade, or a fade with a punch scale. Show activates the object, cancels any pending deactivation
 * and kills running fades, so it can interrupt a Hide that is still running. Hide deactivates the
 * object at once, after delay, or once the fade has had time to end, depending on typeClose and
 * DesactiveWhenHide. isShowing records which of the two was called last.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ21.Game.UI
{
	[RequireComponent(typeof(Canvas))]
	[RequireComponent(typeof(CanvasGroup))]
	[RequireComponent(typeof(GraphicRaycaster))]
	public class PanelTransitions : MonoBehaviour
	{
		[Header("Panel Transition")]
		public Canvas canvasPanel;
		public CanvasGroup panel;
	
		public enum TypeTransitions
		{
			None,
			Fade,
			Punch
		}
	
		public TypeTransitions typeOpen;
		public TypeTransitions typeClose;
		public float FadeTime;
		public bool DesactiveWhenHide = true;
	
		[HideInInspector]
		public bool isShowing;
		public virtual void Hide()
		{
			Hide(false);
		}
		/// <summary>
		/// force skips the fade and drops alpha to 0 at once. A normal fade waits delay plus
		/// FadeTime plus 0.1 s before deactivating, so the tween finishes first.
		/// </summary>
		public virtual void Hide(bool force, float delay = 0)
		{
			if (typeClose == TypeTransitions.None)
			{
				if(delay>0)
					Invoke(nameof(DesactiveInTime), delay);
				else
					DesactiveInTime();
			}
			else if (typeClose == TypeTransitions.Fade)
			{
				if (force)
				{
					panel.alpha = 0;
					
					if (DesactiveWhenHide)
					{
						if(delay>0)
							Invoke(nameof(DesactiveInTime), delay);
						else
							DesactiveInTime();
					}
				}
				else
				{
					panel.DOFade(0, FadeTime).SetDelay(delay);
					if (DesactiveWhenHide)
						Invoke(nameof(DesactiveInTime), delay+FadeTime + 0.1f);
				}
			}
			else if (typeClose == TypeTransitions.Punch)
			{
				// Punch has no close animation: alpha drops and the object deactivates at once,
				// ignoring delay and DesactiveWhenHide.
				panel.alpha = 0;
				gameObject.SetActive(false);
			}

			isShowing = false;
		}
		
		public virtual void Show( float delay = 0)
		{
			
			gameObject.SetActive( true);
			isShowing = true;
			CancelInvoke(nameof(DesactiveInTime));
			panel.DOKill();
			if (typeOpen == TypeTransitions.None)
				return;
			
			if (typeOpen == TypeTransitions.Fade)
			{
				panel.alpha = 0;
				panel.DOFade(1, FadeTime).SetDelay(delay);
			}
			else if (typeOpen == TypeTransitions.Punch)
			{
				panel.alpha = 0;
				// The fade-in takes half of FadeTime while the 0.1 punch runs the full time; for
				// example FadeTime 0.4 gives a 0.2 s fade and a 0.4 s punch.
				panel.DOFade(1, FadeTime/2).SetDelay(delay);
				transform.DOPunchScale(Vector3.one * 0.1f, FadeTime, 0,1).SetDelay(delay);
			}
		}
		
		public virtual void ShowWithHide(float timeToHide, float delay = 0)
		{
			Show(delay);
			Invoke("Hide", timeToHide);
		}

		private void DesactiveInTime()
		{
			gameObject.SetActive(false);
		}
	}
}
