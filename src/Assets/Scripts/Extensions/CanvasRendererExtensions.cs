/*
 * Waits delay seconds, then fades a CanvasRenderer from opaque to transparent over duration
 * seconds on a coroutine hosted by the given MonoBehaviour, and finally passes the renderer to the
 * optional callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Extensions
{
    public static class CanvasRendererExtensions
    {
        public static void FadeCanvasDelay(this CanvasRenderer canvasRenderer, MonoBehaviour mono, float delay, float duration, Action<CanvasRenderer> callback = null)
        {
            mono.StartCoroutine(FadeCoroutine(canvasRenderer, delay, duration, callback));
        }

        private static IEnumerator FadeCoroutine(CanvasRenderer canvasRenderer, float delay, float duration, Action<CanvasRenderer> callback)
        {
            var delayStart = Time.time;

            while (Time.time <= delayStart + delay)
            {
                yield return new WaitForEndOfFrame();
            }

            var start = Time.time;

            while (Time.time <= start + duration)
            {
                // Inverse progress: with duration 2, half a second in gives alpha 0.75. Alpha is
                // forced to 0 afterwards because the loop stops on the first frame past the end.
                var progress = 1 - Mathf.Clamp01((Time.time - start) / duration);

                canvasRenderer.SetAlpha(progress);

                yield return new WaitForEndOfFrame();
            }

            canvasRenderer.SetAlpha(0);

            if (callback != null)
            {
                callback.Invoke(canvasRenderer);
            }
        }
    }
}
