/*
 * Shares a high-score message through an Android share chooser and opens the store page for
 * rating. UIManager calls both through the static instance set in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Social : MonoBehaviour {
	public static Social social;
	
	string subject;
	string body;

	string playStoreLink = "market://details?id=com.elsalia.Bottle.Flip";

	void Start() {
		social = this;
	}
	
	public void Share () {
		// Subject and body are kept in fields because the coroutine reads them after the frame
		// ends.
		subject = "Bottle Flip";
		body = "Beat my highscore of " + PlayerInfo.info.highScore + " on Bottle Flip, available now on Google Play";

		StartCoroutine(ShareAndroidText());
	}

	IEnumerator ShareAndroidText() {
		yield return new WaitForEndOfFrame();
		// Builds an ACTION_SEND intent of type text/plain carrying the subject and text extras. It
		// wraps the intent in a chooser titled "Share Via" and starts it from Unity's current
		// activity.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
		currentActivity.Call("startActivity", jChooser);
	}

	public void Rate() {
		Application.OpenURL(playStoreLink);
	}

}
