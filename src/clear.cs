/*
 * Clears colour and depth to opaque black before each render of the camera it sits on.
 */
using UnityEngine;

public class clear : MonoBehaviour
{
	void Start()
	{
	
	}
	
	void OnPreRender()
	{
		Color	clear_color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		GL.Clear(true, true, clear_color, 1.0f);
	}
	
	void Update()
	{
		
	}
	
	void OnApplicationQuit()
	{
	}
	
	void OnApplicationPause(bool pause)
	{
	}
}
