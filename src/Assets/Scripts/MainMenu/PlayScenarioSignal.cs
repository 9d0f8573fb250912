/*
 * Asks the menu to load the game for a scenario with no current quest.
 */
using Assets.Scripts.PlayerGame;

namespace Assets.Scripts.MainMenu
{
	public class PlayScenarioSignal
	{
		public GameScenario Scenario { get; }

		public PlayScenarioSignal(GameScenario scenario)
		{
			this.Scenario = scenario;
		}
	}
}
