// Stand-in for the ad service (the ad SDKs are not had here): AdsManager.Instance and the 16 methods the
// scripts call. It shows no ad; each method writes "ads: NAME".
using System.Runtime.CompilerServices;
using UnityEngine;

public class AdsManager : MonoBehaviour {

	public static AdsManager Instance;

	void Awake ()
	{
		if (Instance != null && !Instance.gameObject.destroyed)
			Destroy (gameObject);
		else
			Instance = this;
	}

	void Ad ([CallerMemberName] string name = "")
	{
		print ("ads: " + name);
	}

	public void ShowInterstitial () { Ad (); }
	public void ShowApLovinRewardedVideo () { Ad (); }
	public void ShowAppLovinStartapp () { Ad (); }
	public void ShowUnityHeyzappApplovinAdmob () { Ad (); }
	public void ShowUnityAdmobApplovin () { Ad (); }
	public void ShowHeyzapAdmobUnityApplovin () { Ad (); }
	public void ShownativeaddsmallTopLeft () { Ad (); }
	public void ShownativeaddsmallTopRight () { Ad (); }
	public void ShownativeaddsmallBottomLeft () { Ad (); }
	public void ShownativeaddLargeTopLeft () { Ad (); }
	public void ShownativeaddLargeTopRight () { Ad (); }
	public void DestroyNativeSmallTopLeft () { Ad (); }
	public void DestroyNativeSmallTopRight () { Ad (); }
	public void DestroyNativeSmallBottomLeft () { Ad (); }
	public void DestroyNativeLargeTopLeft () { Ad (); }
	public void DestroyNativeLargeTopRight () { Ad (); }
}
