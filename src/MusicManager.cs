/*
 * Keeps track, volume and mute in statics, so a choice made before any instance exists is applied
 * when one wakes and adds its looping AudioSource. Asking for the clip already loaded only
 * refreshes the volume. Muting stops the source, and unmuting replays the loaded clip.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	public AudioClip[] tracks;

	private static MusicManager instance;
	private static bool muted;
	private static int track = -1;
	private static float volume = 1f;

	private AudioSource source;

	public static bool MuteAudio {
		get { return muted; }
		set {
			if (muted == value) return;
			muted = value;
			if (instance != null) instance.applyMute();
		}
	}

	void Awake() {
		instance = this;
		source = gameObject.AddComponent<AudioSource>();
		source.loop = true;
		AdjustVolume();
		if (track >= 0) playMusic();
	}

	public static void PlayMusic(int newTrack, float newVolume) {
		track = newTrack;
		volume = newVolume;
		if (instance != null) instance.playMusic();
	}

	public static void AdjustVolume() {
		// The source volume is the track volume times NGUI's sound volume, so 0.8 and 0.5 give
		// 0.4.
		if (instance != null) instance.source.volume = volume * NGUITools.soundVolume;
	}

	void playMusic() {
		AdjustVolume();
		if (source.clip == tracks[track]) return;
		source.clip = tracks[track];
		if (!muted) source.Play();
	}

	void applyMute() {
		if (muted) {
			source.Stop();
		} else if (source.clip != null) {
			source.Play();
		}
	}
}
