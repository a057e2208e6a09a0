/*
 * Binds volume sliders to the sound player. Awake copies the current master, music, effect and
 * voice volumes into the sliders and skips the master slider when it is not assigned. Each
 * value-change handler writes one slider straight back, and deselecting a slider saves the
 * settings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class UISoundSetting : MonoBehaviour
	{
		[SerializeField]
		Slider MasterVolumeSlider;
		[SerializeField]
		Slider BackgroundMusicVolumeSlider;
		[SerializeField]
		Slider SoundEffectVolumeSlider;
		[SerializeField]
		Slider VoiceVolumeSlider;

		public void Awake ()
		{
			if (MasterVolumeSlider) {
				MasterVolumeSlider.value = SoundPlayer.Instance.MasterVolume;
			}
			BackgroundMusicVolumeSlider.value = SoundPlayer.Instance.BackgroundMusicVolume;
			SoundEffectVolumeSlider.value = SoundPlayer.Instance.SoundEffectVolume;
			VoiceVolumeSlider.value = SoundPlayer.Instance.VoiceVolume;
		}

		public void OnMasterVolumeSliderValueChange ()
		{
			SoundPlayer.Instance.MasterVolume = MasterVolumeSlider.value;
		}

		public void OnBackgroundMusicVolumeSliderValueChange ()
		{
			SoundPlayer.Instance.BackgroundMusicVolume = BackgroundMusicVolumeSlider.value;
		}

		public void OnSoundEffectVolumeSliderValueChange ()
		{
			SoundPlayer.Instance.SoundEffectVolume = SoundEffectVolumeSlider.value;
		}

		public void OnVoiceVolumeSliderValueChange ()
		{
			SoundPlayer.Instance.VoiceVolume = VoiceVolumeSlider.value;
		}

		public void OnDeselectSlider ()
		{
			// Volume changes take effect at once but are persisted only here, when a slider loses
			// selection.
			SoundPlayer.Instance.SaveVolumeSetting ();
		}
	}
}
