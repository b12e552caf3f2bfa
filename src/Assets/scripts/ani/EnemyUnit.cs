/*
 * A pooled box that slides toward a lane end and is removed when it is collected, shot down or
 * reaches the end. MoveObject restores health, the collider and the sprite, then starts the
 * curve-driven move. Merge and TakeDamage's destroy branch cancel the move, hide the box, return
 * it to the pool, add score, play a sound and place a pooled score marker where the box was.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyUnit : MonoBehaviour
{

    public EnemySpawner enemyParent;
    public poolItem poolitem;

    public AnimationCurve ac;
    public ParticleSystem blast;

	public SpriteRenderer sp;
    public BoxCollider bx;

    public int fullHealth;
    int health;

	public void MoveObject(Vector3 targetPos, float effectTime) {

        health = fullHealth;
        bx.enabled = true;
        sp.enabled = true;

        StartCoroutine(_moveObj(targetPos, effectTime));
	
	}

    IEnumerator _moveObj(Vector3 targetPos, float effectTime)
    {

        float timer = 0;

        Vector3 pos = transform.position;

        // The curve maps elapsed time, normalised to 0 to 1, to the lerp fraction, so the curve's
        // shape sets the easing. Since the loop waits a frame first, the first update sits at the
        // curve's value at 0.
        while (timer <= effectTime)
        {
            yield return null;

            transform.position = Vector3.Lerp(pos, targetPos, ac.Evaluate(timer / effectTime));
            timer += Time.deltaTime;
        }

        // Snaps exactly onto the target, because the last loop step can stop short of it.
        transform.position = targetPos;
        poolitem.resetSelf();
    }

    public void Merge()
    {
        StopAllCoroutines();
        bx.enabled = false;
        sp.enabled = false;
        poolitem.resetSelf(0);
        enemyParent.root.ui.AddScore(1);
        enemyParent.root.audioM.playAudio("batteryFull", 1f);

        GameObject grayCircle = enemyParent.root.pool.getObj("_1");

        grayCircle.SetActive(true);

        grayCircle.transform.position = transform.position;
        Destroy(grayCircle, 2);


    }

    public void TakeDamage(int valueDamage)
    {

        health -= valueDamage;

        enemyParent.root.audioM.playAudio("laserHit", 0.25f);

        // The box is destroyed only when health falls below zero. With fullHealth 20, one 20-point
        // laser hit leaves 0 and the second hit leaves -20, which breaks it.
        if (health < 0)
        {
  			StopAllCoroutines();
            bx.enabled = false;
            sp.enabled = false;

            blast.Play();

            enemyParent.root.audioM.playAudio("enemyBlast", 1f);


            poolitem.resetSelf(2);

            enemyParent.root.ui.AddScore(5);

			GameObject yellow = enemyParent.root.pool.getObj("_5");

            yellow.SetActive(true);

			yellow.transform.position = transform.position;
            Destroy(yellow, 2);
 
        }

    }

    

}
