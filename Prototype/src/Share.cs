/*
 * Saves a full-screen screenshot as a PNG in the app's persistent data folder and hands that file
 * to an Android share chooser. pre_capture starts a coroutine that writes <name>.png, and
 * ShareScreenshot rebuilds the same path from the same name. The two calls must use matching
 * names, and the capture must have finished writing before sharing, because nothing here checks
 * that the file exists. Awake stores the instance in a static field so other scripts can reach it.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class Share : MonoBehaviour
{
public static Share capture_share;
void Awake() { capture_share = GetComponent<Share>(); }

public void pre_capture(string k)
{
StartCoroutine(capture(k));
}

IEnumerator capture(string type)
{
// Waits until the current frame has finished rendering, so ReadPixels copies the complete image.
yield return new WaitForEndOfFrame();
var screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
screenTexture.Apply();

byte[] dataToSave = screenTexture.EncodeToPNG();
// The texture is only needed for encoding, so it is destroyed here to free its memory on every
// capture.
Destroy(screenTexture);
string destination = Path.Combine(Application.persistentDataPath, type + ".png");
File.WriteAllBytes(destination, dataToSave);
}

public void ShareScreenshot(string destination, string share_message, string share_subject)
{
string screenShotPath = Path.Combine(Application.persistentDataPath, destination + ".png");

if (!Application.isEditor)
{
AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + screenShotPath);
intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"),share_message);
intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), share_subject);
intentObject.Call<AndroidJavaObject>("setType", "image/png");
AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Let Others Know");
currentActivity.Call("startActivity", jChooser);

}
else if (Application.isEditor)
{
Debug.LogError("YOU COULD ONLY SEE THE EFFECT ON MOBILE DEVICE");
}
}
}
