/*
 * Scrolls two renderers' textures horizontally from the public offset every frame; with the
 * defaults the foreground moves three times as fast, 0.06 against 0.02 per unit of offset.
 */
using UnityEngine;


public class ParallaxScroll : MonoBehaviour {
	public Renderer background;
	public Renderer foreground;
	public float offset;   
	public float backgroundSpeed = 0.02f;
	public float foregroundSpeed = 0.06f;   
	void Start () { 
	}

	void Update()
	{
		float backgroundScroll = offset * backgroundSpeed ;
		float foregroundScroll = offset * foregroundSpeed;
		
		background.material.mainTextureOffset = new Vector2(backgroundScroll,0);
		foreground.material.mainTextureOffset = new Vector2(foregroundScroll,0);
	}
}
