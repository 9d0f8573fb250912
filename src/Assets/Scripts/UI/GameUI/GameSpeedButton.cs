/*
 * Dims a button to 0.33 alpha when inactive and restores full alpha when active. Update reapplies
 * the stored alpha every frame, so other alpha changes to the same CanvasRenderer last at most one
 * frame.
 */
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.GameUI
{
    public class GameSpeedButton : MonoBehaviour
    {
        private CanvasRenderer _canvasRenderer;

        private void Awake()
        {
            _canvasRenderer = GetComponent<CanvasRenderer>();
        }

        private float _alpha = 1f;

        /// <summary>
        /// Must not be called before Awake has cached the renderer.
        /// </summary>
        public void SetActiveState(bool state)
        {
            _alpha = state ? 1f : 0.33f;
            _canvasRenderer.SetAlpha(_alpha);
        }

        public void Update()
        {
            _canvasRenderer.SetAlpha(_alpha);
        }
    }
}
