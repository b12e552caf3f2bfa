/*
 * Loads the saved high score ("HS") and a first-run flag ("first") from PlayerPrefs in Awake;
 * UpdateScore stores a score only when it beats the high score, and updateFirstTime records that
 * the first run is over.
 */
using UnityEngine;
using UnityEngine.UI;
public class PrefsManager : MonoBehaviour {
	public Root root;
	int highScore;
	bool scoreUpdated;
	bool firsttime;

	void Awake()
	{
		highScore = 0;
		firsttime = true;
		if (PlayerPrefs.HasKey ("HS")) {
			highScore =PlayerPrefs.GetInt("HS");
		}
		if (PlayerPrefs.HasKey ("first")) {
			firsttime = false;
		}	
	}
	public int getHighScore()
	{
		return highScore;
	}
	public bool getScoreUpdated()
	{
		return scoreUpdated;
	}
	public bool getFirstTime()
	{
		return firsttime;
	}
	public void updateFirstTime()
	{
		firsttime = false;
		PlayerPrefs.SetInt ("first", 1);
	}
	public void UpdateScore(int score)
	{
		// Reset on each call, so it reports only whether the latest score set a new record.
		scoreUpdated = false;
		if (score > highScore) {
			scoreUpdated = true;
			highScore = score;
			PlayerPrefs.SetInt ("HS", score);
		}
	}
}
