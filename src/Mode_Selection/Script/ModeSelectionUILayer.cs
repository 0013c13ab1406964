/*
 * Drives the mode selection screen. It builds its textures, buttons, text and windows from
 * serialized rectangles, positions them, and wires the buttons to handlers. The increase and
 * decrease buttons step an index over parallel arrays of timer lengths and link counts, and the
 * setters show only the texture for the current choice. Continue hands the chosen seconds, links
 * and their percentages to GameplayUILayer before loading that layer. The highest score lives in
 * scoreData, which is loaded from and saved to a file under persistentDataPath and updated through
 * SetPoints followed by CheckOverallPoints.
 */
using UnityEngine;
using Dream2D.UI.Core;

public class ModeSelectionUILayer : UILayerContainer {

	//Memory
	public SRectangle selectModeRect, secondsRect, linksRect;
	//Contents
	public SRectangle timer30SecRect, timer60SecRect, timer90SecRect, timer120SecRect, timer180SecRect;
	public SRectangle link1Rect, link2Rect, link3Rect;
	//Button
	public SRectangle backButtonRect, continueButtonRect, increaseButton1Rect, increaseButton2Rect, decreaseButton1Rect, decreaseButton2Rect;
	//Text
	public SRectangle pointsTextRect;
	//Windows
	public SRectangle textField1Rect, textField2Rect;

	/// <summary>
	/// timers[i] pairs with percSeconds[i], and links[i] pairs with percLinks[i]. All four are
	/// indexed by the selection modulo the array length.
	/// </summary>
	int[] timers = {30, 60, 90, 120, 180};
	int[] links = {2, 3, 4};
	float[] percSeconds = {0, 0.05f, 0.1f, 0.15f, 0.25f};
	float[] percLinks = {0, 0.2f, 0.35f};

	int m_selectedTimer;
	int selectedTimer {
		get { return m_selectedTimer; }
		set {
			if (m_selectedTimer == value) { return; }
			// Wraps downward: from 0, decrementing gives -1, which is stored as 5 + (-1) = 4, the
			// 180-second entry. Counting up is left unbounded and reduced by modulo, so 5 maps to
			// 30 seconds.
			if (value < 0) { value = timers.Length + value; }

			// Hides the old choice's texture before showing the new one. Timer textures sit at
			// indices 3 to 7.
			textures[(m_selectedTimer % timers.Length)+3].SetHide(true);
			m_selectedTimer = value;
			textures[(m_selectedTimer % timers.Length)+3].SetHide(false);
		}
	}
	int SelectedSeconds {
		get { return timers[m_selectedTimer % timers.Length]; }
	}
	float PercSeconds {
		get { return percSeconds[m_selectedTimer % timers.Length]; }
	}

	int m_selectedLink;
	int selectedLink {
		get { return m_selectedLink; }
		set {
			if (m_selectedLink == value) { return; }
			if (value < 0) { value = links.Length + value; }
			
			// Link textures sit at indices 8 to 10. The same hide-then-show swap applies, and the
			// same wrap turns -1 into 2.
			textures[(m_selectedLink % links.Length)+8].SetHide(true);
			m_selectedLink = value;
			textures[(m_selectedLink % links.Length)+8].SetHide(false);
		}
	}

	public int SelectedLinks {
		get { return links[m_selectedLink % links.Length]; }
	}
	float PercLinks {
		get {  return percLinks[m_selectedLink % links.Length]; }
	}

	//Points to be calculated later in game.
	ScoreSaveData scoreData;
	int m_tempPoints;

	public int points {
		get { return m_tempPoints; }
	}

	//================================
	// UILayerContainer Methods
	//================================
	protected override void OnLayerLoaded ()
	{
		//Last resort to display scene with its ratio
		Camera.main.orthographicSize = Dream2DUI.uiCamera.orthographicSize;

		//textures doesn't have scaled sections on itself
		textures[0].CreateInstance(selectModeRect);
		textures[1].CreateInstance(secondsRect);
		textures[2].CreateInstance(linksRect);
		textures[3].CreateInstance(timer30SecRect);
		textures[4].CreateInstance(timer60SecRect);
		textures[5].CreateInstance(timer90SecRect);
		textures[6].CreateInstance(timer120SecRect);
		textures[7].CreateInstance(timer180SecRect);
		textures[8].CreateInstance(link1Rect);
		textures[9].CreateInstance(link2Rect);
		textures[10].CreateInstance(link3Rect);

		//Buttons have empty scaled section
		buttons[0].CreateInstance(backButtonRect);
		buttons[1].CreateInstance(continueButtonRect);
		buttons[2].CreateInstance(increaseButton1Rect);
		buttons[3].CreateInstance(increaseButton2Rect);
		buttons[4].CreateInstance(decreaseButton1Rect);
		buttons[5].CreateInstance(decreaseButton2Rect);

		//Texts have empty scaled section
		texts[0].CreateInstance(pointsTextRect);

		//Windows have no content
		windows[0].CreateInstance(textField1Rect);
		windows[1].CreateInstance(textField2Rect);

		//Instantiating Background
		InstantiatePrefab(0);

		//Positioning all textures relatively to textField1Rect
		float maxHalfWidth = textField1Rect.width * 0.5f;
		float maxHalfHeight = textField1Rect.height * 0.5f;
		for (int i=3; i<textures.Length; i++)
		{
			// Example: with textField1Rect 200 by 60 and a 100 by 40 texture, the position is (100
			// + 1 - 50, 30 - 1 - 20) = (51, 9). Link textures 8 to 10 also use textField1Rect's
			// size.
			textures[i].position = new Point(maxHalfWidth + 1f - textures[i].size.x * 0.5f, maxHalfHeight - 1f - textures[i].size.y * 0.5f);
		}

		//Positioning first 3 textures relatively to origin //memory and contents textures
		textures[0].position = new Point(Dream2DUI.originResolution.x*0.5f - selectModeRect.width*0.5f, selectModeRect.y);

		//Set default display
		textures[3].SetHide(false);
		// The visible pair, textures 3 and 8, matches index 0, which is set for both selections
		// further down.
		textures[4].SetHide(true); 
		textures[5].SetHide(true); 
		textures[6].SetHide(true); 
		textures[7].SetHide(true); 
		textures[8].SetHide(false); 
		textures[9].SetHide(true); 
		textures[10].SetHide(true);

		//Setting up buttons
		buttons[0].atlasPart = "button-back-normal";
		buttons[0].onPressedLeft = OnBackButton;

		buttons[1].atlasPart = "button-next-normal";
		buttons[1].onPressedLeft = OnContinueButton;

		buttons[2].atlasPart = "button-increase-normal";
		buttons[2].onPressedLeft = OnIncreaseButton;
		// Ids 2 to 5 equal the array indices. The shared increase and decrease handlers use them
		// both to pick the button and to tell the timer from the link.
		buttons[2].id = 2;
		buttons[3].atlasPart = "button-increase-normal";
		buttons[3].onPressedLeft = OnIncreaseButton;
		buttons[3].id = 3;

		buttons[4].atlasPart = "button-decrease-normal";
		buttons[4].onPressedLeft = OnDecreaseButton;
		buttons[4].id = 4;
		buttons[5].atlasPart = "button-decrease-normal";
		buttons[5].onPressedLeft = OnDecreaseButton;
		buttons[5].id = 5;

		//Loading scores
		LoadScore();
		m_tempPoints = 0;

		//Setting texts
		texts[0].text = "Highest: " + scoreData.score.ToString();

		//Window histories
		windows[0].AddElements(new Dream2DElement[] { textures[3], textures[4], textures[5], textures[6], textures[7] });
		windows[1].AddElements(new Dream2DElement[] { textures[8], textures[9], textures[10] });

		//Enlarging if aspect ratio is less than 3:2
		instantiatedObjects[0].transform.localScale *= Dream2DUI.highestProportion;

		//Initialize important stuff
		m_selectedTimer = 0;
		// Set on the backing fields, so the setters' hide and show logic does not run. The default
		// visibility set above must already agree with index 0.
		m_selectedLink = 0;

		if (!AudioClipIsPlaying(0, 0))
		{
			// Audio starts only when it is not already playing, so returning to this layer does
			// not restart it.
			PlayAudio(0, 0, true);
		}
	}

	protected override void OnLayerUnloaded()
	{
		UnloadAll();
	}

	//Back to previous menu by pressing escape key
	void Update()
	{
		// Escape is acted on only while this layer is active.
		if (!Active) { return; } //Important to have.

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			UILayerManager.LoadLayer((int)LayerIDs.MENU);
		}
	}

	//================================
	// Methods
	//================================
	void OnBackButton (int id)
	{
		buttons[0].atlasPart = "button-back-active";
		// The sprite switches to its active state at once. The delayed callback restores it and
		// then changes layer.
		ButtonDelay(()=> 
		            {
			buttons[0].atlasPart = "button-back-normal";
			UILayerManager.LoadLayer((int)LayerIDs.MENU);
		});
	}

	void OnContinueButton (int id)
	{
		buttons[1].atlasPart = "button-next-active";
		ButtonDelay(()=> 
		            {
			buttons[1].atlasPart = "button-next-normal";
			// The mode is set on the gameplay layer before that layer is loaded.
			UILayerManager.GetLayer<GameplayUILayer>().SetMode(SelectedSeconds, SelectedLinks, PercSeconds, PercLinks);
			UILayerManager.LoadLayer((int)LayerIDs.GAMEPLAY);
		});
	}

	void OnIncreaseButton (int id)
	{
		buttons[id].atlasPart = "button-increase-active";
		ButtonDelay(0.15f, ()=>
		            {
			buttons[id].atlasPart = "button-increase-normal";

			if (id == 2) {
				selectedTimer++;
			} else {
				selectedLink++;
			}
		});
	}

	void OnDecreaseButton (int id)
	{
		buttons[id].atlasPart = "button-decrease-active";
		ButtonDelay(0.15f, ()=>
		            {
			buttons[id].atlasPart = "button-decrease-normal";

			if (id == 4) {
				// A decrement from 0 relies on the setter's wrap to reach the last entry.
				selectedTimer--;
			} else {
				selectedLink--;
			}
		});
	}
	
	/// <summary>
	/// Set the point for current game.
	/// </summary>
	/// <param name="points">Points.</param>
	public void SetPoints (int points)
	{
		m_tempPoints = points;
	}

	/// <summary>
	/// Check the best score of the current game in the last play through all games. Score to be set later in game.
	/// </summary>
	public void CheckOverallPoints ()
	{
		// Only a strictly higher score is written; an equal score causes no save.
		if (m_tempPoints > scoreData.score)
		{
			scoreData.score = m_tempPoints;
			SaveScore();
		}
	}

	//Save highest score to file
	void SaveScore ()
	{
		Talvolor.SaveSystem.Save(Application.persistentDataPath + "/dbr.gof", scoreData);
	}

	//Load highest score to file
	int LoadScore ()
	{
		scoreData = Talvolor.SaveSystem.Load<ScoreSaveData>(Application.persistentDataPath + "/dbr.gof");
		if (scoreData == null)
		{
			// When Load returns null, a zero score is created and written to the file at once.
			scoreData = new ScoreSaveData(0);
			Talvolor.SaveSystem.Save(Application.persistentDataPath + "/dbr.gof", scoreData);
			return scoreData.score;
		}
		// When the file exists it is read twice: once into scoreData and again for the returned
		// score.
		return Talvolor.SaveSystem.Load<ScoreSaveData>(Application.persistentDataPath + "/dbr.gof").score;
	}
}

/// <summary>
/// Used for file saving to save highest score.
/// </summary>
[System.Serializable]
public class ScoreSaveData
{
	[SerializeField]
	private int m_score;

	public ScoreSaveData ()
		: this(0)
	{}

	public ScoreSaveData (int score)
	{
		m_score = score;
	}

	public int score {
		get { return m_score; }
		set {
			if (m_score == value) { return; }
			m_score = value;
		}
	}
}
