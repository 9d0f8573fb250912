/*
 * Turns 2D collisions with objects tagged Hurricane into enter and exit signals on the Zenject
 * SignalBus. Each signal carries the hurricane's GameObject, so subscribers can tell which storm
 * crossed the zone boundary.
 */
using Assets.Scripts.Map;
using Assets.Scripts.Managers;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.WaterZone
{
    public class WaterZone : MonoBehaviour
    {
        private SignalBus _signalBus;

        [Inject]
        public void Init(SignalBus signalBus, MapHelper mapHelper, SkillsManager skillsManager)
        {
            _signalBus = signalBus;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // Collisions with any other tag fire nothing; the tag is compared as an exact string.
            if (collision.gameObject.tag == "Hurricane")
            {
                _signalBus.Fire(new WaterZoneEnterSignal(collision.gameObject));
            }
        }

        private void OnCollisionExit2D(Collision2D collision)
        {
            if (collision.gameObject.tag == "Hurricane")
            {
                _signalBus.Fire(new WaterZoneExitSignal(collision.gameObject));
            }
        }
    }

    /// <summary>
    /// The enter and exit signals are immutable payloads whose hurricane is set once, in the
    /// constructor.
    /// </summary>
    public class WaterZoneEnterSignal
    {
        public GameObject Hurricane { get; }

        public WaterZoneEnterSignal(GameObject hurricane)
        {
            Hurricane = hurricane;
        }
    }

    public class WaterZoneExitSignal
    {
        public GameObject Hurricane { get; }

        public WaterZoneExitSignal(GameObject hurricane)
        {
            Hurricane = hurricane;
        }
    }
}
