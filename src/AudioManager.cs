/*
 * Keeps the game's background music and one-shot sound effects alive across scene loads and stores
 * the player's music and sound volumes in PlayerPrefs. Every sound, music included, gets its own
 * new GameObject with an AudioSource, created by Play. Music loops and is tracked in
 * musicAudioSource until it is replaced or stopped. Effects are destroyed once their clip has
 * finished. On Start the saved volumes are loaded before the music begins, so the music starts at
 * the stored level. A volume near zero means no AudioSource is created at all.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour {

	public AudioClip music;
	public AudioClip soundChangeBullet;
	public AudioClip soundMenuOK;
	public AudioClip soundMenuCancel;
	public AudioClip soundShoot;
	public AudioClip soundUFOChangeColor;
	public AudioClip soundUFODying;

	protected float musicTime;
	protected AudioSource musicAudioSource;
	protected float musicVolume = 1;
	protected float soundVolume = 1;

	/// <summary>
	/// Keys missing from PlayerPrefs default to half volume, so a first run plays at 0.5 rather
	/// than the field initializer's 1.
	/// </summary>
	public void LoadPreferences() {
		// Load musicVolume
		if (PlayerPrefs.HasKey("Music Volume")) {
			musicVolume = PlayerPrefs.GetFloat("Music Volume");
		} else {
			musicVolume = 0.5f;
		}

		// Load soundVolume
		if (PlayerPrefs.HasKey("Sound Volume")) {
			soundVolume = PlayerPrefs.GetFloat("Sound Volume");
		} else {
			soundVolume = 0.5f;
		}
	}

	public void SavePreferences() {
		// Save musicVolume
		PlayerPrefs.SetFloat("Music Volume", musicVolume);

		// Save soundVolume
		PlayerPrefs.SetFloat("Sound Volume", soundVolume);
	}

	/// <summary>
	/// Near-zero volume tears the music object down instead of muting it. Raising the volume again
	/// with no source rebuilds the music through PlayMusic.
	/// </summary>
	public void ChangeMusicVolume(float volume) {
		musicVolume = volume;

		if (volume < float.Epsilon) {
			Destroy(musicAudioSource.gameObject);
			musicAudioSource = null;
		} else if (musicAudioSource != null) {
			musicAudioSource.volume = volume;
		} else {
			// If volume is positive, PlayMusic starts the clip at the musicVolume just stored, so
			// the new source already has the right level.
			musicAudioSource = PlayMusic();
		}
	}

	/// <summary>
	/// Only the stored value changes. Sounds already playing keep their old volume, and only later
	/// PlaySound calls use the new one.
	/// </summary>
	public void ChangeSoundVolume(float volume) {
		soundVolume = volume;
	}

	public float GetMusicVolume() {
		return musicVolume;
	}

	public float GetSoundVolume() {
		return soundVolume;
	}

	public bool IsPlayingMusic() {
		bool playMusic = false;
		
		if (musicAudioSource != null) {
			playMusic = musicAudioSource.isPlaying;
		}
		
		return playMusic;
	}

	/// <summary>
	/// The old music object is destroyed before a new one is made, so two music tracks never
	/// overlap. The caller must store the returned source in musicAudioSource, as Start,
	/// RestartMusic and ChangeMusicVolume do.
	/// </summary>
	public AudioSource PlayMusic() {
		if (musicAudioSource != null) {
			Destroy(musicAudioSource.gameObject);
		}

		return Play(music, transform.position, musicVolume, 1.0f, true);
	}

	public void StopMusic() {
		if (musicAudioSource != null) {
			Destroy(musicAudioSource.gameObject);
			musicAudioSource = null;
		}
	}

	public AudioSource PlaySound(AudioClip clip) {
		return Play(clip, transform.position, soundVolume, 1.0f, false);
	}

	/// <summary>
	/// Returns null and creates nothing when volume is at or below float.Epsilon. Callers that keep
	/// the result must handle null.
	/// </summary>
	public AudioSource Play(AudioClip clip, Vector3 point, float volume, float pitch, bool loop) {
		AudioSource source = null;
		
		if (volume > float.Epsilon) {
			GameObject go = new GameObject("Audio: " + clip.name);
			go.transform.position = point;
			
			// The sound object survives scene loads, so an effect or the music started just before
			// a scene change keeps playing.
			DontDestroyOnLoad(go);
			
			source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.pitch = pitch;
			source.loop = loop;
			source.Play();

			if (!loop) {
				// One-shot sounds destroy themselves after clip.length seconds. For example, a 0.8
				// s clip is removed 0.8 s after it starts. Looping music is kept until PlayMusic,
				// StopMusic or ChangeMusicVolume destroys it.
				Destroy(go, clip.length);
			}
		}
		
		return source;
	}
	
	public void Awake() {
		DontDestroyOnLoad(this.gameObject);
	}

	public void Start() {
		// Preferences must be loaded before PlayMusic, which reads musicVolume. If the saved music
		// volume is 0, this leaves musicAudioSource null.
		LoadPreferences();
		musicAudioSource = PlayMusic();
	}

	public void OnApplicationPause(bool pause) {
	}

	/// <summary>
	/// Coroutine that waits one second, then builds a fresh music source from the start of the
	/// clip.
	/// </summary>
	public IEnumerator RestartMusic() {
		yield return new WaitForSeconds(1);
		musicAudioSource = PlayMusic();
	}
}
