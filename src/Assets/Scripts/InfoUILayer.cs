/*
 * Runs the info screen: a credits texture that scrolls in a loop and a paged tutorial with back,
 * previous and next buttons. OnLayerLoaded builds every element, centres the tutorial and group
 * horizontally and scales the prefab to the screen. Update then scrolls the credits on each active
 * frame and maps Escape to the back button. The page buttons share currentTut, swap their atlas
 * part to the pressed look, and after ButtonDelay change the page and show or hide the other
 * button so the index stays inside tutorialTextures.
 */
using UnityEngine;

public class InfoUILayer : UILayerContainer 
{
	//Credits
	public int creditsInitialYPosition;
	public int creditsTargetYPosition;
	private float currentY;
	public float creditsSpeed = 1f;
	private float internal_creditsSpeed;
	
	//Tutorial
	public SRectangle tutorialRect;
	private int currentTut;
	public Material tutorialMaterial;
	public Texture2D[] tutorialTextures;
	
	//Texture Rects
	public SRectangle creditsTextureRect;
	
	//Buttons Rects
	public SRectangle backButtonRect;
	public SRectangle prevButtonRect;
	public SRectangle nextButtonRect;
	
	//Groups Rects
	public SRectangle groupRect;
	
	protected override void OnLayerLoaded()
	{
		textures[(int)TextureIDs.CREDITS].CreateInstance(creditsTextureRect);
		textures[(int)TextureIDs.TUTORIAL].CreateInstance(tutorialRect);
		
		buttons[(int)ButtonsIDs.BACK].CreateInstance(backButtonRect);
		buttons[(int)ButtonsIDs.PREVIOUS].CreateInstance(prevButtonRect);
		buttons[(int)ButtonsIDs.NEXT].CreateInstance(nextButtonRect);
		
		groups[(int)GroupIDs.GENERIC].CreateInstance(groupRect);
		
		//OBJECTS
		InstantiatePrefab(0);

		// Centres the tutorial: half the origin width minus half the rect width, so a 1024-wide
		// origin and a 600-wide rect give x 212.
		textures[(int)TextureIDs.TUTORIAL].position = new Point(Dream2DUI.originResolution.x * 0.5f - tutorialRect.width * 0.5f, tutorialRect.y);
		
		buttons[(int)ButtonsIDs.BACK].onPressedLeft = OnBackButton;
		buttons[(int)ButtonsIDs.PREVIOUS].onPressedLeft = OnPreviousButton;
		// Previous starts hidden because page 0 is shown first.
		buttons[(int)ButtonsIDs.PREVIOUS].SetHide(true);
		buttons[(int)ButtonsIDs.NEXT].onPressedLeft = OnNextButton;

		groups[(int)GroupIDs.GENERIC].AddElement(textures[(int)TextureIDs.CREDITS]);
		
		var position = groups[(int)GroupIDs.GENERIC].position;
		position.x = (int)(Dream2DUI.originResolution.x * 0.5f - groupRect.width * 0.5f);
			
		groupRect.x = position.x;
		groups[(int)GroupIDs.GENERIC].position = position;
		
		var proportion = Dream2DUI.highestProportion;
		instantiatedObjects[0].transform.localScale = new Vector3(Dream2DUI.originResolution.x * proportion, Dream2DUI.originResolution.y * proportion, 1);
		
		this.currentTut = 0;
		this.tutorialMaterial.mainTexture = this.tutorialTextures[currentTut];
		
		ResetCreditsPosition(creditsInitialYPosition);
		// Speed is scaled by the lowest screen proportion, so the scroll rate follows the display
		// size.
		internal_creditsSpeed = Dream2DUI.lowestProportion * creditsSpeed;
	}

	protected override void OnLayerUnloaded()
	{
		this.UnloadAll();
	}
	
	protected void Update()
	{
		if(!Active)
			return;
		
		UpdateCredits();
		
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnBackButton(0);
		}
	}
	
	void OnBackButton(int id)
	{
		base.buttons[(int)ButtonsIDs.BACK].atlasPart = "button-back-active";
		base.ButtonDelay(delegate
		{
			base.buttons[(int)ButtonsIDs.BACK].atlasPart = "button-back-normal";
			UILayerManager.LoadLayer((int)LayerIDs.MENU);
		});
	}
	
	void OnPreviousButton(int id)
	{
		base.buttons[(int)ButtonsIDs.PREVIOUS].atlasPart = "button-back-active";
		base.ButtonDelay(delegate
		{
			currentTut--;
			this.tutorialMaterial.mainTexture = this.tutorialTextures[currentTut];
			base.buttons[(int)ButtonsIDs.PREVIOUS].atlasPart = "button-back-normal";
			
			// Stepping back from the last page shows Next again; reaching page 0 hides Previous.
			if (base.buttons[(int)ButtonsIDs.NEXT].hidden)
			{
				base.buttons[(int)ButtonsIDs.NEXT].SetHide(false);
			}
			
			if (currentTut == 0)
			{
				base.buttons[(int)ButtonsIDs.PREVIOUS].SetHide(true);
			}
		});	
	}
	
	void OnNextButton(int id)
	{
		base.buttons[(int)ButtonsIDs.NEXT].atlasPart = "button-next-active";
		base.ButtonDelay(delegate
		{
			currentTut++;
			this.tutorialMaterial.mainTexture = this.tutorialTextures[currentTut];
			base.buttons[(int)ButtonsIDs.NEXT].atlasPart = "button-next-normal";
			
			if (base.buttons[(int)ButtonsIDs.PREVIOUS].hidden)
			{
				base.buttons[(int)ButtonsIDs.PREVIOUS].SetHide(false);
			}
			
			if (currentTut == this.tutorialTextures.Length - 1)
			{
				base.buttons[(int)ButtonsIDs.NEXT].SetHide(true);
			}
		});
	}
	
	public void UpdateCredits()
	{
		// currentY falls by internal_creditsSpeed per second, and the rect takes its truncated
		// int. With start 600, target -400 and speed 50, the texture wraps back to 600 after about
		// 20 seconds.
		currentY -= internal_creditsSpeed * Time.deltaTime;
		creditsTextureRect.y = (int)currentY;
		
		// The reset takes effect next frame; this frame still places the texture at or below the
		// target.
		if (creditsTextureRect.y <= creditsTargetYPosition)
		{
			ResetCreditsPosition(creditsInitialYPosition);
		}
		
		textures[(int)TextureIDs.CREDITS].position = creditsTextureRect;
	}
	
	public void ResetCreditsPosition(float resetPosition)
	{
		this.currentY = resetPosition;
	}
}
