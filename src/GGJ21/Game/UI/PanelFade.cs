/*
 * Fades a full-screen image in over duration, runs the callback while the screen is covered, then
 * fades the image out over the same duration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GGJ21.Game.UI
{
    public class PanelFade : MonoBehaviour
    {
        public Image backImage;

        public void DoFade(float duration, Action finishFade = null)
        {
            backImage.DOFade(1f, duration).OnComplete(() =>
            {
                finishFade?.Invoke();
                backImage.DOFade(0f, duration);
            });
        }
    }
}
