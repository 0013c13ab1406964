using UnityEngine;
using System.Collections;
using System;
using Talvolor;

/// <summary>
/// Base for spawned objects that destroy themselves destroyAfter seconds after Start unless the
/// countdown is cancelled.
/// </summary>
public class ObjectBehaviour : MonoBehaviour {
	//GameObject which will be animated
	public Transform model;

	protected bool isActive = true;

	/// <summary>
	/// Owner timer to destroy after certain seconds
	/// </summary>
	public float destroyAfter = 1;
	protected bool timeout;
	protected bool invokeCompleted;
	
	protected Touch touch;

	bool cancelDestroy;
	
	//================================
	// Methods
	//================================

	protected void Start()
	{
		InvokeDestroy(destroyAfter, true, DestroyObject);
	}
	
	protected virtual void DestroyObject()
	{
		Destroy(gameObject);
	}
	
	protected void StopInvokeDestroy()
	{
		if (!invokeCompleted) {
			cancelDestroy = true;
		}
	}
	
	// Used this method to be able to override the destroy object object
	protected void InvokeDestroy(float seconds, bool timeout, Action invoke)
	{
		// Flags any running countdown to stop; the new coroutine clears the flag only after its
		// one-frame yield, so the earlier loop can see it first.
		if (!invokeCompleted) {
			cancelDestroy = true;
		}
		StartCoroutine(Internal_InvokeDestroy(seconds, timeout, invoke));
	}
	
	IEnumerator Internal_InvokeDestroy(float seconds, bool timeout, Action invoke)
	{	
		yield return null;
		cancelDestroy = false;
		invokeCompleted = false;
		
		float elapsed = 0;
		
		// Counts scaled time, so a time scale of 0.2 makes a 1 second countdown last 5 real
		// seconds.
		while (elapsed <= seconds && !cancelDestroy)
		{
			elapsed += Time.deltaTime;
			yield return null;
		}
		
		if (!cancelDestroy)
		{
			// timeout records that the countdown, not a cancel, ran the action.
			this.timeout = timeout;
			invoke();
		}
		
		invokeCompleted = true;
	}
}
