namespace Assets.Scripts.Signals.Hurricane
{
    /// <summary>
    /// Empty marker signal with no fields; only the type matters.
    /// </summary>
    public class HurricaneTurnEndSignal
    {
    }
}
