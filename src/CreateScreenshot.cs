/*
 * Screenshot size and antialiasing defaults, alongside a component with no behaviour.
 */
using UnityEngine;


public class ScreenshotSetting
{	
	public string name;
	public int width = 1920;
	public int height = 1024;
	public int antialiasing = 8;
}

public class CreateScreenshot : MonoBehaviour
{
}
