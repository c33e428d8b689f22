/*
 * Plays sound effects through a scene instance that registers itself in Awake. Each effect reuses
 * an idle AudioSource or adds a new one, so overlapping effects each get their own source. Volume
 * is scaled by the NGUI sound setting, and MuteAudio is checked both at the call and again after
 * any delay.
 */
using UnityEngine;
using System;
using System.Collections;

public class AudioManager : MonoBehaviour {
	public AudioClip[] clips;

	public static bool MuteAudio;

	private static AudioManager instance;

	void Awake() {
		instance = this;
	}

	public static void PlaySFX(SFX sfx, float volume = 1f, float delay = 0f, float pitch = 1f) {
		PlaySFX((int)sfx, volume, delay, pitch);
	}

	public static void PlaySFX(int index, float volume, float delay, float pitch) {
		if (!MuteAudio && instance != null) {
			instance.StartCoroutine(instance.playSFX(index, volume, delay, pitch));
		}
	}

	IEnumerator playSFX(int index, float volume, float delay, float pitch) {
		if (delay > 0f) yield return new WaitForSeconds(delay);
		if (MuteAudio) yield break;
		AudioSource source = Array.Find(GetComponents<AudioSource>(), s => !s.isPlaying);
		if (source == null) source = gameObject.AddComponent<AudioSource>();
		source.clip = clips[index];
		source.volume = volume * NGUITools.soundVolume;
		source.pitch = pitch;
		source.Play();
	}
}
