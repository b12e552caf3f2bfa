/*
 * Builds an object pool in Awake. Every child of sampleItem that carries a poolItem becomes a
 * template in itemList, and each template is cloned numberOfObjs times under a new "Pool" child
 * object, flagged inPool and kept in poolList. getObj and getObjPool hand out the first pooled
 * clone with a matching id and remove it from poolList; when none is left, they instantiate a
 * fresh copy of the template. returnObj flags an object inPool again, adds it back to poolList and
 * reparents it to the holder.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour {

	public static Pool ins;
	public Transform sampleItem;
	[HideInInspector]
	public GameObject poolHolder;

	public List<poolItem> itemList=new List<poolItem>();
	public List<poolItem> poolList=new List<poolItem>();
	GameObject objTemp;
	poolItem objTemItem;
	void Awake()
	{
		ins=this;
		poolHolder = new GameObject (); poolHolder.name = "Pool";
		poolHolder.transform.SetParent (transform);
		poolHolder.transform.localPosition=new Vector3(0,0,0);
		// A child without a poolItem is skipped, and any exception raised while reading a child is
		// swallowed.
		for (int i=0; i<sampleItem.childCount; i++) {
			try{
				poolItem item = sampleItem.GetChild (i).gameObject.GetComponent<poolItem>();
				if (item != null)
					itemList.Add (item);
			}catch{}
		}


		for (int i=0; i<itemList.Count; i++) {
			for (int n = 0; n < itemList [i].numberOfObjs; n++) {
				objTemp = Instantiate (itemList [i].gameObject, new Vector3 (0, 0, 0), Quaternion.identity, poolHolder.transform);
				objTemp.GetComponent<poolItem> ().inPool = true;
				objTemp.transform.localPosition=new Vector3(0,0,0);
				poolList.Add (objTemp.GetComponent<poolItem> ());
			}
		}

	} 
	public GameObject getObj(string id)
	{
		for (int i = 0; i < poolList.Count; i++) {
			if (id == poolList [i].id) {
				objTemp = poolList [i].gameObject;
				poolList [i].inPool = false;
				// The index shift from RemoveAt does no harm because the method returns straight
				// after it.
				poolList.RemoveAt (i);
				return objTemp;
			}
		}
		for (int i = 0; i < itemList.Count; i++) {
			if (id == itemList [i].id) {
				// The flag is cleared on the template before cloning, so the new copy also starts
				// with inPool false; the copy joins poolList only once it is returned.
				itemList [i].inPool = false;
				return Instantiate (itemList [i].gameObject, new Vector3 (0, 0, 0), Quaternion.identity, poolHolder.transform);
			}
		}
		print ("Id Not Found "+id);
		return null;
	}
	public poolItem getObjPool(string id)
	{
		for (int i = 0; i < poolList.Count; i++) {
			if (id == poolList [i].id) {
				objTemItem = poolList [i];
				poolList [i].inPool = false;
				poolList.RemoveAt (i);
				return objTemItem;
			}
		}
		for (int i = 0; i < itemList.Count; i++) {
			if (id == itemList [i].id) {
				itemList [i].inPool = false;
				return Instantiate (itemList [i], new Vector3 (0, 0, 0), Quaternion.identity, poolHolder.transform);
			}
		}
		print ("Id Not Found "+id);
		return null;
	}
	public void returnObj(GameObject obj)
	{
		try{
			obj.GetComponent<poolItem> ().inPool = true;
		poolList.Add (obj.GetComponent<poolItem>());
		obj.transform.SetParent (poolHolder.transform);
		obj.transform.localPosition=new Vector3(0,0,0);
		}catch{}
	}
	public void returnObj(poolItem obj)
	{
		try{
			// Unlike the GameObject overload, this one also deactivates the object before pooling
			// it.
			obj.gameObject.SetActive(false);
			obj.inPool = true;
			poolList.Add (obj);
			obj.transform.SetParent (poolHolder.transform);
			obj.transform.localPosition=new Vector3(0,0,0);
		}catch{}
	}
}
