/*
 * Scales this object and its parent's sphere collider radius by Dream2DUI.highestProportion on
 * Awake.
 */
using UnityEngine;

public class ProportionObject : MonoBehaviour {

	void Awake ()
	{
		transform.localScale *= Dream2DUI.highestProportion;
		//Widen boundaries
		(transform.parent.collider as SphereCollider).radius *= Dream2DUI.highestProportion;
	}
}
