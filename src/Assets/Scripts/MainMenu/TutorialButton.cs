/*
 * Declares an empty signal and fires it on each click of the attached button, carrying no data.
 */
using Zenject;
using UnityEngine.UI;

namespace Assets.Scripts.MainMenu
{
    public class ToggleTutorialSignal
    {
    }

    public class TutorialButton : UnityEngine.MonoBehaviour 
    {
        [Inject]
        public void Init(SignalBus signalBus)
        {
            GetComponent<Button>().onClick.AddListener(signalBus.Fire<ToggleTutorialSignal>);
        }
    }
}
