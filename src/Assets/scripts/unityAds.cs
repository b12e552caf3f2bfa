/*
 * Exposes one instance through ins, set in Awake. It initializes Unity Ads on Start and shows a
 * video ad when one is ready, retrying initialization when none is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class unityAds : MonoBehaviour {
	public static unityAds ins;

	public bool showInEditor;

	void Awake()
	{
		ins = this;
	}
	void Start () {
		TryIntialize ();
	}
	void TryIntialize()
	{
		Advertisement.Initialize ("YOUR_GAME_ID");
	}

	public bool IsVideoReady()
	{
		return Advertisement.IsReady ();
	}
	/// <summary>
	/// With adDelay true, the ad shows three seconds later through ShowAdWithDealy.
	/// </summary>
	public void ShowAd(bool adDelay){
		if (Advertisement.IsReady ()) {
			if (adDelay)
				StartCoroutine ("ShowAdWithDealy");
			else
				Advertisement.Show ();
		} else
			TryIntialize ();
	}
	IEnumerator ShowAdWithDealy()
	{
		yield return new WaitForSeconds (3);
		Advertisement.Show ();
	}
}
