/*
 * Asks the menu to load the game for a scenario, with the given quest recorded as the current
 * quest.
 */
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Quests;

namespace Assets.Scripts.MainMenu
{
	public class PlayScenarioQuestSignal
	{
		public GameScenario Scenario { get; }

		public Quest Quest { get; }

		public PlayScenarioQuestSignal(GameScenario scenario, Quest quest)
		{
			this.Scenario = scenario;
			this.Quest = quest;
		}
	}
}
