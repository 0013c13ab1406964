/*
 * Lets the player touch a brain to join it to a link managed by BrainManager, then draws a
 * lightning bolt to the linked target. The coroutine registers the brain on touch and the manager
 * calls back Activate and Deactivate. Once the brain is added, the coroutine waits for all fingers
 * to lift, then cancels linking and stops.
 */
using System.Collections;
using UnityEngine;

public class Brain : ObjectBehaviour
{
	public int points;
	public Lightning lightning1;
	public Lightning lightning2;
	private bool added = false;

	protected void Start()
	{
		base.Start();
		StartCoroutine(UpdateRoutine());
	}

	IEnumerator UpdateRoutine()
	{
		while (isActive)
		{
			while(GameplayUILayer.IsPaused())
				yield return null;
			
			// After Activate has run, touch checks are skipped, and lifting every finger ends both
			// the gesture and this coroutine.
			if (added)
			{
				if (Input.touchCount == 0)
				{
					BrainManager.CancelLinking();
					break;
				}
				yield return null;
				continue;
			}
			if (Input.touchCount > 0)
			{
				touch = Input.touches[0];
				var touchPosition = Camera.main.ScreenToWorldPoint(touch.position);
				touchPosition.z = -50;
				
				if (collider.bounds.Contains(touchPosition))
				{
					// A touch that begins on this brain registers it with true; a touch that
					// slides onto it registers with false.
					if (touch.phase == TouchPhase.Began)
					{
						GameplayUILayer.Instance.generatorActive = false;
						BrainManager.RegisterBrain(CollectPoints, Deactivate, GetTransform, true, Activate);
					}
					else
					{
						if (!added)
							BrainManager.RegisterBrain(CollectPoints, Deactivate, GetTransform, false, Activate);
					}
				}
			}
			yield return null;
		}
	}

	void Activate(Transform target)
	{
		added = true;
		StopInvokeDestroy();
		if (target != null)
			ActivateElectricity(target);
	}
	
	void Deactivate(bool cancel)
	{
		if (!isActive)
		{
			Debug.Log("wtf?");
			return;
		}
		
		model.localScale *= 0.9f;
		isActive = false;
		if (cancel)
			Destroy(gameObject);
		else
			InvokeDestroy(1, false, delegate {
				if (lightning1.enabled)
					GameplayUILayer.Instance.linksActive--;
				DestroyObject();
			});
	}

	int CollectPoints()
	{
		return points;
	}
	
	Transform GetTransform()
	{
		if (gameObject == null)
			return null;
		
		return lightning1.transform;
	}
	
	void ActivateElectricity(Transform target)
	{
		GameplayUILayer.Instance.linksActive++;
		var lightning1Transform = lightning1.transform;
		lightning1Transform.up = (target.position - lightning1Transform.position).normalized;
		lightning2.transform.rotation = lightning1Transform.rotation;
		
		// Keeps node density as the length changes: nodes 5 over dis 20 is 0.25 per unit, so a
		// target 12.7 units away gives dis 12 and nodes 3.
		var nodesPerDistance = (float)lightning1.nodes / lightning1.dis;
		
		lightning1.dis = (int)Vector3.Distance(lightning1Transform.position, target.position);
		lightning2.dis = lightning1.dis;
		lightning1.nodes = (int)(nodesPerDistance * lightning1.dis);
		lightning2.nodes = lightning1.nodes;
		
		lightning1.enabled = true;
		lightning2.enabled = true;
		
		// Triggers the Power on any layer-8 collider in the path and casts again until nothing on
		// layer 8 is hit.
		var linecast = false;
		do
		{
			linecast = false;
			RaycastHit hit;
			if (Physics.Linecast(lightning1Transform.position, target.position, out hit, 1 << 8))
			{
				hit.transform.GetComponent<Power>().Trigger();
				linecast = true;
			}
		} while (linecast);
	}
}
