using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour
{
    void Update()
    {
        // Near zero time scale the system is advanced by real time so particles keep moving while
        // the game is paused.
        if (Time.timeScale < 0.01f)
        {
            // Simulate with restart false continues from the current state.
            GetComponent<ParticleSystem>().Simulate(Time.unscaledDeltaTime, true, false);
        }
        else if (GetComponent<ParticleSystem>().isPaused)
        {
            // Simulate leaves the system paused; it plays on once time runs again.
            GetComponent<ParticleSystem>().Play();
        }
    }
}
