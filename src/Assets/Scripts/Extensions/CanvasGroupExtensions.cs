/*
 * Fades a CanvasGroup from transparent to opaque over duration seconds on a coroutine hosted by
 * the given MonoBehaviour, then waits delay seconds and invokes the optional callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Extensions
{
    public static class CanvasGroupExtensions
    {
        public static void FadeInCanvasGroupDelay(this CanvasGroup canvasGroup, MonoBehaviour mono, float delay, float duration, Action callback = null)
        {
            mono.StartCoroutine(FadeCanvasGroupCoroutine(canvasGroup, delay, duration, callback));
        }

        private static IEnumerator FadeCanvasGroupCoroutine(CanvasGroup canvasGroup, float delay, float duration, Action callback)
        {
            var start = Time.time;

            while (Time.time <= start + duration)
            {
                // Example: with duration 2, one second in gives alpha 0.5. Alpha is set to 1 after
                // the loop because the last frame inside the loop can fall short of full progress.
                var progress = Mathf.Clamp01((Time.time - start) / duration);

                canvasGroup.alpha = progress;

                yield return new WaitForEndOfFrame();
            }

            canvasGroup.alpha = 1;

            var delayStart = Time.time;

            while (Time.time <= delayStart + delay)
            {
                yield return new WaitForEndOfFrame();
            }

            callback?.Invoke();
        }
    }
}
