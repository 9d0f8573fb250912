/*
 * Shows a floating, fading text bubble with colored damage figures for a city, and recycles it
 * through a Zenject memory pool. Spawning from the pool calls Reinitialize, which stores the world
 * position, activates the object, writes the text and starts the fade. When the fade's completion
 * callback fires, the bubble deactivates itself and despawns back into the pool, which deactivates
 * it again.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.PlayerGame;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Bubbles
{
    public class ScoreBubble : MonoBehaviour
    {
        public class Pool : MemoryPool<Vector3, AreaDamage, ScoreBubble>
        {
            protected override void OnCreated(ScoreBubble item)
            {
            }

            protected override void OnDestroyed(ScoreBubble item)
            {
            }

            protected override void OnSpawned(ScoreBubble item)
            {
            }

            protected override void OnDespawned(ScoreBubble item)
            {
                item.gameObject.SetActive(false);
            }

            protected override void Reinitialize(Vector3 position, AreaDamage areaDamage, ScoreBubble item)
            {
                // The position is stored before Fade runs, because Fade reads CityWorldPosition to
                // place the floating text.
                item.CityWorldPosition = position;
                item.gameObject.SetActive(true);
                item.SetText(areaDamage);
                item.Fade();
            }
        }

        public Vector3 CityWorldPosition;
        private Text _text;
        private Camera _camera;
        private Pool _scoreBubblePool;

        /// <summary>
        /// Init caches the Text component, the main camera and the pool once; Fade and SetText
        /// depend on these fields being set.
        /// </summary>
        [Inject]
        public void Init(Pool scoreBubblePool)
        {
            _scoreBubblePool = scoreBubblePool;
            _camera = Camera.main;
            _text = GetComponent<Text>();
        }

        public void Fade()
        {
            _text.canvasRenderer.FadeCanvasDelay(this, Consts.bubbleFadeDelay, Consts.bubbleLifetimeSeconds, c =>
            {
                gameObject.SetActive(false);
                // The bubble returns itself to the same pool that injected it, so it can be reused
                // by a later spawn.
                _scoreBubblePool.Despawn(this);
            });
            _text.rectTransform.FadeFloatText(this, CityWorldPosition, _camera, Consts.bubbleFloatDistance, 2.0f);
        }

        /// <summary>
        /// Each figure is appended only when it is above 1, so values of 0 or 1 are left out. For
        /// example, structure 500, flood 0 and deaths 3 yield an orange +500 followed directly by a
        /// red +3. If all three are 1 or less, the text stays empty.
        /// </summary>
        public void SetText(AreaDamage areaDamage)
        {
            _text.text = "";
            var damage = $"<color=orange>+{areaDamage.StructureDamage:n0}</color>";
            var flood = $"<color=blue>+{areaDamage.FloodDamage:n0}</color>";
            var deaths = $"<color=red>+{areaDamage.PopulationKilled:n0}</color>";
            if (areaDamage.StructureDamage > 1)
            {
                _text.text = damage;
            }
            if (areaDamage.FloodDamage > 1)
            {
                _text.text += flood;
            }
            if (areaDamage.PopulationKilled > 1)
            {
                _text.text += deaths;
            }
        }
    }
}
