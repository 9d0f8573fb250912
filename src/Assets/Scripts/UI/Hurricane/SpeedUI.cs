/*
 * Lets the player step the hurricane speed up or down between 0 and a cap taken from the skills
 * aggregate. Every click broadcasts the new value as a HurricaneSpeedSignal. When the game becomes
 * ready, the panel hides itself if the cap is zero or less.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Signals.Game;
using Assets.Scripts.Signals.Hurricane;
using Assets.Scripts.UI.SkillTree;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Hurricane
{
    public class SpeedUI : BaseUI
    {
        public Button FastButton;
        public Button SlowButton;
        public Text SpeedText;

        private int _speed;
        private int _maxSpeed;
        
        [Inject]
        private void Init(SignalBus signalBus, SkillsManager skillsManager)
        {
            // _maxSpeed stays 0 until GameReadySignal arrives, so clicks before then always clamp
            // the speed to 0.
            signalBus.Subscribe<GameReadySignal>(() =>
            {
                _maxSpeed = skillsManager.SkillsAggregate.HurricaneVelocity;
                if (_maxSpeed <= 0) gameObject.SetActive(false);
            });
            
            FastButton.onClick.AddListener(() =>
            {
                _speed++;
                // With a cap of 3 and speed 3, a click makes 4, which clamps back to 3. The signal
                // still fires with the unchanged value.
                _speed = Mathf.Clamp(_speed, 0, _maxSpeed);
                signalBus.Fire(new HurricaneSpeedSignal(_speed));
            });
            
            SlowButton.onClick.AddListener(() =>
            {
                _speed--;
                _speed = Mathf.Clamp(_speed, 0, _maxSpeed);
                signalBus.Fire(new HurricaneSpeedSignal(_speed));
            });
        }

        /// <summary>
        /// The label is rewritten every frame rather than only when the buttons change the speed.
        /// </summary>
        private void Update()
        {
            SpeedText.text = $"{_speed}";
        }

        private void Start()
        {
            
        }

        public override void Toggle()
        {
            gameObject.SetActive(!gameObject.activeSelf);
        }
        
        public class Factory : PlaceholderFactory<SpeedUI> { }
    }
}
