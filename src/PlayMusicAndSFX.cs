/*
 * Public hooks that forward a sound, a music track or a show-statusbar request to the matching
 * event pull singletons; they hold no state of their own.
 */
using UnityEngine;

public class PlayMusicAndSFX : MonoBehaviour
{
    public void OnPlayFx(SOUNDS_LIST soundType)
    {
        SoundsEventsPull.Instance.PublishPlaySound(soundType);
    }

    public void OnPlayMusic(MUSICS_LIST musicType)
    {
        SoundsEventsPull.Instance.PublishPlayMusic(musicType, true);
    }

    public void OnShowButtons()
    {
        StatusbarEventsPull.Instance.PublishShowStatusbar(true);
    }
}
