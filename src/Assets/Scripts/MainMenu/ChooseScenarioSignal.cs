/*
 * Carries a chosen scenario; the menu controller stores it and advances a page.
 */
using Assets.Scripts.PlayerGame;

namespace Assets.Scripts.MainMenu
{
	public class ChooseScenarioSignal
	{
		public GameScenario Scenario { get; }

		public ChooseScenarioSignal(GameScenario scenario)
		{
			this.Scenario = scenario;
		}
	}
}
