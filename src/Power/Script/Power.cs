/*
 * Base for tappable power-ups. UpdateRoutine polls the first touch each frame and calls Trigger
 * when that touch begins inside the collider while GameplayUILayer's generatorActive flag is set,
 * and it clears that flag. Trigger cancels the inherited timed destroy, swaps to the disabled
 * sprite, shrinks the model, and stops both animation and polling.
 */
using UnityEngine;
using System.Collections;
using System;
using Talvolor;

public class Power : ObjectBehaviour {
	
	protected Vector3 modelScale;
	
	protected bool triggered;

	protected float animAcceleration;
	protected float currAnimAcceleration;
	
	protected SpriteSingle sprite;
	
	protected bool animate = true;
	
	protected float animationSpeed = 1;

	public virtual void Trigger ()
	{
		gameObject.layer = 0;
		StopInvokeDestroy();

		//clock disabled graphic
		sprite.partName += "_disabled";
		// modelScale is captured by each subclass's Animation coroutine, so the shrink is to 75%
		// of the starting scale.
		model.localScale = modelScale * 0.75f;
		
		animate = false;

		triggered = true;
		isActive = false;
	}
	
	protected IEnumerator UpdateRoutine ()
	{	
		while (isActive)
		{
			if (Input.touchCount > 0)
			{
				touch = Input.touches[0];
				Vector3 touchPosition = Camera.main.ScreenToWorldPoint(touch.position);
				touchPosition.z = -50;
				
				if (collider.bounds.Contains(touchPosition) && touch.phase == TouchPhase.Began && GameplayUILayer.Instance.generatorActive)
				{
					GameplayUILayer.Instance.generatorActive = false;
					Trigger();
				}
			}
			
			yield return null;
		}
	}

	protected void InvokeAction (float seconds, WaitForSecondsReal.IsPausedAction onIsPaused, Action invoke)
	{
		StartCoroutine(Internal_InvokeAction(seconds, onIsPaused, invoke));
	}
	
	IEnumerator Internal_InvokeAction (float seconds, WaitForSecondsReal.IsPausedAction onIsPaused, Action invoke)
	{
		// invoke runs only after this wait, which is given onIsPaused.
		yield return WaitForSecondsReal.WaitForSeconds(this, seconds, onIsPaused);

		invoke();
	}
}
