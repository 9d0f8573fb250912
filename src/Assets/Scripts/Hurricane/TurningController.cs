/*
 * Connects the scene's TurnLeft and TurnRight buttons to hold flags through their EventTrigger
 * components and feeds those flags to TurningManager each Tick. Pointer-down sets one side's flag
 * and fires HurricaneTurnStartSignal. Pointer-up clears both flags and fires
 * HurricaneTurnEndSignal. After each Tick, both buttons' image fill shows the remaining turn
 * amount as a fraction.
 */
using Assets.Scripts.Signals.Hurricane;
using System;
using Zenject;
using UnityEngine.UI;
using static UnityEngine.EventSystems.EventTrigger;
using UnityEngine.EventSystems;
using UnityEngine;

namespace Assets.Scripts.Hurricane
{
    public class TurningController
    {
        private readonly SignalBus _signalBus;
        private readonly TurningManager _turningManager;
        private readonly Image _turnLeftImage;
        private readonly Image _turnRightImage;
        private bool _isLeftTurnHeld;
        private bool _isRightTurnHeld;

        public TurningController(SignalBus signalBus, TurningManager turningManager)
        {
            _signalBus = signalBus;
            _turningManager = turningManager;

            // Both objects must exist in the scene with Image and EventTrigger components at
            // construction; GameObject.Find returns null otherwise, and the GetComponent calls
            // below would throw.
            GameObject turnLeft = GameObject.Find("TurnLeft");
            GameObject turnRight = GameObject.Find("TurnRight");

            _turnLeftImage = turnLeft.GetComponent<Image>();
            _turnRightImage = turnRight.GetComponent<Image>();

            CreateEventEntry(turnLeft, EventTriggerType.PointerDown, () => OnPointerDownLeft());
            CreateEventEntry(turnLeft, EventTriggerType.PointerUp, () => OnPointerUpLeft());

            CreateEventEntry(turnRight, EventTriggerType.PointerDown, () => OnPointerDownRight());
            CreateEventEntry(turnRight, EventTriggerType.PointerUp, () => OnPointerUpLeft());

            _turnLeftImage.fillAmount = 1;
            _turnRightImage.fillAmount = 1;
        }

        private void CreateEventEntry(GameObject button, EventTriggerType type, Action callback)
        {
            EventTrigger trigger = button.GetComponent<EventTrigger>();

            Entry entry = new Entry
            {
                callback = new TriggerEvent(),
                eventID = type
            };

            // The trigger's event data is ignored; only the parameterless callback runs.
            entry.callback.AddListener((data) => callback.Invoke());

            trigger.triggers.Add(entry);
        }

        public void Tick()
        {
            _turningManager.Tick(_isLeftTurnHeld, _isRightTurnHeld);

            // Example: a fraction of 0.4 fills both button images to 40%.
            var percentage = _turningManager.TurnPercentage;

            _turnLeftImage.fillAmount = percentage;
            _turnRightImage.fillAmount = percentage;
        }

        public void OnPointerDownLeft()
        {
            _isLeftTurnHeld = true;

            _signalBus.Fire<HurricaneTurnStartSignal>();
        }

        public void OnPointerDownRight()
        {
            _isRightTurnHeld = true;

            _signalBus.Fire<HurricaneTurnStartSignal>();
        }

        /// <summary>
        /// Releasing either button clears both flags, so it also stops a turn held on the other
        /// side.
        /// </summary>
        public void OnPointerUpLeft()
        {
            _isRightTurnHeld = false;
            _isLeftTurnHeld = false;

            _signalBus.Fire<HurricaneTurnEndSignal>();
        }

        public void OnPointerUpRight()
        {
            _isRightTurnHeld = false;
            _isLeftTurnHeld = false;

            _signalBus.Fire<HurricaneTurnEndSignal>();
        }
    }
}
