/*
 * Captures the rendered screen into one shared static texture, and can save it as a JPEG or share
 * it through an Android send intent. Capture frees the previous texture, allocates a new one and
 * starts a coroutine. The coroutine hides the GAME canvas, waits for the end of the frame, reads
 * the pixels and restores the canvas before calling back. The save and share methods read that
 * same texture, so they belong after the capture callback.
 */
using System.Collections;
using UnityEngine;

using System.IO;

public class Screenshot 
{
	public static Texture2D texture;

	public static void Clear()
	{
		if(texture != null)
		{
			// Destroy releases the texture object; nulling the field lets other code see that none
			// exists.
			GameObject.Destroy(texture);
			texture = null;
		}
	}

	public static void Capture(System.Action<Texture2D> onComplete)
	{
        Debug.Log("Capture Screenshot");
        Clear();
		texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        Coroutiner.Add(CaptureDelayed(onComplete));
	}

    private static IEnumerator CaptureDelayed(System.Action<Texture2D> onComplete)
    {
        // The game canvas is disabled so its UI stays out of the captured image, then re-enabled
        // after the read.
        ScreenControl gameCanvas = CanvasSwitcher.getActiveScreen("GAME");
        if (gameCanvas != null)
        {
            gameCanvas.canvas.enabled = false;
        }

        // ReadPixels needs the finished frame, so reading waits for the end of the frame.
        yield return new WaitForEndOfFrame();
        
        // Recreated in case Clear ran during the wait.
        if(texture == null)
        {
            texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        }
		texture.ReadPixels(new Rect(0, 0, Screen.width, texture.height), 0, 0);
		// Apply uploads the pixels read into the texture so it can be rendered.
		texture.Apply();

		if (gameCanvas != null)
		{
			gameCanvas.canvas.enabled = true;
		}

		if (onComplete != null) onComplete(texture);
	}
	
	public static void SaveTextureAsJPG(string path)
	{
		if(texture == null) return;
		
		// 100 is the highest quality EncodeToJPG accepts.
		byte[] bytes = texture.EncodeToJPG(100);
		
		File.WriteAllBytes(path, bytes);
		Debug.Log("Saved Screenshot to: "+path);
	}

	public static void SaveTextureAsJPG(Texture2D texture, string path)
	{
		if(texture == null || string.IsNullOrEmpty(path)) return;
		
		byte[] bytes = texture.EncodeToJPG(100);
		
		File.WriteAllBytes(path, bytes);
		Debug.Log("Saved Screenshot to: "+path);
	}

	public static void ShareScreenshot(string text)
    {
		Debug.Log("Screenshot.ShareScreenshot: "+text);
		// Exceptions from saving or from the Android calls are logged instead of reaching the
		// caller.
		try
		{
			string name = "MelderelDreams.jpg";
			// Written under persistentDataPath, a location the app can write to, for the share
			// intent to read.
			string location = Application.persistentDataPath + "/" + name;
			ShareImage("I was born to be cool! #selfie #mimpidreams Play Melderel Dreams! http://share.example/play", texture, location);
		}
		catch(System.Exception exception)
		{
			Debug.Log(exception.Message);
		}
	}

    public static void ShareImage(string text, Texture2D texture, string location)
    {
		// The file must exist before the intent points at it by a file URI.
		SaveTextureAsJPG(texture, location);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
        intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));


        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + location);

		intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uri);
        intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), text);
        intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
        intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), text);
        // The MIME type tells receiving apps that the stream is a JPEG image.
        intent.Call<AndroidJavaObject>("setType", "image/jpeg");

		currentActivity.Call("startActivity", intent);

    }
}
