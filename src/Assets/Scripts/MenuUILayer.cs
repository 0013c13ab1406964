/*
 * The main menu places two buttons from inspector rectangles when it loads and wires their
 * presses. A press shows that button's active sprite, then after the short button delay restores
 * it and switches to the mode-selection or info layer.
 */
using UnityEngine;

public class MenuUILayer : UILayerContainer
{
	//Buttons Rects
	public SRectangle playButtonRect;
	public SRectangle infoButtonRect;

	protected override void OnLayerLoaded()
	{
		// buttons[0] is play and buttons[1] is info, so the array needs at least two entries.
		buttons[0].CreateInstance(playButtonRect);
		buttons[1].CreateInstance(infoButtonRect);

		buttons[0].onPressedLeft = OnPlayButton;
		buttons[1].onPressedLeft = OnInfoButton;
	}

	protected override void OnLayerUnloaded()
	{
		UnloadAll();
	}

	void OnPlayButton(int id)
	{
		buttons[0].atlasPart = "button-play-active";
		ButtonDelay(delegate
		{
			buttons[0].atlasPart = "button-play-normal";
			UILayerManager.LoadLayer((int)LayerIDs.MODE_SELECTION);
		});
	}

	void OnInfoButton(int id)
	{
		buttons[1].atlasPart = "button-info-active";
		ButtonDelay(delegate
		{
			buttons[1].atlasPart = "button-info-normal";
			UILayerManager.LoadLayer((int)LayerIDs.INFO);
		});
	}
}
