/*
 * Loops a pointing finger through three anchored positions, switching between the scenario and
 * upgrade screenshots as it moves. Awake captures the three targets in order and shows the
 * scenario screen. Each Update eases the finger toward the current target and, once it is close
 * enough, advances to the next target, wrapping back after the third.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Zenject;

namespace Assets.Scripts.Tutorial
{
    public class UpgradeTutorial : MonoBehaviour
    {
        public Image ScenarioScreen;
        public Image UpgradeScreen;
        public RectTransform Finger;
        public RectTransform UpgradeButtonPoint;
        public RectTransform SelectUpgradePoint;
        public RectTransform PurchaseUpgradeButtonPoint;

        private bool _movingToUpgradeButton = true;
        private bool _movingToSelectUpgradeButton;
        private bool _movingToPurchaseUpgradeButton;
        private List<Vector2> _points = new List<Vector2>();

        private int currentPointIndex;
        private Vector2 currentPoint;

        public void Awake()
        {
            this.ScenarioScreen.gameObject.SetActive(true);
            this.UpgradeScreen.gameObject.SetActive(false);

            _points.Add(UpgradeButtonPoint.anchoredPosition);
            _points.Add(this.SelectUpgradePoint.anchoredPosition);
            _points.Add(this.PurchaseUpgradeButtonPoint.anchoredPosition);

            currentPointIndex = 0;
            this.currentPoint = this._points[currentPointIndex];
        }

        public void Update()
        {
            // Distance is measured before the move. Lerp by Time.deltaTime covers that fraction of
            // the gap each frame, so the approach slows down, and the 0.05 threshold decides when
            // the finger has arrived.
            var delta = Finger.anchoredPosition - currentPoint;
            Finger.anchoredPosition = Vector3.Lerp(Finger.anchoredPosition, currentPoint , Time.deltaTime);

            if (delta.magnitude < .05f)
            {
                currentPointIndex++;

                if (currentPointIndex == 3)
                { currentPointIndex = 0; }

                this.currentPoint = this._points[currentPointIndex];

                // Target 0 shows the scenario screen; targets 1 and 2 show the upgrade screen.
                if(currentPointIndex == 0)
                {
                    this.ScenarioScreen.gameObject.SetActive(true);
                    this.UpgradeScreen.gameObject.SetActive(false);
                }
                else
                {
                    this.ScenarioScreen.gameObject.SetActive(false);
                    this.UpgradeScreen.gameObject.SetActive(true);
                }
            }
        }
    }
}
