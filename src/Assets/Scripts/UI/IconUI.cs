/*
 * Keeps a UI element over a world-space point by converting that point to screen coordinates
 * through the main camera.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class IconUI : MonoBehaviour
    {
        private Camera _camera;
        private RectTransform _rectTrans;
        public Vector3 WorldPosition;

        public float VerticalPosition
        {
            get { return WorldPosition.y + 100f; }
        }

        /// <summary>
        /// Call this before UpdatePosition, because it caches the camera and RectTransform that
        /// UpdatePosition relies on.
        /// </summary>
        public void SetWorldPosition(Vector3 pos)
        {
            _camera = Camera.main;
            _rectTrans = GetComponent<RectTransform>();
            WorldPosition = pos;
            UpdatePosition();
        }

        public void UpdatePosition()
        {
            var screenPos = _camera.WorldToScreenPoint(WorldPosition);
            _rectTrans.position = screenPos;
        }
    }
}
