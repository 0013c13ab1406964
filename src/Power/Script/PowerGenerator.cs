/*
 * Generator power-up: tapping plays audio, then after a 1-second wait sets generatorActive back to
 * true, which re-enables taps on every power-up, and destroys itself. Until then its model shrinks
 * from full to half scale, each pass taking 2.5 seconds at speed 0.4.
 */
using UnityEngine;
using System.Collections;
using Talvolor;

public class PowerGenerator : Power {

	void Start ()
	{
		base.Start();
		sprite = model.GetComponent<SpriteSingle>();
		
		animationSpeed = 0.4f;

		StartCoroutine(UpdateRoutine());
		StartCoroutine(Animation());
	}

	public override void Trigger ()
	{
		if (triggered) { return; }

		GameplayUILayer.Instance.PlayAudio(1, 4, false);

		InvokeAction(1f, GameplayUILayer.IsPaused, ()=>
		{
			GameplayUILayer.Instance.generatorActive = true;
			DestroyObject();
		});
		
		base.Trigger();
	}
	
	IEnumerator Animation ()
	{
		modelScale = model.localScale;
		Vector3 targetScale = modelScale * 0.5f;
		
		while (animate)
		{
			float delta = 0;
			currAnimAcceleration = 0;
			
			model.localScale = modelScale;
			
			while (delta < 1 && animate)
			{
				model.localScale = Vector3.Lerp(modelScale, targetScale, Mathf.Min(1, delta));
				delta += (animationSpeed + currAnimAcceleration) * Time.deltaTime;
				currAnimAcceleration += animAcceleration * Time.deltaTime;
				
				if (!animate)
					break;
				
				yield return null;
			}
		}
	}
}
