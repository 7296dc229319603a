/*
 * Starts at a random x Euler angle, then spins about its local up axis at speedRotation degrees
 * per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{

	public float speedRotation = 10;
	void Start()
	{
		Vector3 angles = transform.eulerAngles;

		angles.x = Random.Range(0f,360f);
		transform.eulerAngles = angles;
	}

	void Update()
	{
		transform.Rotate( Vector3.up, Time.deltaTime * speedRotation );
	}

}
