using UnityEngine;

/// <summary>
/// Holds the game's layers in LayerIDs order, the audio sources and the clips; loads one layer at a time.
/// </summary>
public class UILayerManager : MonoBehaviour
{
	private static UILayerManager instance;

	public UILayerContainer[] layers;
	public AudioSource[] audioSources;
	public AudioClip[] audioClips;

	private UILayerContainer loadedLayer;

	public static AudioSource[] AudioSources
	{
		get { return instance.audioSources; }
	}

	public static AudioClip[] AudioClips
	{
		get { return instance.audioClips; }
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		Dream2DUI.RecalculateCamera();
		LoadLayer((int)LayerIDs.MENU);
	}

	/// <summary>
	/// Unloads the loaded layer and loads the one with the given id.
	/// </summary>
	public static void LoadLayer(int id)
	{
		if (instance.loadedLayer != null)
		{
			instance.loadedLayer.Unload();
		}

		instance.loadedLayer = instance.layers[id];
		instance.loadedLayer.Load();
	}

	public static T GetLayer<T>() where T : UILayerContainer
	{
		for (int i = 0; i < instance.layers.Length; i++)
		{
			if (instance.layers[i] is T)
			{
				return (T)instance.layers[i];
			}
		}
		return null;
	}
}
