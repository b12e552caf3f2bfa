/*
 * Forwards keyboard, mouse and button input to the car through root, but only while takeCarInput
 * is set; StartCar sets it and GameOver clears it. The score lives in timeplayed, is raised by
 * AddScore and is shown in timertext. GameOver saves the score through root.prefs, then a
 * coroutine waits four seconds before filling in the game-over screen, either pulsing the score or
 * sometimes showing a video ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiManager : MonoBehaviour {

    public Root root;
	public Text timertext,currentScore,highScoreGameover, highScoreHomeScreen, videoAdMessage;
	/// <summary>
	/// Gates every car command except StopLaser; it stays false until StartCar runs.
	/// </summary>
	bool takeCarInput;
	public GameObject gameoverscreen, homescreen;
	int timeplayed;
	void Start () {

		highScoreHomeScreen.text = root.prefs.getHighScore ().ToString();
		gameoverscreen.SetActive (false);				
		homescreen.SetActive (true);
	}
	#region Button Implementation
	public void StartCar()
	{
		timeplayed = 0;
		root.audioM.playAudio ("button", 1, false);
		timertext.text = timeplayed.ToString ();
		// Stops the endless high-score pulse left running from the previous game-over screen,
		// since that coroutine is started by name and never ends by itself.
		StopCoroutine ("HighScoreEffectIE");
		takeCarInput = true;
	}
	public void buttonClicked()
	{
		root.audioM.playAudio ("button", 1, false);
	}
	void Update()
	{
		if (Input.GetKeyDown (KeyCode.LeftArrow) || Input.GetKeyDown (KeyCode.A)) {
				changeCarLaneUsingKeys (-1);
		} else if (Input.GetKeyDown (KeyCode.RightArrow) || Input.GetKeyDown (KeyCode.D)) {
				changeCarLaneUsingKeys (1);
		}


		// The laser fires on key or right-mouse press and stops on release; because of the else, a
		// press and release in the same frame only fires.
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetMouseButtonDown(1))
		{

			ShootLaser ();
		}
		else
			if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetMouseButtonUp(1))
		{
			StopLaser ();
		}

	}
	public void changeCarLaneUsingKeys(int lane)
	{
        if (!takeCarInput)
            return;
		
        root.audioM.playAudio ("button", 1, false);
		root.car.LaneChangerKeys (lane);
        
    }
    public void ShootLaser()
	{
        if (!takeCarInput)
            return;
        root.car.shooter.ShootLaser ();
	}
	/// <summary>
	/// Not gated by takeCarInput, so a release after game over still stops a running laser.
	/// </summary>
	public void StopLaser()
	{
		root.car.shooter.StopLaser ();
	}
	public void changeCarLane(int lane)
	{
        if (!takeCarInput)
            return;
        
        root.audioM.playAudio ("button", 1, false);
		root.car.LaneChanger(lane);
    }
	#endregion
	public void GameOver()
	{
		root.audioM.playAudio ("selfBlast", 1, false);
		
		takeCarInput = false;
		//save highscore
		root.prefs.UpdateScore (timeplayed);
		StartCoroutine ("callGameOverScreenIe");
	}
	IEnumerator callGameOverScreenIe()
	{
		yield return new WaitForSeconds (4);
		timertext.text = "";
        root.audioM.playAudio ("gameOver", 1, false);
        root.audioM.InGamebgMusicStop ();
		highScoreGameover.text = root.prefs.getHighScore ().ToString ();
		highScoreHomeScreen.text = root.prefs.getHighScore ().ToString ();
		// When prefs report an updated score the pulse effect runs; otherwise the score's color
		// and scale are reset from any earlier pulse.
		if (root.prefs.getScoreUpdated ()) {
			StartCoroutine ("HighScoreEffectIE");
		} else {

			currentScore.color =highScoreGameover.color;
			currentScore.transform.localScale = Vector3.one;
			// Random.Range with integer bounds returns 0 or 1, so an ad is offered about half the
			// time, and only when one is ready.
			if (Random.Range (0, 2) == 0 && unityAds.ins.IsVideoReady ()) {
				root.transAnim.changeColor (videoAdMessage, new Color(1,1,1,1), 0.33f, "l", 0);
				yield return new WaitForSeconds(1);
				unityAds.ins.ShowAd(false);
				root.transAnim.changeColor (videoAdMessage, new Color(1,1,1,0), 0.33f, "l", 0);
			}
		}
		currentScore.text = timeplayed.ToString();
		gameoverscreen.SetActive (true);
	}
	IEnumerator HighScoreEffectIE()
	{
		yield return new WaitForSeconds (1);
		root.audioM.playAudio ("highScore", 1, false);
		// Loops forever, each cycle taking about 0.9 seconds (0.55 plus 0.35), until StartCar
		// stops it by name.
		while (true) {
			root.transAnim.changeColor(currentScore, Color.white, 0.5f, "ei", 0);
			root.transAnim.scaleDownObj (currentScore.transform, new Vector3 (1.5f, 1.5f, 1.5f), 0.5f, "ei", 0);
			yield return new WaitForSeconds (0.55f);
			root.transAnim.changeColor(currentScore, highScoreGameover.color, 0.5f, "ei", 0);
			root.transAnim.scaleDownObj (currentScore.transform, new Vector3 (1f, 1f, 1f), 0.5f, "ei", 0);
			yield return new WaitForSeconds (0.35f);
		}
	}
	public void AddScore(int addition)
	{
		timeplayed += addition;
		timertext.text = timeplayed.ToString ();
	}
	IEnumerator TimerIe()
	{
		while (true) {
			timertext.text = (++timeplayed).ToString ();
			yield return new WaitForSeconds (1);
		}
	}
}
