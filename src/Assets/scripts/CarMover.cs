/*
 * Slides the object sideways between three lane positions from points.points (indices 0 to 2) and
 * rolls it about z while moving. ChangeLaneUsingKey turns a relative step into a target lane, and
 * ChangeLane starts a slide and a roll coroutine, both timed from effectTime and eased by ac.
 * resetCar puts the car back on lane 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarMover : MonoBehaviour
{
    public CarManager car;
    public FixedPoints points;
    public AnimationCurve ac;
    public Vector2 moveLimit;
    public float effectTime;
    int currentLane;

    public void ChangeLaneUsingKey(int inputkey)
    {

        if (currentLane + inputkey >= 0 && currentLane + inputkey <= 2)
        {
            ChangeLane(inputkey + currentLane);
        }
    }

    public void ChangeLane(int targetlane)
    {
        if (currentLane == targetlane)
        {
            return;
        }

        // This ends an unfinished move so that two slides never fight over the position; the new
        // slide starts from wherever the car is now.
        StopAllCoroutines();
        // A jump between the outer lanes 0 and 2 gets 1.5 times effectTime, so an effectTime of
        // 0.2 gives 0.3 seconds.
        StartCoroutine(_moveObj(points.points[targetlane].position, currentLane == 1 || targetlane == 1 ? effectTime : effectTime * 1.5f));
        // Moving to a lower index tilts to +30 degrees and moving to a higher index tilts to -30,
        // with the same duration as the slide.
        StartCoroutine(_rotatePlayer(currentLane > targetlane ? 30 : -30, currentLane == 1 || targetlane == 1 ? effectTime : effectTime * 1.5f));
        currentLane = targetlane;
    }

    public void resetCar()
    {
        effectTime = moveLimit.x;
        currentLane = 1;
        transform.position = new Vector3(points.points[1].position.x, transform.position.y, points.points[1].position.z);
    }

    IEnumerator _moveObj(Vector3 targetPos, float t)
    {
        float timer = 0;
        Vector3 pos = this.transform.position;
        // Only x changes.
        targetPos = new Vector3(targetPos.x, this.transform.position.y, this.transform.position.z);

        while (timer <= t)
        {
            transform.position = Vector3.Lerp(pos, targetPos, ac.Evaluate(timer / t));
            timer += Time.deltaTime;
            yield return null;
        }

        this.transform.position = targetPos;
    }

    IEnumerator _rotatePlayer(float targetAngle, float time)
    {

        float timerR = 0;
        // Two thirds of the time rolls toward targetAngle, and the last third rolls back to zero.
        float effectTimeR = time * 2f / 3f;
        float currentAngle = transform.eulerAngles.z;

        // eulerAngles.z runs from 0 to 360, so mapping 330 to -30 keeps the lerp from turning the
        // long way round.
        if (currentAngle > 180f)
        {
            currentAngle -= 360f;
        }
        while (timerR <= effectTimeR)
        {
            float t = Mathf.Lerp(currentAngle, targetAngle, ac.Evaluate(timerR / effectTimeR));
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, t);
            timerR += Time.deltaTime;
            yield return null;
        }

        effectTimeR = time * 1f / 3f;
        timerR = 0;
        currentAngle = transform.eulerAngles.z;
        if (currentAngle > 180f)
        {
            currentAngle -= 360f;
        }
        while (timerR <= effectTimeR)
        {
            float t = Mathf.Lerp(currentAngle, 0, ac.Evaluate(timerR / effectTimeR));
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, t);
            timerR += Time.deltaTime;
            yield return null;
        }

        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
    }
}
