/*
 * A pooled laser bolt that steps through its sprite frames while it flies. On hitting the start
 * point, or a "Box" or "RedBox", it stops and returns itself to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Laser : MonoBehaviour
{
    public poolItem poolitem;

    public Sprite[] sequnce;
    public SpriteRenderer selfSp;
    public Rigidbody rgbdSelf;

    public void FireAnim()
	{
        StartCoroutine("FireAnimIe");
	}

	IEnumerator FireAnimIe()
	{

		for (int i = 0; i < sequnce.Length; i++)
		{
            selfSp.sprite = sequnce[i];
            yield return new WaitForSeconds(0.033f);
		}

		// After the full sequence, the last three frames loop 20 times, about 2 s at 0.033 s per
		// frame. This needs at least three sprites.
		for (int i = 0; i < 20; i++)
		{
            selfSp.sprite = sequnce[sequnce.Length - 3];
            yield return new WaitForSeconds(0.033f);
			selfSp.sprite = sequnce[sequnce.Length - 2];
			yield return new WaitForSeconds(0.033f);
			selfSp.sprite = sequnce[sequnce.Length - 1];
			yield return new WaitForSeconds(0.033f);
		}
        
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("StartPoint"))
        {
            StopCoroutine("FireAnimIe");
			rgbdSelf.velocity = Vector3.zero;
			rgbdSelf.isKinematic = true;
            poolitem.resetSelf();
        }
        else if(other.CompareTag("Box")|| other.CompareTag("RedBox")){
            StopCoroutine("FireAnimIe");
			rgbdSelf.velocity = Vector3.zero;
			rgbdSelf.isKinematic = true;
            poolitem.resetSelf();
            // The velocity is zeroed and the body made kinematic first, so it sits still in the
            // pool. The struck box then gets 20 damage through SendMessage to its TakeDamage.
            other.SendMessage("TakeDamage",20);
        }
    }
}
