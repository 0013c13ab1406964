/*
 * Dynamite power-up: tapping adds 50 points and destroys it after a 1-second wait. If its
 * inherited destroy timer runs out while untapped, timeout is set, and OnDisable then plays audio
 * and ends the game.
 */
using UnityEngine;
using System.Collections;
using Talvolor;

public class PowerDynamite : Power {

	void Start ()
	{
		base.Start();
		sprite = model.GetComponent<SpriteSingle>();
		
		animationSpeed = 1.3f;
		animAcceleration = 0.5f;

		StartCoroutine(UpdateRoutine());
		StartCoroutine(Animation());
	}

	void OnDisable ()
	{
		// Tapping cancels the inherited timer before it finishes, so timeout stays false and no
		// game over follows.
		if (timeout)
		{
			Debug.Log("BOOM");

			GameplayUILayer.Instance.PlayAudio(1, 3, false);

			GameplayUILayer.Instance.GameOver(false);
		}
	}

	public override void Trigger ()
	{
		if (triggered) { return; }

		GameplayUILayer.Instance.AddPoints(50);

		InvokeAction(1, GameplayUILayer.IsPaused, ()=>
		{
			DestroyObject();
		});
		base.Trigger();
	}

	IEnumerator Animation ()
	{
		modelScale = model.localScale;
		Vector3 targetScale = modelScale * 0.5f;

		currAnimAcceleration = 0;

		while (animate)
		{
			float delta = 0;

			model.localScale = modelScale;

			while (delta < 1 && animate)
			{
				model.localScale = Vector3.Lerp(modelScale, targetScale, Mathf.Min(1, delta));
				delta += (animationSpeed + currAnimAcceleration) * Time.deltaTime;
				// Acceleration is not reset between pulses, so they quicken: after 2 seconds the
				// rate is 1.3 + 1.0 = 2.3 per second.
				currAnimAcceleration += animAcceleration * Time.deltaTime;
				
				if (!animate)
					break;
				
				yield return null;
			}
		}
	}
}
