/*
 * Seeds the static PlayerGameData.CurrentQuest from the scene's CurrentQuest component when no
 * quest is set yet, doing the work in the constructor; Initialize is empty.
 */
using Zenject;

namespace Assets.Scripts.Managers
{
    using Assets.Scripts.UI.GameQuest;

    public class InitManager : IInitializable
    {
        public InitManager()
        {
            var currentQuest = UnityEngine.Object.FindObjectOfType<CurrentQuest>();
            if (PlayerGame.PlayerGameData.CurrentQuest == null)
            {
                PlayerGame.PlayerGameData.CurrentQuest = currentQuest.Current;
            }
        }

        public void Initialize()
        {
        }
    }
}
