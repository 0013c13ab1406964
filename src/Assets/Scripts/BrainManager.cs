using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chain of brains linked by the finger in progress.
/// </summary>
public static class BrainManager
{
	public delegate int CollectPointsAction();
	public delegate void RemoveBrainAction(bool cancel);
	public delegate Transform GetBrainTransformAction();

	class LinkedBrain
	{
		public CollectPointsAction collect;
		public RemoveBrainAction remove;
		public GetBrainTransformAction getTransform;
	}

	static List<LinkedBrain> chain = new List<LinkedBrain>();

	/// <summary>
	/// A touch that began on a brain starts a chain; a brain the finger slides over joins it.
	/// </summary>
	public static void RegisterBrain(CollectPointsAction collect, RemoveBrainAction remove, GetBrainTransformAction getTransform, bool first, Action<Transform> onAdded)
	{
		if (first)
		{
			CancelLinking();
			chain.Add(new LinkedBrain { collect = collect, remove = remove, getTransform = getTransform });
			onAdded(null);
		}
		else
		{
			if (chain.Count == 0 || chain.Exists(b => b.remove.Equals(remove))) { return; }

			Transform previous = chain[chain.Count - 1].getTransform();
			chain.Add(new LinkedBrain { collect = collect, remove = remove, getTransform = getTransform });
			onAdded(previous);
		}

		if (chain.Count >= GameplayUILayer.Instance.Links)
		{
			int points = 0;
			for (int i = 0; i < chain.Count; i++)
			{
				points += chain[i].collect();
			}
			GameplayUILayer.Instance.AddPoints(points);

			LinkedBrain[] linked = chain.ToArray();
			chain.Clear();
			for (int i = 0; i < linked.Length; i++)
			{
				linked[i].remove(false);
			}
		}
	}

	/// <summary>
	/// The finger was lifted before the chain was complete.
	/// </summary>
	public static void CancelLinking()
	{
		LinkedBrain[] linked = chain.ToArray();
		chain.Clear();
		for (int i = 0; i < linked.Length; i++)
		{
			linked[i].remove(true);
		}
	}
}
