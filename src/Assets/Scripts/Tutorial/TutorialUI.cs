/*
 * Tutorial panel whose inherited Toggle runs both when ToggleTutorialSignal fires and when the
 * close button is clicked; both are wired once during injection.
 */
using Assets.Scripts.MainMenu;
using Assets.Scripts.UI;

using UnityEngine;
using UnityEngine.UI;

using Zenject;

namespace Assets.Scripts.Tutorial
{
    public class TutorialUI : BaseUI
    {
        public Button CloseButton;

        [Inject]
        public void Init(SignalBus signalBus)
        {
            signalBus.Subscribe<ToggleTutorialSignal>(this.Toggle);

            CloseButton.onClick.AddListener(Toggle);
        }
    }
}
