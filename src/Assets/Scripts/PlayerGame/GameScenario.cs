/*
 * Declares five game scenario values, numbered 0 to 4 in declaration order.
 */
namespace Assets.Scripts.PlayerGame
{
    public enum GameScenario
    {
        Freeplay,
        Realistic,
        RealisticFreeplay,
        GlobalWarming,
        GlobalWarmingFreeplay
    }
}
