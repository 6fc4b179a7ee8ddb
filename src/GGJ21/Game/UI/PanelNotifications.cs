/*
 * Shows one reusable text notification on a CanvasGroup, animated with DOTween. Both entry points
 * kill any running tweens, reset alpha to 0, activate the object, place it at notificationPos's x
 * and z with the given y, and set the text. The alpha tween fades in over 0.5 s, then stores its
 * fade-out in the same field. ShowToast also slides the text upward and hides it when the slide
 * ends. ShowNotification keeps it in place and fades out after duration seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GGJ21.Game.UI
{
	public class PanelNotifications : MonoBehaviour
	{
		public Text notificationText;
		public CanvasGroup notification;
		public RectTransform notificationPos;
		
		/// <summary>
		/// Kept so the next call can stop the tweens of the previous notification.
		/// </summary>
		private Tween notificationMoveTween;
		private Tween notificationAlphaTween;

		public void ShowToast(string text, float newYPos = 0)
		{
			if (notificationAlphaTween != null && notificationAlphaTween.IsActive())
			{
				notificationAlphaTween.Kill();
				
			}

			if (notificationMoveTween != null && notificationMoveTween.IsActive())
			{
				notificationMoveTween.Kill();
				
			}
			
			notification.alpha = 0;
			
			notification.gameObject.SetActive(true);

			notification.transform.localPosition = new Vector3(notificationPos.localPosition.x, newYPos, notificationPos.localPosition.z);
			notificationText.text = text;
			notificationAlphaTween = GetNotificationAlphaTween(0);
			notificationMoveTween = GetNotificationMoveTween();
		}
		
		private Tween GetNotificationMoveTween()
		{
			// Rises 150 units over 2.5 s after a 0.1 s delay; for example newYPos 0 ends at y 150.
			// Deactivating here is what hides a toast.
			return notification.transform.DOLocalMoveY(notification.transform.localPosition.y + 150f, 2.5f).SetDelay(0.1f).SetEase(Ease.OutExpo).OnComplete(() =>
			{
				notification.gameObject.SetActive(false);
			});
		}
		
		private Tween GetNotificationAlphaTween(float delay)
		{
			return DOTween.To(() => notification.alpha, x => notification.alpha = x, 1f, .5f)
				.OnComplete(() =>
				{
					// The field is reassigned so that the next call kills this fade-out, not the
					// finished fade-in.
					notificationAlphaTween = DOTween.To(() => notification.alpha, x => notification.alpha = x, 0f, .5f).SetDelay(delay);
				});
		}
		
		public void ShowNotification(string text, float duration, float newYPos = 0)
		{
			if (notificationAlphaTween != null && notificationAlphaTween.IsActive())
			{
				notificationAlphaTween.Kill();
				
			}

			if (notificationMoveTween != null && notificationMoveTween.IsActive())
			{
				notificationMoveTween.Kill();
				
			}
			
			notification.alpha = 0;
			
			notification.gameObject.SetActive(true);

			notification.transform.localPosition = new Vector3(notificationPos.localPosition.x, newYPos, notificationPos.localPosition.z);
			notificationText.text = text;
			notificationAlphaTween = GetNotificationAlphaTween(duration);
		}
	}
}
