/*
 * Moves a UI element upward from a world point's screen position over duration seconds on a
 * coroutine hosted by the given MonoBehaviour, then hands the element to the optional callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Extensions
{
    public static class RectTransformExtensions
    {
        public static void FadeFloatText(this RectTransform rectTransform, MonoBehaviour mono, Vector3 worldStartPosition, Camera camera, float offset, float duration, Action<RectTransform> callback = null)
        {
            mono.StartCoroutine(FloatCoroutine(rectTransform, camera, worldStartPosition, offset, duration, callback));
        }

        private static IEnumerator FloatCoroutine(RectTransform rectTransform, Camera camera, Vector3 worldPos, float offset, float duration, Action<RectTransform> callback)
        {
            var start = Time.time;

            while (Time.time <= start + duration)
            {
                var progress = (Time.time - start) / duration;
                // The world point is projected again every frame, so the element follows camera
                // movement. For example, offset 100 at half the duration places it 50 pixels above
                // the projected point.
                var newPos = camera.WorldToScreenPoint(worldPos);

                newPos.y += progress * offset;

                rectTransform.position = newPos;

                yield return new WaitForEndOfFrame();
            }

            if (callback != null)
            {
                callback.Invoke(rectTransform);
            }
        }
    }
}
