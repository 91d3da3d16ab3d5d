/*
 * Applies the saved sound setting and shows two large native ads for ten seconds of scaled time.
 * It then swaps them for a small ad and an interstitial and loads scene 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class MyLoading : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		if (PlayerPrefs.GetString ("sound", "on").Equals ("on")) 
		{
			AudioListener.volume = 1;
		} 
		else if (PlayerPrefs.GetString ("sound").Equals ("off")) 
		{
			AudioListener.volume = 0;
		}
		StartCoroutine (loading ());
	}

	IEnumerator loading()
	{
		AdsManager.Instance.ShownativeaddLargeTopLeft ();
		AdsManager.Instance.ShownativeaddLargeTopRight ();
		yield return new WaitForSeconds (10f);

		AdsManager.Instance.DestroyNativeLargeTopRight ();
		AdsManager.Instance.ShownativeaddsmallTopRight ();
		AdsManager.Instance.ShowInterstitial ();
		
		Application.LoadLevel (1);
	}
}
