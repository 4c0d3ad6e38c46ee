using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sounds, voices and music, played on the AudioSources of a persistent "_Sound" object. Clips come from Resources/Sounds/.
/// </summary>
public static class SoundUtils
{
	// At most this many sounds at once, unless played with no volume limit.
	const int maxSounds = 16;
	const float emphasisMusicVolume = 0.3f;

	static GameObject soundGO;
	static SoundHost host;
	static AudioSource musicSource;
	static AudioSource voiceSource;
	static List<AudioSource> soundSources = new List<AudioSource>();
	static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	static float soundVolume = 1.0f;
	static float musicVolume = 1.0f;
	static float voiceVolume = 1.0f;
	static int emphasisCount;

	// Runs the delays and the end of the emphasis.
	class SoundHost : MonoBehaviour
	{
	}

	static void CheckSoundGO()
	{
		if (soundGO == null)
		{
			soundGO = new GameObject("_Sound");
			Object.DontDestroyOnLoad(soundGO);
			host = soundGO.AddComponent<SoundHost>();
			musicSource = soundGO.AddComponent<AudioSource>();
			musicSource.loop = true;
			voiceSource = soundGO.AddComponent<AudioSource>();
			soundSources.Clear();
			emphasisCount = 0;
			ApplyVolumes();
		}
	}

	static void ApplyVolumes()
	{
		musicSource.volume = musicVolume * (emphasisCount > 0 ? emphasisMusicVolume : 1.0f);
		voiceSource.volume = voiceVolume;
	}

	public static AudioClip GetAudioClip(string name)
	{
		AudioClip clip;
		if (!clips.TryGetValue(name, out clip) || clip == null)
		{
			clip = Resources.Load<AudioClip>("Sounds/" + name);
			clips[name] = clip;
		}
		return clip;
	}

	/// <summary>
	/// Volumes of the options (0 to 10) from the save data (the current save when null).
	/// </summary>
	public static void LoadVolumes(SaveData saveData)
	{
		if (saveData == null)
		{
			saveData = SaveDataManager.Instance.CurrentSave;
		}
		soundVolume = saveData.GetInt("Options.SoundVolume", 10) / 10.0f;
		musicVolume = saveData.GetInt("Options.MusicVolume", 10) / 10.0f;
		voiceVolume = saveData.GetInt("Options.VoiceVolume", 10) / 10.0f;
		CheckSoundGO();
		ApplyVolumes();
	}

	public static void PlayMusic(string name)
	{
		CheckSoundGO();
		AudioClip clip = GetAudioClip("Music/" + name);
		if (musicSource.clip == clip && musicSource.isPlaying)
		{
			return;
		}
		musicSource.clip = clip;
		musicSource.Play();
	}

	/// <summary>
	/// A line of the current voice pack; it cuts the line being said.
	/// </summary>
	public static void PlayVoice(string name)
	{
		CheckSoundGO();
		voiceSource.Stop();
		voiceSource.clip = GetAudioClip("Voices/" + Registry.voicePack + "/" + name);
		voiceSource.Play();
	}

	/// <summary>
	/// A unique sound is not started again while it plays.
	/// </summary>
	public static void PlaySound(string clipName, bool unique)
	{
		if (unique && IsPlaying(clipName))
		{
			return;
		}
		PlaySound(clipName);
	}

	public static void PlaySound(string clipName, float delay = 0.0f, bool randomPitch = false, float pitchRange = 0.0f, bool withEmphasis = false, bool loop = false)
	{
		if (delay > 0)
		{
			CheckSoundGO();
			host.StartCoroutine(PlayDelayed(clipName, delay, randomPitch, pitchRange, withEmphasis, loop));
			return;
		}
		Play(clipName, randomPitch, pitchRange, withEmphasis, loop, false);
	}

	public static void PlaySoundNoVolumeLimit(string clipName)
	{
		Play(clipName, false, 0.0f, false, false, true);
	}

	/// <summary>
	/// On the speaker of the player's controller where there is one; a standalone pad has none, so it plays as any sound.
	/// </summary>
	public static void PlaySoundOnController(string clipName, int player)
	{
		PlaySound(clipName);
	}

	/// <summary>
	/// The music steps back while the sound plays.
	/// </summary>
	public static void PlaySoundWithEmphasis(string clipName)
	{
		PlaySound(clipName, 0.0f, false, 0.0f, true);
	}

	static IEnumerator PlayDelayed(string clipName, float delay, bool randomPitch, float pitchRange, bool withEmphasis, bool loop)
	{
		yield return TimeManager.WaitForRealTimeSeconds(host, delay);
		Play(clipName, randomPitch, pitchRange, withEmphasis, loop, false);
	}

	static bool IsPlaying(string clipName)
	{
		CheckSoundGO();
		AudioClip clip = GetAudioClip(clipName);
		foreach (AudioSource source in soundSources)
		{
			if (source.isPlaying && source.clip == clip)
			{
				return true;
			}
		}
		return false;
	}

	static void Play(string clipName, bool randomPitch, float pitchRange, bool withEmphasis, bool loop, bool noVolumeLimit)
	{
		CheckSoundGO();
		AudioSource source = null;
		foreach (AudioSource item in soundSources)
		{
			if (!item.isPlaying)
			{
				source = item;
				break;
			}
		}
		if (source == null)
		{
			if (soundSources.Count >= maxSounds && !noVolumeLimit)
			{
				return;
			}
			source = soundGO.AddComponent<AudioSource>();
			soundSources.Add(source);
		}
		PlayOn(source, clipName, randomPitch, pitchRange, loop);

		if (withEmphasis && source.clip != null)
		{
			host.StartCoroutine(Emphasis(source.clip.length));
		}
	}

	static void PlayOn(AudioSource source, string clipName, bool randomPitch, float pitchRange, bool loop)
	{
		source.clip = GetAudioClip(clipName);
		source.volume = soundVolume;
		source.pitch = randomPitch ? 1.0f + Random.Range(-pitchRange, pitchRange) : 1.0f;
		source.loop = loop;
		source.Play();
	}

	static IEnumerator Emphasis(float duration)
	{
		emphasisCount++;
		ApplyVolumes();
		yield return TimeManager.WaitForRealTimeSeconds(host, duration);
		emphasisCount--;
		ApplyVolumes();
	}

	/// <summary>
	/// Plays a clip on a new sound object at position, child of parent when there is one. It goes away when a clip that does not loop ends.
	/// </summary>
	internal static GameObject PlayAt(Vector3 position, Transform parent, string clipName, bool randomPitch, float pitchRange, bool loop)
	{
		GameObject go = new GameObject("Sound_" + clipName);
		go.transform.position = position;
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		AudioSource source = go.AddComponent<AudioSource>();
		PlayOn(source, clipName, randomPitch, pitchRange, loop);
		if (!loop && source.clip != null)
		{
			Object.Destroy(go, source.clip.length / source.pitch);
		}
		return go;
	}
}
