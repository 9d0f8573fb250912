namespace Assets.Scripts.PlayerGame
{
    public static class HurricaneMover
    {
        // One game tick, the step that PlayerCity and HurricaneManager use.
        public const float FIXED_TIME = 0.032f;
    }
}
