/*
 * Keeps a HUD panel on the hurricane's screen position each frame. It shows wind and gust bars
 * sized as fractions of the maximum wind speed, the storm status text, and the total wind speed in
 * MPH.
 */
using Assets.Scripts.Hurricane;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Hurricane
{
    public class HurricaneHud : MonoBehaviour
    {
        public Text HurricaneStrength;
        public Text HurricaneCategory;
        public RectTransform WindSpeed;
        public RectTransform GustSpeed;
        public Image HurricaneStrengthRadial;

        private Camera _camera;
        private RectTransform _rectTrans;
        private HurricaneManager _hurricaneManager;

        [Inject]
        public void Init(HurricaneManager hurricaneManager)
        {
            _hurricaneManager = hurricaneManager;
        }

        private void Start()
        {
            // Update reads this cached camera and transform, so the HUD depends on a main camera
            // existing when Start runs.
            _camera = Camera.main;
            _rectTrans = GetComponent<RectTransform>();
        }

        private void Update()
        {
            var pos = _camera.WorldToScreenPoint(_hurricaneManager.position);
            _rectTrans.position = pos;

            // Bar widths are fractions of this panel's own width. The wind bar is also reduced by
            // gust strength. For example, windSpeed 60, maxWindSpeed 120 and gustStrength 0.25
            // give 0.5 × 0.75 = 0.375 of the width.
            var maxWidth = _rectTrans.rect.width;
            var windSpeed = _hurricaneManager.windSpeed / _hurricaneManager.maxWindSpeed;
            windSpeed *= 1 - _hurricaneManager.gustStrength;

            var gustSpeed = _hurricaneManager.gustSpeed / _hurricaneManager.maxWindSpeed;
            
            WindSpeed.sizeDelta = new Vector2(windSpeed*maxWidth, 32);
            GustSpeed.sizeDelta = new Vector2(gustSpeed*maxWidth, 32);
            HurricaneCategory.text = _hurricaneManager.stormStatus;
            // The "0" format rounds to a whole number, so 87.6 shows as "88 MPH".
            HurricaneStrength.text = $"{_hurricaneManager.TotalWindSpeed:0} MPH";
        }
    }
}
