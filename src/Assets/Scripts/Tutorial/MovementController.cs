/*
 * Runs a looping two-phase turning demonstration. In each phase, both turn images drain together
 * while the band rotates one way. When the drain finishes, the images refill, the band returns to
 * vertical, and the finger marker jumps to the other turn image while the rotation direction
 * reverses. _turnLeft and _turnRight work as a toggle, with exactly one of them set at any time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tutorial
{
    public class MovementController : MonoBehaviour
    {
        public Image LeftTurn;
        public Image RightTurn;
        public Image Band;
        public Image Finger;

        private float _turning = 1f;
        private float _bandAngle = 90f;
       
        private bool _turnLeft = true;
        private bool _turnRight;

        public void Start()
        {
            // The first phase is a left turn, so the finger starts over the left image.
            Finger.transform.position = LeftTurn.transform.position;
        }

        public void Update()
        {
            LeftTurn.fillAmount = _turning;
            RightTurn.fillAmount = _turning;

            // Draining at 0.1 per second from 1 makes each phase last about 10 seconds.
            _turning -= 0.1f * Time.deltaTime;

            if (_turnLeft)
            {
                // Over a 10-second phase the angle moves about 20 degrees, for example from 90 to
                // roughly 110.
                _bandAngle += 2f * Time.deltaTime;
            }

            if (_turnRight)
            {
                _bandAngle -= 2f  * Time.deltaTime;
            }

            // This turns the angle into a direction vector; at the starting 90 degrees it is (0,
            // 1), so the band points straight up.
            var radians = _bandAngle * Mathf.Deg2Rad;
            var rotationVector = new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));
            Band.transform.up = rotationVector;

            // The reset runs after this frame's rotation has been applied, so the band shows
            // vertical again from the next frame.
            if (_turning <= 0f)
            {
                _turning = 1f;
                _bandAngle = 90f;
                if (_turnLeft)
                {
                    _turnLeft = false;
                    _turnRight = true;
                    Finger.transform.position = RightTurn.transform.position;
                    
                }else if (_turnRight)
                {
                    _turnRight = false;
                    _turnLeft = true;
                    Finger.transform.position = LeftTurn.transform.position;
                }
            }
        }
    }
}
