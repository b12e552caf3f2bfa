/*
 * Drains a row of battery sprites over time, crashes the car when they run out, and refills them
 * when the car hits a box. StartCar resets the sprites and starts ConsumeBattery. ConsumeBattery
 * fades and flattens each sprite in turn, then flashes the outline red and green twice before
 * calling car.CarCrash. AddBattery stops every running coroutine, and ChargeBattery then restores
 * all sprites quickly and restarts the drain. The drain and charge coroutines are started by name,
 * so StopCar can stop them by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarBattery : MonoBehaviour
{
    /// <summary>
    /// Seconds each sprite takes to drain; with 4 sprites a full drain takes 4 × 2 = 8 seconds,
    /// plus 4 seconds of flashing before the crash.
    /// </summary>
    float batteryCosumeTime = 2f;

    public CarManager car;
    public SpriteRenderer[] batterySet;
    public SpriteRenderer batteryOutter;
    public AnimationCurve anims;

    public void StartCar()
    {
        ResetCar();
        StartCoroutine("ConsumeBattery");
    }

    void OnTriggerEnter(Collider other)
    {
        // Boxes only count while the car takes input; the box gets a Merge message, and no
        // receiver is required.
        if (car.takeInput)
        {
            if (other.CompareTag("Box"))
            {
                other.SendMessage("Merge", SendMessageOptions.DontRequireReceiver);
                AddBattery();
            }
        }

    }

    IEnumerator ConsumeBattery()
    {

        foreach (SpriteRenderer sp in batterySet)
        {

            StartCoroutine(_scaleDownObj(sp.transform, new Vector3(1, 0, 1), batteryCosumeTime, "l"));

            StartCoroutine(_changeColor(sp, new Color(1, 1, 1, 0), batteryCosumeTime));

            yield return new WaitForSeconds(batteryCosumeTime);
        }
        for (int i = 0; i < 2; i++)
        {
            batteryOutter.color = Color.red;
            yield return new WaitForSeconds(1);
            batteryOutter.color = Color.green;
            yield return new WaitForSeconds(1);
        }
        car.CarCrash();
    }

    void ResetCar()
    {

        foreach (SpriteRenderer sp in batterySet)
        {

            sp.color = new Color(1, 1, 1, 1);
            
            sp.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        batteryOutter.color = Color.green;
    }

    public void AddBattery()
    {
        // This also halts any half-finished fade or scale tweens, so they don't fight the refill
        // tweens.
        StopAllCoroutines();
        StartCoroutine("ChargeBattery");
    }

    IEnumerator ChargeBattery()
    {
        foreach (SpriteRenderer sp in batterySet)
        {

            // Despite the name, this tweens toward any target; here it goes back to full scale in
            // 2 / 10 = 0.2 seconds.
            StartCoroutine(_scaleDownObj(sp.transform, new Vector3(1, 1, 1), batteryCosumeTime / 10, "l"));

            StartCoroutine(_changeColor(sp, new Color(1, 1, 1, 1), batteryCosumeTime/10));
        }
        batteryOutter.color = Color.green;
        yield return new WaitForSeconds(batteryCosumeTime/10);
        StartCoroutine("ConsumeBattery");

    }

    public void StopCar()
    {
        StopCoroutine("ConsumeBattery");
        StopCoroutine("ChargeBattery");
    }

    /// <summary>
    /// Lerps from the scale captured at the start, weighted by anims at timer / effectTime; with
    /// effectTime 2 and timer 1 the curve is sampled at 0.5. An exception ends the loop early, and
    /// the last step snaps to the exact target.
    /// </summary>
    IEnumerator _scaleDownObj(Transform trans, Vector3 tragetScale, float effectTime = 0.33f, string curve = "l")
    {

        float timer = 0;
        Vector3 LocalScale = trans.transform.localScale;

        while (timer <= effectTime)
        {
            try
            {
                trans.transform.localScale = Vector3.Lerp(LocalScale, tragetScale, anims.Evaluate(timer / effectTime));
            }
            catch
            {
                timer = effectTime;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        if (trans != null)
            trans.transform.localScale = tragetScale;
    }
    /// <summary>
    /// Works like _scaleDownObj, but tweens the sprite's color instead of its scale.
    /// </summary>
    IEnumerator _changeColor(SpriteRenderer mat, Color newColor, float effectTime = 0.33f)
    {

        float timer = 0;
        Color localColor = mat.color;

        while (timer <= effectTime)
        {
            try
            {
                mat.color = Color.Lerp(localColor, newColor, anims.Evaluate(timer / effectTime));
            }
            catch
            {
                timer = effectTime;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        if (mat != null)
            mat.color = newColor;
    }
}
