/*
 * Signal carrying music and sound volume floats together, both set once at construction. No range
 * is enforced here.
 */
namespace Assets.Scripts.Signals.Settings
{
    public class SettingsChangedSignal
    {
        public float MusicVolume { get;  }
        public float SoundVolume { get; }

        public SettingsChangedSignal(float musicVolume, float soundVolume)
        {
            this.MusicVolume = musicVolume;
            this.SoundVolume = soundVolume;
        }
    }
}
