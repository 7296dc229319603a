using System;

/// <summary>
/// The sound bus: the scenes publish, the sound player (SoundsController) subscribes. Each event
/// keeps one listener; a new subscription replaces the old one.
/// </summary>
public class SoundsEventsPull
{
	static SoundsEventsPull _instance;

	Action<SOUNDS_LIST> _playSound;
	Action<MUSICS_LIST, bool> _playMusic;
	Action<bool> _stopMusic;
	Action<bool> _muteSound;
	Action<float> _musicVolume;
	Action<float> _changeMusicVolume;

	public static SoundsEventsPull Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SoundsEventsPull();
			}
			return _instance;
		}
	}

	public void SubscibePlaySound(Action<SOUNDS_LIST> callback)
	{
		_playSound = callback;
	}
	public void PublishPlaySound(SOUNDS_LIST sound)
	{
		if (_playSound != null)
			_playSound(sound);
	}

	public void SubscibePlayMusic(Action<MUSICS_LIST, bool> callback)
	{
		_playMusic = callback;
	}
	public void PublishPlayMusic(MUSICS_LIST music, bool loop = false)
	{
		if (_playMusic != null)
			_playMusic(music, loop);
	}

	public void SubscibeStopMusic(Action<bool> callback)
	{
		_stopMusic = callback;
	}
	/// <summary>
	/// True stops the music; false plays the current music again.
	/// </summary>
	public void PublishStopMusic(bool stop)
	{
		if (_stopMusic != null)
			_stopMusic(stop);
	}

	public void SubscibeMuteSound(Action<bool> callback)
	{
		_muteSound = callback;
	}
	public void PublishMuteSound(bool mute)
	{
		if (_muteSound != null)
			_muteSound(mute);
	}

	public void SubscibeMusicVolume(Action<float> callback)
	{
		_musicVolume = callback;
	}
	public void PublishMusicVolume(float volume)
	{
		if (_musicVolume != null)
			_musicVolume(volume);
	}

	public void SubscibeChangeMusicVolume(Action<float> callback)
	{
		_changeMusicVolume = callback;
	}
	/// <summary>
	/// Adds delta to the music volume; FadeScene calls it each frame of a fade.
	/// </summary>
	public void PublishChangeMusicVolume(float delta)
	{
		if (_changeMusicVolume != null)
			_changeMusicVolume(delta);
	}
}
