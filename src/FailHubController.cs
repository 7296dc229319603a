/*
 * Button handlers for the fail screen. Each plays a click sound, fades to a scene with a zero
 * argument and hides the status bar. Restart reloads the game scene without the start message;
 * level choice opens the levels scene and requests social synchronization.
 */
using UnityEngine;

public class FailHubController : MonoBehaviour
{
    public void OnRestart()
    {
        SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);

        EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_GAME_SCENE, 0f);

        StatusbarEventsPull.Instance.PublishShowStatusbar(false);
        // Cleared so the restarted game scene skips its start message.
        DefineValues.needShowStartMessage = false;
    }

    public void OnLevelChoice()
    {
        SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);

        EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_LEVELS_SCENE, 0f);

        StatusbarEventsPull.Instance.PublishShowStatusbar(false);
        SocialEventsPull.Instance.PublishNeedSocialSynchronize(null);
    }
}
