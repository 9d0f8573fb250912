/*
 * Places an indicator at the position it is created with and makes it pulse by swinging its scale
 * between roughly 0.75 and 1.25. The scale changes only when Tick is called, which happens outside
 * this file.
 */
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.GameQuest
{
    public class AreaIndicatorController : MonoBehaviour
    {
        private float _maxPulse = 1.25f;
        private float _minPulse = 0.75f;
        private float _scale = 1f;
        private bool _pulse;

        [Inject]
        public void Init(Vector2 position)
        {
            transform.position = position;
        }

        /// <summary>
        /// Each call moves the scale 0.032 in the current direction and reverses once a bound is
        /// crossed. Starting from 1, the eighth call gives 0.744, which is below 0.75, so growth
        /// starts. The pulse rate depends on how often Tick is called, not on elapsed time.
        /// </summary>
        public void Tick()
        {
            if (!_pulse)
            {
                _scale -= 0.032f;
                if (_scale < _minPulse)
                {
                    _pulse = true;
                }
            }
            else
            {
                _scale += 0.032f;
                if (_scale > _maxPulse)
                {
                    _pulse = false;
                }
            }

            transform.localScale = new Vector3(_scale, _scale, 1);
        }
        
        public class Factory : PlaceholderFactory<Vector2, AreaIndicatorController> { }
    }
}
