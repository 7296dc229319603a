using UnityEngine;

/// <summary>
/// The sound player: lives across scenes, plays on one AudioSource the music and on another the
/// sounds that SoundsEventsPull asks for, by the clip names of SoundsArr.
/// </summary>
public class SoundsController : MonoBehaviour
{
	AudioSource music;
	AudioSource sounds;

	static SoundsController _instance;

	void Awake()
	{
		// A second load of scene 0 builds another player; the first one keeps playing.
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);

		music = NewSource("Music");
		sounds = NewSource("Sounds");

		// fxMute is true when the sound toggle is off.
		object fxMute = ELNETROUserDefaults.standardUserDefaults.objectForKey("fxMute");
		sounds.mute = fxMute != null && (bool)fxMute;

		SoundsEventsPull.Instance.SubscibePlaySound(OnPlaySound);
		SoundsEventsPull.Instance.SubscibePlayMusic(OnPlayMusic);
		SoundsEventsPull.Instance.SubscibeStopMusic(OnStopMusic);
		SoundsEventsPull.Instance.SubscibeMuteSound(OnMuteSound);
		SoundsEventsPull.Instance.SubscibeMusicVolume(OnMusicVolume);
		SoundsEventsPull.Instance.SubscibeChangeMusicVolume(OnChangeMusicVolume);
	}

	AudioSource NewSource(string sourceName)
	{
		GameObject go = new GameObject(sourceName);
		go.transform.SetParent(transform);
		return go.AddComponent<AudioSource>();
	}

	void OnPlaySound(SOUNDS_LIST sound)
	{
		string clipName = SoundsArr.SoundsListToString(sound);
		if (clipName != null)
			sounds.PlayOneShot(Resources.Load<AudioClip>(clipName));
	}

	void OnPlayMusic(MUSICS_LIST musicType, bool loop)
	{
		string clipName = SoundsArr.MusicsListToString(musicType);
		if (clipName == null)
			return;

		AudioClip clip = Resources.Load<AudioClip>(clipName);
		// The same looped theme asked for again goes on without a restart.
		if (music.isPlaying && music.loop && loop && music.clip != null && music.clip.name == clip.name)
			return;

		music.clip = clip;
		music.loop = loop;
		music.Play();
	}

	void OnStopMusic(bool stop)
	{
		if (stop)
			music.Stop();
		else if (music.clip != null && !music.isPlaying)
			music.Play();
	}

	void OnMuteSound(bool mute)
	{
		sounds.mute = mute;
	}

	void OnMusicVolume(float volume)
	{
		music.volume = Mathf.Clamp(volume, 0f, 1f);
	}

	void OnChangeMusicVolume(float delta)
	{
		music.volume = Mathf.Clamp(music.volume + delta, 0f, 1f);
	}
}
