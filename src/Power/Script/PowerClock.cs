/*
 * Clock power-up: tapping adds 20 points. When slow time is not already on, it sets Time.timeScale
 * to 0.2 and plays audio; after a 5-second wait it restores the scale, clears the flag, stops the
 * audio and destroys itself. When slow time is already on, it only destroys itself after a
 * 1-second wait. Until tapped, its model pulses between full and 70% scale.
 */
using UnityEngine;
using System.Collections;
using Talvolor;

public class PowerClock : Power {

	void Start ()
	{
		base.Start();
		sprite = model.GetComponent<SpriteSingle>();

		animationSpeed = 1.5f;

		StartCoroutine(UpdateRoutine());
		StartCoroutine(Animation());
	}

	public override void Trigger ()
	{
		if (triggered) { return; }

		GameplayUILayer.Instance.AddPoints(20);

		if (GameplayUILayer.Instance.slowTimeActive)
		{
			InvokeAction(1, GameplayUILayer.IsPaused, ()=>
			             {
				
				DestroyObject();
			});
		}
		else
		{
			GameplayUILayer.Instance.slowTimeActive = true;
			Time.timeScale = 0.2f;

			GameplayUILayer.Instance.PlayAudio(3, 2, true);

			InvokeAction(5, GameplayUILayer.IsPaused, ()=>
			{
				Time.timeScale = 1;
				
				GameplayUILayer.Instance.slowTimeActive = false;
				
				GameplayUILayer.Instance.StopAudio(3);
				
				DestroyObject();
			});
		}

		// Runs after the waits are scheduled. base.Trigger sets triggered, which makes later calls
		// return at the top.
		base.Trigger();
	}
	
	IEnumerator Animation ()
	{
		modelScale = model.localScale;
		Vector3 targetScale = modelScale * 0.7f;

		while (animate)
		{
			float delta = 0;
			currAnimAcceleration = 0;

			model.localScale = modelScale;

			while (delta < 1 && animate)
			{
				model.localScale = Vector3.Lerp(modelScale, targetScale, Mathf.Min(1, delta));
				// animAcceleration is never set here, so each half pulse takes about 1 / 1.5 ≈
				// 0.67 seconds of scaled time. That is five times longer in real time while
				// timeScale is 0.2.
				delta += (animationSpeed + currAnimAcceleration) * Time.deltaTime;
				currAnimAcceleration += animAcceleration * Time.deltaTime;
				
				if (!animate)
					break;
				
				yield return null;
			}
			
			delta = 0;
			currAnimAcceleration = 0;
			
			model.localScale = targetScale;

			while (delta < 1 && animate)
			{
				model.localScale = Vector3.Lerp(targetScale, modelScale, Mathf.Min(1, delta));
				delta += (animationSpeed + currAnimAcceleration) * Time.deltaTime;
				currAnimAcceleration += animAcceleration * Time.deltaTime;
				
				if (!animate)
					break;
				
				yield return null;
			}
		}
	}
}
