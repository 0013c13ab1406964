/*
 * Base for each screen of the game. UILayerManager calls Load and Unload, which set Active and
 * then run the subclass's hooks. Subclasses build elements from the inspector arrays, and the
 * prefabs they instantiate are tracked so that UnloadAll can destroy both. Button handlers defer
 * their action through a coroutine, and the audio helpers use the manager's shared sources and
 * clips by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Talvolor;
using UnityEngine;

/// <summary>
/// A screen of the game: its UI elements and prefabs, loaded and unloaded by the UILayerManager.
/// </summary>
public abstract class UILayerContainer : MonoBehaviour
{
	//Elements
	public Dream2DTexture[] textures;
	public Dream2DButton[] buttons;
	public Dream2DText[] texts;
	public Dream2DWindow[] windows;
	public Dream2DGroup[] groups;

	//Objects
	public GameObject[] prefabs;
	protected List<GameObject> instantiatedObjects = new List<GameObject>();

	private bool m_active;

	public bool Active
	{
		get { return m_active; }
	}

	//================================
	// Layer Methods
	//================================
	protected abstract void OnLayerLoaded();

	protected abstract void OnLayerUnloaded();

	public void Load()
	{
		// The flag is set before the hook, so OnLayerLoaded and anything it calls already see
		// Active as true.
		m_active = true;
		OnLayerLoaded();
	}

	public void Unload()
	{
		m_active = false;
		OnLayerUnloaded();
	}

	protected void InstantiatePrefab(int index)
	{
		instantiatedObjects.Add(Instantiate(prefabs[index]) as GameObject);
	}

	protected void UnloadAll()
	{
		DestroyInstances(textures);
		DestroyInstances(buttons);
		DestroyInstances(texts);
		DestroyInstances(windows);
		DestroyInstances(groups);

		for (int i = 0; i < instantiatedObjects.Count; i++)
		{
			Destroy(instantiatedObjects[i]);
		}
		instantiatedObjects.Clear();
	}

	void DestroyInstances(Dream2DElement[] elements)
	{
		// A layer that has no array of a kind, such as no windows, skips it rather than throwing.
		if (elements == null) { return; }

		for (int i = 0; i < elements.Length; i++)
		{
			elements[i].DestroyInstance();
		}
	}

	//================================
	// Buttons
	//================================
	protected void ButtonDelay(Action action)
	{
		ButtonDelay(0.15f, action);
	}

	protected void ButtonDelay(float seconds, Action action)
	{
		StartCoroutine(Internal_ButtonDelay(seconds, action));
	}

	/// <summary>
	/// The action runs on a later frame, after the wait; if the layer's game object is deactivated
	/// or destroyed first, the coroutine stops and the action never runs.
	/// </summary>
	IEnumerator Internal_ButtonDelay(float seconds, Action action)
	{
		yield return WaitForSecondsReal.WaitForSeconds(this, seconds);

		action();
	}

	//================================
	// Audio
	//================================
	public void PlayAudio(int source, int clip, bool loop)
	{
		AudioSource audioSource = UILayerManager.AudioSources[source];
		audioSource.clip = UILayerManager.AudioClips[clip];
		audioSource.loop = loop;
		audioSource.Play();
	}

	public void StopAudio(int source)
	{
		UILayerManager.AudioSources[source].Stop();
	}

	protected bool AudioClipIsPlaying(int source, int clip)
	{
		AudioSource audioSource = UILayerManager.AudioSources[source];
		// True only while that source plays that very clip; a different clip on the same source
		// gives false.
		return audioSource.isPlaying && audioSource.clip == UILayerManager.AudioClips[clip];
	}
}
