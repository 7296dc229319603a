/*
 * Once at Start, gives the object a random uniform x/y scale between scaleMin and scaleMax and
 * keeps z at 1.
 */
using UnityEngine;

public class PlanetScaler : MonoBehaviour
{
	public float scaleMin = 0.8f;
	public float scaleMax = 1.2f;
	void Start()
	{
		float scaleVal = Random.Range( scaleMin, scaleMax );
		transform.localScale = new Vector3( scaleVal, scaleVal, 1 );


	}

}
