/*
 * Gives a satellite a random start angle and a random spin speed and direction about its local z
 * axis, then rotates it every frame.
 */
using UnityEngine;

public class RotateSats : MonoBehaviour
{
	public float speedBase = 7;
	float speedRotation = 7;
	float startRotation = 0;

	void Start()
	{
		startRotation = Random.Range( 0, 360 );
		transform.Rotate( Vector3.forward, startRotation );

		// Integer Random.Range excludes the upper bound, so this yields 0 or 1, which maps to -1
		// or +1. The speed magnitude lies between base/2 and base*2, so 3.5 to 14 for 7.
		int spinDirection = (Random.Range( 0, 2 ) * 2 - 1);
		speedRotation = Random.Range( speedBase / 2, speedBase * 2 ) * spinDirection;
	}

	void Update()
	{
		rotateThis( speedRotation );
	}

	/// <summary>
	/// Rotate the specified speed.
	/// </summary>
	/// <param name="speed">Speed.</param>
	public void rotateThis( float speed )
	{

		transform.Rotate( Vector3.forward, Time.deltaTime * speed );
	}

}
