using UnityEngine;

public class RotateDir : MonoBehaviour
{
	public float speedRotation = 5;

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
		// Stores the speed so the next Update keeps using it.
		speedRotation = speed;

		// Degrees per second around the up axis.
		transform.Rotate( Vector3.up, Time.deltaTime * speed );
	}

}
