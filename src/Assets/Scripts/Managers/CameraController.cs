/*
 * Moves an orthographic camera each frame. A one-finger touch or left-mouse drag pans it, and a
 * two-finger pinch or the scroll wheel resizes it within Consts.minZoom and Consts.maxZoom. It
 * then eases toward the injected HurricaneManager's position. Start captures the initial position
 * and size that Reset later restores.
 */
using Assets.Scripts.Hurricane;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Assets.Scripts.Managers
{
    public class CameraController : MonoBehaviour
    {
        public Transform target;

        Vector3 lastMousePos;
        bool centerTarget;
        public float panSpeedMulti = 0.0025f;
        public float pinchZoomSpeedMulti = 0.25f;
        private float zoomedPanSpeed = 1f;
        private Camera cam;
        private Vector3 startPosition;

        private Vector2 panDelta = Vector2.zero;
        private float startOrthoSize;
        private bool overGameObject;
        private Vector3 cameraPosition;
        private HurricaneManager _hurricaneManager;

        [Inject]
        public void Init(HurricaneManager hurricaneManager)
        {
            _hurricaneManager = hurricaneManager;
        }

        void Start()
        {
            cam = GetComponent<Camera>();
            transform.parent = null;

            startPosition = cam.transform.position;
            startOrthoSize = cam.orthographicSize;

            Reset();
        }

        public void Reset()
        {
            cam.transform.position = startPosition;
            cam.orthographicSize = startOrthoSize;

            panDelta = Vector2.zero;

            centerTarget = true;
        }

        void Update()
        {
            panDelta = Vector2.zero;

            overGameObject = EventSystem.current.IsPointerOverGameObject();
            // Pan scales with zoom: at half of maxZoom the factor is 0.5, so the same drag moves
            // the camera half as far when zoomed in.
            zoomedPanSpeed = cam.orthographicSize / Consts.maxZoom;

            if (Input.touchSupported && Input.touchCount == 1)
            {
                panDelta = Input.touches[0].deltaPosition;
                panDelta *= panSpeedMulti;
                panDelta *= zoomedPanSpeed;

            }
            else if (Input.mousePresent)
            {
                if (Input.GetMouseButton(0))
                {
                    panDelta = Input.mousePosition - lastMousePos;
                    panDelta *= panSpeedMulti;
                    panDelta *= zoomedPanSpeed;
                }
                // Stored every frame the mouse exists, even with no button held, so the first
                // frame of a drag measures from the previous frame's pointer position.
                lastMousePos = Input.mousePosition;
            }

            if (panDelta.magnitude > 0)
            {
                centerTarget = false;
                // Moving opposite to the drag makes the map follow the pointer; e.g. a 100 px
                // mouse drag gives 100 × 0.0025 = 0.25 before the zoom and frame-time factors.
                cam.transform.Translate(-panDelta.x * Time.deltaTime, -panDelta.y * Time.deltaTime, 0);
            }

            if (Input.touchCount == 2)
            {
                var firstFingerPosition = Input.touches[0].position;
                var firstFingerDelta = Input.touches[0].deltaPosition;

                var secondFingerPosition = Input.touches[1].position;
                var secondFingerDelta = Input.touches[1].deltaPosition;

                var oldFirstFingerPosition = firstFingerPosition - firstFingerDelta;
                var oldSecondFingerPosition = secondFingerPosition - secondFingerDelta;

                var deltaOldPositions = oldFirstFingerPosition - oldSecondFingerPosition;

                var magnitudeOldPositions = deltaOldPositions.magnitude;

                var deltaCurrentPositions = firstFingerPosition - secondFingerPosition;

                var magnitudeCurrentPositions = deltaCurrentPositions.magnitude;

                // Positive when the fingers move closer together, which grows the orthographic
                // size and zooms out; spreading them apart zooms in.
                var delta = magnitudeOldPositions - magnitudeCurrentPositions;

                cam.orthographicSize += delta * pinchZoomSpeedMulti * Time.deltaTime;
            }
            else
            {
                // Scrolling up gives a positive y and shrinks the size, zooming in; this branch
                // runs whenever there are not exactly two touches.
                cam.orthographicSize -= Input.mouseScrollDelta.y;
            }

            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, Consts.minZoom, Consts.maxZoom);

            cameraPosition = _hurricaneManager.position;
            cameraPosition.z = -2;

            // Lerp by deltaTime closes about one sixtieth of the remaining gap per frame at 60
            // fps, so the camera trails the hurricane smoothly; z stays pinned at -2.
            cam.transform.position = Vector3.Lerp(cam.transform.position, cameraPosition, 1 * Time.deltaTime);
        }
    }
}
