/*
 * Message popup controller with two button colours and four button handlers, each of which only
 * writes a line to the debug log.
 */
using UnityEngine;

public class UniversalMessageController : MonoBehaviour
{
	public Color normalButtonColor;
	public Color recommendedButtonColor;

	// Use this for initialization
	void Start()
	{	
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	#region Buttons behavior
	public void Button1_Pressed()
	{
		Debug.Log("button 1 pressed");
	}

	public void Button2_Pressed()
	{
		Debug.Log("button 2 pressed");
	}

	public void Button3_Pressed()
	{
		Debug.Log("button 3 pressed");
	}

	public void BackButton_Pressed()
	{
		Debug.Log("BackButto pressed");
	}
	#endregion
}
