/*
 * Rectangle held as a Position2 position and a Position2 size, with no logic of its own.
 */
namespace Assets.Scripts.Map
{
    public class AreaRect
    {
        public Position2 Position;
        public Position2 Size;
    }
}
