/*
 * Plays the game's audio. One shared AudioSource carries UI clicks and the hurricane turn loop,
 * two music tracks stay sample-aligned, and wind and damage ambience follow the camera zoom.
 * Volumes come from PlayerPrefs at injection and follow SettingsChangedSignal afterwards. Skill
 * and hurricane-turn signals trigger the matching sounds. The slave track copies the main track's
 * position every frame, so muting it in the store and restoring it later changes the mix without
 * drift.
 */
using Assets.Scripts.Signals.Hurricane;
using Assets.Scripts.Signals.Settings;
using Assets.Scripts.Signals.Skills;
using System;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Managers
{
	public class SoundManager : MonoBehaviour
	{
		[Inject]
		private void Init(SignalBus signalBus)
		{
			this._signalBus = signalBus;
			// An AudioSource is needed on the same GameObject for the one-shot sounds.
			this._audioSource = base.GetComponent<AudioSource>();
			// A missing key reads as 0, so music is silent until a volume has been saved.
			this._musicVolume = PlayerPrefs.GetFloat(Consts.playerPrefMusicVolume);
			this._soundVolume = PlayerPrefs.GetFloat(Consts.playerPrefSoundVolume);
			this.MainMusicTrack.volume = this._musicVolume;
			this.SlaveMusicTrack.volume = this._musicVolume;
			this._signalBus.Subscribe<SettingsChangedSignal>(delegate(SettingsChangedSignal signal)
			{
				this.MainMusicTrack.volume = signal.MusicVolume;
				this.SlaveMusicTrack.volume = signal.MusicVolume;
				this._musicVolume = signal.MusicVolume;
				this._soundVolume = signal.SoundVolume;
			});
			this._signalBus.Subscribe<SkillButtonSignal>(delegate(SkillButtonSignal signal)
			{
				this.PlayButtonClickSound();
			});
			this._signalBus.Subscribe<PurchaseSkillSignal>(delegate(PurchaseSkillSignal signal)
			{
				this.PlayPurchaseSound();
			});
			this._signalBus.Subscribe<HurricaneTurnStartSignal>(delegate(HurricaneTurnStartSignal signal)
			{
				this.PlayTurnSound();
			});
			this._signalBus.Subscribe<HurricaneTurnEndSignal>(delegate(HurricaneTurnEndSignal signal)
			{
				this.StopTurnSound();
			});
		}

		private void Start()
		{
			// Update relies on this cached camera for the wind volume.
			this._camera = Camera.main;
		}

		private void Update()
		{
			this.UpdateHurricaneWindSound();
			this.UpdateHurricaneDamageSound();
			this.SlaveMusicTrack.timeSamples = this.MainMusicTrack.timeSamples;
		}

		public void SlaveVolume(float volume)
		{
			this.SlaveMusicTrack.volume = volume;
		}

		/// <summary>
		/// All clips share one source, so a new clip cuts off the one currently playing.
		/// </summary>
		public void PlayButtonClickSound()
		{
			this._audioSource.clip = this.ClickSound;
			this._audioSource.Play();
		}

		public void PlayPurchaseSound()
		{
			this._audioSource.clip = this.PurchaseSound;
			this._audioSource.Play();
		}

		public void PlayStoreEnterSound()
		{
			this._audioSource.clip = this.StoreOpen;
			this._audioSource.Play();
			// Muting the slave track leaves only the main track audible while in the store.
			this.SlaveVolume(0f);
		}

		public void PlayStoreExitSound()
		{
			this._audioSource.clip = this.StoreClose;
			this._audioSource.Play();
			// The volume is restored from PlayerPrefs rather than from _musicVolume.
			this.SlaveVolume(PlayerPrefs.GetFloat(Consts.playerPrefMusicVolume));
		}

		/// <summary>
		/// Repeat calls while the clip is playing neither restart nor change it.
		/// </summary>
		public void PlayTurnSound()
		{
			if (this._audioSource.clip != this.TurnSound)
			{
				this._audioSource.clip = this.TurnSound;
			}
			if (!this._audioSource.isPlaying)
			{
				this._audioSource.Play();
			}
		}

		public void StopTurnSound()
		{
			// Stops whatever the shared source is playing, including a click.
			this._audioSource.Stop();
		}

		/// <summary>
		/// The target is 1 capped at the wind volume, and it eases toward target times sound volume
		/// at 0.5×deltaTime per frame. Example: wind 0.4 with sound 1 gives a target of 0.4, and at
		/// a deltaTime of 0.02 each frame closes 1% of the gap.
		/// </summary>
		private void UpdateHurricaneDamageSound()
		{
			float targetVolume = 1f;
			float volume = this.HurricaneDamage.volume;
			targetVolume = Mathf.Clamp(targetVolume, 0f, this.HurricaneWind.volume);
			this.HurricaneDamage.volume = Mathf.Lerp(volume, targetVolume * this._soundVolume, 0.5f * Time.deltaTime);
		}

		/// <summary>
		/// Wind is louder the more the camera is zoomed in. Example: orthographicSize 3 with
		/// maxZoom 10 gives 0.7 times the sound volume, and sizes at or above maxZoom give silence.
		/// </summary>
		private void UpdateHurricaneWindSound()
		{
			float zoom = this._camera.orthographicSize / Consts.maxZoom;
			float windVolume = 1f - zoom;
			windVolume = Mathf.Clamp(windVolume, 0f, 1f);
			this.HurricaneWind.volume = windVolume * this._soundVolume;
		}

		[Header("Audio Sources")]
		public AudioSource HurricaneWind;

		public AudioSource HurricaneDamage;

		public AudioSource MainMusicTrack;

		public AudioSource SlaveMusicTrack;

		[Header("Sound Clips")]
		public AudioClip ClickSound;

		public AudioClip PurchaseSound;

		public AudioClip StoreOpen;

		public AudioClip StoreClose;

		public AudioClip TurnSound;

		private SignalBus _signalBus;

		private AudioSource _audioSource;

		private Camera _camera;

		private float _musicVolume;

		private float _soundVolume;
	}
}
