/*
 * Empty marker signal with no fields; the type is the message.
 */
namespace Assets.Scripts.Signals.Settings
{
    public class ToggleSettingsSignal
    {

    }
}
