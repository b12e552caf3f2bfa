/*
 * Lets a pooled object hand itself back to Pool.ins, either at once or after a delay in seconds
 * run as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class poolItem : MonoBehaviour {

	public bool inPool;
	public string id;
	public int numberOfObjs;

	poolItem poolitem;

	void Awake()
	{
		poolitem = GetComponent<poolItem> ();
	}

	public void resetSelf()
	{
		Pool.ins.returnObj (poolitem);
	}
	public void resetSelf(float time)
	{
		StartCoroutine ("_resetSelf",time);
	}
	IEnumerator _resetSelf(float time)
	{
		yield return new WaitForSeconds (time);
		Pool.ins.returnObj (poolitem);
	}
		
}
