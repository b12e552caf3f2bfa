/*
 * Runs short tweens as coroutines on this component: a scale pulse, scaling to a target,
 * AudioSource volume fades, moves, Euler or quaternion rotations, and colour fades for RawImage,
 * Material, Image, SpriteRenderer and Text. Each public method only starts a coroutine. The
 * coroutine waits for delay, reads the start value once, then each frame lerps from it toward the
 * target by an AnimationCurve sampled at timer/effectTime, and finally assigns the exact target.
 * The curve comes from a code string: "l" picks Linar, "ei" easeIn, "eo" easeOut and anything else
 * easeInOut. Nothing tracks running tweens, so two tweens on the same target both write to it
 * every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class TransformAnimations : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it is null until an instance wakes, and a later instance replaces it.
	/// </summary>
	public static TransformAnimations ins;
	public AnimationCurve easeIn, easeOut, easeInOut, Linar, tweenCurve;
	void Awake ()
	{
		ins = this;
	}
	/// <summary>
	/// With the defaults, percentage 0.9 and effectTime 0.33, the object shrinks to 0.9 scale over
	/// 0.165 s with easeIn, then grows back over 0.165 s with easeOut.
	/// </summary>
	public void tweenObj (Transform trans, float percentage=0.9f, float effectTime=0.33f)
	{
		StartCoroutine (_tweenObj (trans, easeIn, easeOut, percentage, effectTime));
	}
	IEnumerator _tweenObj (Transform trans, AnimationCurve inCurve, AnimationCurve OutCurve, float percentage=0.9f, float effectTime=0.33f)
	{
		
		// The pulse always starts from scale 1, not the current scale, and has no final
		// assignment, so it can stop a frame short of exactly 1.
		float timer = 0f;
		float itweenTime = effectTime / 2f;
		while (timer <= itweenTime) {
			// Vector3.Lerp clamps t to 0..1, so curve keys outside that range give no overshoot.
			trans.transform.localScale = Vector3.Lerp (new Vector3(1, 1, 1), new Vector3(percentage,percentage,percentage), (inCurve.Evaluate (timer / itweenTime)));
			timer += Time.deltaTime;
			yield return null;
		}
		timer = 0;
		while (timer <= itweenTime) {
			trans.transform.localScale = Vector3.Lerp (new Vector3(percentage,percentage,percentage), new Vector3(1, 1, 1), (OutCurve.Evaluate (timer / itweenTime)));
			timer += Time.deltaTime;
			yield return null;
		}
	}


	/// <summary>
	/// Scales toward tragetScale whether it is larger or smaller than the current scale, starting
	/// from the scale read after the delay.
	/// </summary>
	public void scaleDownObj (Transform trans, Vector3 tragetScale, float effectTime=0.33f, string curve ="l",float delay =0)
	{
		StartCoroutine (_scaleDownObj (trans, Linar,tragetScale, effectTime,curve,delay));
	}
	IEnumerator _scaleDownObj (Transform trans, AnimationCurve ac,Vector3 tragetScale,  float effectTime=0.33f, string curve ="l",float delay=0)
	{
		yield return new WaitForSeconds (delay);
		AnimationCurve anims;
		if (curve == "l")
			anims = Linar;
		else if (curve == "ei")
			anims = easeIn;
		else if (curve == "eo")
			anims = easeOut;
		else
			anims = easeInOut;

		float timer = 0f;
		Vector3 localScale = trans.transform.localScale;
		// Example at 60 fps (about 0.0167 s a frame) with effectTime 0.33: samples run at timer 0,
		// 0.0167 … 0.3167, twenty frames with t ending near 0.96, and the assignment after the
		// loop then jumps to the exact target.
		while (timer <= effectTime) {
			try{
			trans.transform.localScale = Vector3.Lerp (localScale, tragetScale, (anims.Evaluate (timer / effectTime)));
			}catch{
				timer=effectTime;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		// Unity's overloaded null check is true for a destroyed object, so the final snap is
		// skipped in that case.
		if (trans != null) {
			trans.transform.localScale = tragetScale;
		}
	}
	public void volumeChange (AudioSource source, float targetVolume, float effectTime=0.33f, string curve ="l",float delay =0)
	{
		StartCoroutine (_volumeChange (source, Linar,targetVolume, effectTime,curve,delay));
	}
	IEnumerator _volumeChange (AudioSource source, AnimationCurve ac,float targetVolume,  float effectTime=0.33f, string curve ="l",float delay=0)
	{
		yield return new WaitForSeconds (delay);
		AnimationCurve anims;
		if (curve == "l")
			anims = Linar;
		else if (curve == "ei")
			anims = easeIn;
		else if (curve == "eo")
			anims = easeOut;
		else
			anims = easeInOut;

		float timer = 0f;
		// The start volume is read after the delay, so a change made during the wait becomes the
		// starting point.
		float startVolume = source.volume;
		while (timer <= effectTime) {
			try{
				// Mathf.Lerp clamps t too, so the volume stays between the start and target
				// volumes.
				source.volume = Mathf.Lerp (startVolume, targetVolume, (anims.Evaluate (timer / effectTime)));
			}catch{
				timer=effectTime;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		if (source != null) {
			source.volume= targetVolume;
		}
	}

	public void makeObjMove (Transform trans, Vector3 targetPos, string world="w",float effectTime=0.33f, string curve ="l",float delay=0)
	{
		StartCoroutine (_moveObj (trans,world,  targetPos,  effectTime,  curve, delay));
	}
	IEnumerator _moveObj (Transform trans, string world,  Vector3 targetPos,  float effectTime, string curve, float delay)
	{
		// Here the curve is chosen before the delay, but the start position is still read after
		// it.
		AnimationCurve anims;
		if (curve == "l")
			anims = Linar;
		else if (curve == "ei")
			anims = easeIn;
		else if (curve == "eo")
			anims = easeOut;
		else
			anims = easeInOut;			
		yield return new WaitForSeconds (delay);
		float timer = 0f;
		Vector3 pos;
		// "w" reads and writes the world position; any other string uses localPosition, and
		// targetPos is taken in that same space.
		if (world== "w")
			pos=trans.transform.position;
		else
			pos=trans.transform.localPosition;
		
		while (timer <= effectTime) {
			try{
				if (world== "w"){
					trans.transform.position = Vector3.Lerp (pos, targetPos, (anims.Evaluate (timer / effectTime)));}
				else{
					trans.transform.localPosition = Vector3.Lerp (pos, targetPos, (anims.Evaluate (timer / effectTime)));}
			}catch{
				timer=effectTime;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		if(trans!=null)
		{
			if (world== "w")
				trans.transform.position=targetPos;
			else
				trans.transform.localPosition=targetPos;
		}
	}

	public void makeObjRotate (Transform trans, Vector3 targetAngles, string world="w",float effectTime=0.33f, string curve ="l",float delay=0)
	{
		StartCoroutine (_RotateObj (trans,world,  targetAngles,  effectTime,  curve, delay));
	}
	IEnumerator _RotateObj (Transform trans, string world,  Vector3 targetAngles,  float effectTime, string curve, float delay)
	{
		AnimationCurve anims;
		if (curve == "l")
			anims = Linar;
		else if (curve == "ei")
			anims = easeIn;
		else if (curve == "eo")
			anims = easeOut;
		else
			anims = easeInOut;			
		yield return new WaitForSeconds (delay);
		float timer = 0f;
		Vector3 startAngles;
		// eulerAngles returns each angle in 0..360 and the lerp runs per component on the raw
		// numbers, so going from 350 to 10 on one axis sweeps 340 degrees backward through 180
		// instead of 20 degrees forward.
		if (world== "w")
			startAngles=trans.transform.eulerAngles;
		else
			startAngles=trans.transform.localEulerAngles;

		while (timer <= effectTime) {
			try{
				if (world== "w"){
					trans.transform.eulerAngles = Vector3.Lerp (startAngles, targetAngles, (anims.Evaluate (timer / effectTime)));}
				else{
					trans.transform.localEulerAngles = Vector3.Lerp (startAngles, targetAngles, (anims.Evaluate (timer / effectTime)));}
			}catch{
				timer=effectTime;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		if(trans!=null)
		{
			if (world== "w")
				trans.transform.eulerAngles=targetAngles;
			else
				trans.transform.localEulerAngles=targetAngles;
		}
	}

	/// <summary>
	/// Quaternion overload of makeObjRotate; the two overloads are told apart only by the type of
	/// the target argument.
	/// </summary>
	public void makeObjRotate (Transform trans, Quaternion targetRotation, string world="w",float effectTime=0.33f, string curve ="l",float delay=0)
	{
		StartCoroutine (_RotateObj (trans,world,  targetRotation,  effectTime,  curve, delay));
	}
	IEnumerator _RotateObj (Transform trans, string world,  Quaternion targetRotation,  float effectTime, string curve, float delay)
	{
		AnimationCurve anims;
		if (curve == "l")
			anims = Linar;
		else if (curve == "ei")
			anims = easeIn;
		else if (curve == "eo")
			anims = easeOut;
		else
			anims = easeInOut;			
		yield return new WaitForSeconds (delay);
		float timer = 0f;
		Quaternion startRotation;
		if (world== "w")
			startRotation=trans.transform.rotation;
		else
			startRotation=trans.transform.localRotation;
		while (timer <= effectTime) {
			try{
				if (world== "w"){
					// Quaternion.Lerp blends the rotations as quaternions and normalises the
					// result, so there is no per-axis wrap as in the Euler version.
					trans.transform.rotation = Quaternion.Lerp (startRotation, targetRotation, (anims.Evaluate (timer / effectTime)));}
				else{
					trans.transform.localRotation = Quaternion.Lerp (startRotation, targetRotation, (anims.Evaluate (timer / effectTime)));}
			}catch{
				timer=effectTime;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		if(trans!=null)
		{
			if (world== "w")
				trans.transform.rotation=targetRotation;
			else
				trans.transform.localRotation=targetRotation;
		}
	}

	public void changeColor (RawImage mat, Color newColor, float effectTime=0.33f, string curve ="l",float delay =0)
	{
		StartCoroutine (_changeColor (mat, newColor, effectTime, curve,delay));
	}
	IEnumerator _changeColor (RawImage mat, Color newColor, float effectTime=0.33f, string curve ="l",float delay=0)
	{
		AnimationCurve anims;
		if (curve == "l")
			anims = Linar;
		else if (curve == "ei")
			anims = easeIn;
		else if (curve == "eo")
			anims = easeOut;
		else
			anims = easeInOut;			
		yield return new WaitForSeconds (delay);
		float timer = 0f;
		// Color.Lerp blends r, g, b and a separately, so alpha fades along with the tint.
		Color localColor=mat.color;
		while (timer <= effectTime) {
			try{
			mat.color = Color.Lerp (localColor, newColor, (anims.Evaluate (timer / effectTime)));
			}catch{
				timer=effectTime;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		if(mat!=null)
		{
			mat.color=newColor;
		}
	}
	public void changeColor (Material mat, Color newColor, float effectTime=0.33f, string curve ="l",float delay =0)
	{
		StartCoroutine (_changeColor (mat, newColor, effectTime, curve,delay));
	}
	IEnumerator _changeColor (Material mat, Color newColor, float effectTime=0.33f, string curve ="l",float delay=0)
	{
		AnimationCurve anims;
		if (curve == "l")
			anims = Linar;
		else if (curve == "ei")
			anims = easeIn;
		else if (curve == "eo")
			anims = easeOut;
		else
			anims = easeInOut;			
		yield return new WaitForSeconds (delay);
		float timer = 0f;
		Color localColor=mat.color;
		while (timer <= effectTime) {
			try{
				// The change is made on the Material object passed in, so every renderer sharing
				// that material shows it.
				mat.color = Color.Lerp (localColor, newColor, (anims.Evaluate (timer / effectTime)));
			}catch{
				timer=effectTime;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		if(mat!=null)
		{
			mat.color=newColor;
		}
	}
	public void changeColor (Image mat, Color newColor, float effectTime=0.33f, string curve ="l",float delay =0)
	{
		StartCoroutine (_changeColor (mat, newColor, effectTime, curve,delay));
	}
	IEnumerator _changeColor (Image mat, Color newColor, float effectTime=0.33f, string curve ="l",float delay=0)
	{
		AnimationCurve anims;
		if (curve == "l")
			anims = Linar;
		else if (curve == "ei")
			anims = easeIn;
		else if (curve == "eo")
			anims = easeOut;
		else
			anims = easeInOut;			
		yield return new WaitForSeconds (delay);
		float timer = 0f;
		Color localColor=mat.color;
		while (timer <= effectTime) {
			try{
				mat.color = Color.Lerp (localColor, newColor, (anims.Evaluate (timer / effectTime)));
			}catch{
				timer=effectTime;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		if(mat!=null)
		{
			mat.color=newColor;
		}
	}
	public void changeColor (SpriteRenderer mat, Color newColor, float effectTime=0.33f, string curve ="l",float delay =0)
	{
		StartCoroutine (_changeColor (mat, newColor, effectTime, curve,delay));
	}
	IEnumerator _changeColor (SpriteRenderer mat, Color newColor, float effectTime=0.33f, string curve ="l",float delay=0)
	{
		AnimationCurve anims;
		if (curve == "l")
			anims = Linar;
		else if (curve == "ei")
			anims = easeIn;
		else if (curve == "eo")
			anims = easeOut;
		else
			anims = easeInOut;			
		yield return new WaitForSeconds (delay);
		float timer = 0f;
		// As in the other colour tweens, the start colour is read after the delay, not when the
		// tween is requested.
		Color localColor=mat.color;
		while (timer <= effectTime) {
			try{
				mat.color = Color.Lerp (localColor, newColor, (anims.Evaluate (timer / effectTime)));
			}catch{
				timer=effectTime;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		if(mat!=null)
		{
			mat.color=newColor;
		}
	}
	public void changeColor (Text mat, Color newColor, float effectTime=0.33f, string curve ="l",float delay =0)
	{
		StartCoroutine (_changeColor (mat, newColor, effectTime, curve,delay));
	}
	IEnumerator _changeColor (Text mat, Color newColor, float effectTime=0.33f, string curve ="l",float delay=0)
	{
		AnimationCurve anims;
		if (curve == "l")
			anims = Linar;
		else if (curve == "ei")
			anims = easeIn;
		else if (curve == "eo")
			anims = easeOut;
		else
			anims = easeInOut;			
		yield return new WaitForSeconds (delay);
		float timer = 0f;
		// If mat is null from the start, this read throws outside any try, so the coroutine ends
		// without changing anything.
		Color localColor=mat.color;
		while (timer <= effectTime) {
			try{
				mat.color = Color.Lerp (localColor, newColor, (anims.Evaluate (timer / effectTime)));
			}catch{
				timer=effectTime;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		// A Text destroyed mid-fade tests equal to null here, so the final colour is not applied.
		if(mat!=null)
		{
			mat.color=newColor;
		}
	}
}
