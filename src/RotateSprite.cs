/*
 * Spins the object about its local z axis every frame. rotateThis also stores its speed, so
 * calling it from outside changes every later frame.
 */
using UnityEngine;

public class RotateSprite : MonoBehaviour
{

	public float speedRotation = 5;
	void Start()
	{
	}

	void Update()
	{
		rotateThis( speedRotation );
	}



	public void rotateThis( float speed )
	{
		speedRotation = speed;

		transform.Rotate( Vector3.forward, Time.deltaTime * speed );
	}

}
