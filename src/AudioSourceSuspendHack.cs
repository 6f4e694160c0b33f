/*
 * Declares a record of an audio source, its time and playing flag, and an array of them.
 */
using UnityEngine;

public class AudioSourceSuspendHack : MonoBehaviour {

	class AudioSourceInfo {
		public AudioSource audioSource;
		public float time;
		public bool wasPlaying;
	}

	private AudioSourceInfo[] sourcesToBeResumed;


}
