/*
 * Shares the compatibility result as plain text through an Android chooser and opens a store page
 * for rating. The shared message combines the two names and the percentage held in static fields
 * of TermometroUIScript with a download link. Both actions run as coroutines started from button
 * handlers.
 */
using UnityEngine;
using System.Collections;

public class ShareAndRate : MonoBehaviour {
    string subject = "Termometro";
    string body = "He realizado el termometro del amor y he descubierto que YO: " ;
	string URLDROID = "https://play.google.com/store/apps/details?id=com.termo.am&hl=es";
	// Use this for initialization
	void Start () {
	
	}


    public void OnAndroidTextSharingClick()
    {
        StartCoroutine(ShareAndroidText());
    }

    /// <summary>
    /// Waits for the end of the frame, builds an ACTION_SEND intent with text/plain type, subject
    /// and body extras, wraps it in a chooser titled "Comparte Via" and starts it from Unity's
    /// current activity.
    /// </summary>
    IEnumerator ShareAndroidText()
    {
    yield return new WaitForEndOfFrame();
    AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
    AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
    intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
    intentObject.Call<AndroidJavaObject>("setType", "text/plain");
    intentObject.Call<AndroidJavaObject>("putExtra", 	intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body + TermometroUIScript.nom1 + " soy compatible con "+ TermometroUIScript.nom2 + " En un "+ TermometroUIScript.prob+ "% Descarga aqui y Prueba tu compatibilidad en el amor :" + URLDROID);
    AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
    AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity"); 
    AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Comparte Via");
    currentActivity.Call("startActivity", jChooser);
    }

    public void OniOSTextSharingClick()
    {
    }

    public void RateUs()
    {
        StartCoroutine(rating());
    }

    IEnumerator rating()
    {
        // WaitForSeconds uses scaled time, so if Time.timeScale is 0 the page never opens.
        yield return new WaitForSeconds(1);
        Application.OpenURL("market://details?id=com.briledex.app");
    }
}
