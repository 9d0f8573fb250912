/*
 * Declares two player area kinds: Province is 0 and Country is 1.
 */
namespace Assets.Scripts.PlayerGame
{
    public enum PlayerAreaType
    {
        Province,
        Country
    }
}
