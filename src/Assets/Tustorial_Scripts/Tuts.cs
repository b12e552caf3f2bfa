/*
 * Shows one of four tutorial message objects at a time, or none. Each method activates its own
 * message and deactivates the other three, and enabling the component always resets to the first
 * message.
 */
using UnityEngine;

public class Tuts : MonoBehaviour {

	public GameObject message1,message2,message3,message4;

	void OnEnable()
	{
		StartMessges ();
	}
	public void StartMessges()
	{
		message1.SetActive (true);
		message2.SetActive (false);
		message3.SetActive (false);
		message4.SetActive (false);
	}
	public void SecondMessges()
	{
		message1.SetActive (false);
		message2.SetActive (true);
		message3.SetActive (false);
		message4.SetActive (false);
	}
	public void ThirdMessges()
	{
		message1.SetActive (false);
		message2.SetActive (false);
		message3.SetActive (true);
		message4.SetActive (false);
	}
	public void FourthMessges()
	{
		message1.SetActive (false);
		message2.SetActive (false);
		message3.SetActive (false);
		message4.SetActive (true);
	}
	/// <summary>
	/// Hides all four messages, closing the tutorial until StartMessges is called again or the
	/// component is re-enabled.
	/// </summary>
	public void endSession()
	{
		message1.SetActive (false);
		message2.SetActive (false);
		message3.SetActive (false);
		message4.SetActive (false);
	}
}
