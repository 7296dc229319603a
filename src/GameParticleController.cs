using UnityEngine;

//Particle controller that pauses or resumes the background particles
public class GameParticleController : MonoBehaviour {

  public ParticleSystem StarsParticles;

  public ParticleSystem NebulasParticles;

  public void SwitchEmitting ()
  {
    // The stars system's state drives both. Pause keeps particles where they are, and Play resumes
    // them.
    if (StarsParticles.isPlaying)
    {
      StarsParticles.Pause();
      NebulasParticles.Pause();
    } else
    {
      StarsParticles.Play();
      NebulasParticles.Play();
    }
  }

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
