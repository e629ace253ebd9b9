using System.Collections;
using UnityEngine;
using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue
{
	/// <summary>
	/// Plays the game's sounds: short effects on the effects source and long clips on the music
	/// source, each clip loaded by its effect's name from Resources/Sounds. The player's MuteSound
	/// and MuteMusic settings silence them; Toggle applies changed settings.
	/// </summary>
	public class AudioManager : MonoBehaviour
	{
		public static AudioManager Instance;

		public AudioSource EffectsSource;
		public AudioSource MusicSource;

		private void Awake()
		{
			Instance = this;
			if (EffectsSource == null)
			{
				EffectsSource = gameObject.AddComponent<AudioSource>();
			}
			if (MusicSource == null)
			{
				MusicSource = gameObject.AddComponent<AudioSource>();
			}
			Toggle();
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public void PlayShortAudioEffect(ShortAudioEffectType effect, float delay = 0f)
		{
			if (delay > 0f && gameObject.activeInHierarchy)
			{
				StartCoroutine(PlayLater(effect, delay));
				return;
			}
			EffectsSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + effect));
		}

		private IEnumerator PlayLater(ShortAudioEffectType effect, float delay)
		{
			yield return new WaitForSeconds(delay);
			PlayShortAudioEffect(effect);
		}

		public void PlayLongAudioEffect(LongAudioEffectType effect)
		{
			MusicSource.clip = Resources.Load<AudioClip>("Sounds/" + effect);
			MusicSource.loop = false;
			MusicSource.Play();
		}

		/// <summary>
		/// The looping song of the end-game bonus.
		/// </summary>
		public void PlayBonusSong()
		{
			MusicSource.clip = Resources.Load<AudioClip>("Sounds/BonusSong");
			MusicSource.loop = true;
			MusicSource.Play();
		}

		/// <summary>
		/// Applies the stored mute settings to the sources.
		/// </summary>
		public void Toggle()
		{
			IDataService store = Services.GetDataService();
			EffectsSource.mute = (bool?)store.GetValue(DataStoreKey.MuteSound) == true;
			MusicSource.mute = (bool?)store.GetValue(DataStoreKey.MuteMusic) == true;
		}
	}
}
