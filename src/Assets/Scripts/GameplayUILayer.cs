using UnityEngine;

/// <summary>
/// The round itself: the spawner, the clock, the points and the powers' state.
/// </summary>
public class GameplayUILayer : UILayerContainer
{
	public static GameplayUILayer Instance;

	//Text Rects
	public SRectangle pointsTextRect;
	public SRectangle timeTextRect;

	//Powers
	public bool generatorActive;
	public bool slowTimeActive;
	public int linksActive;

	//Mode
	int seconds;
	int links;
	float percSeconds;
	float percLinks;

	//Round
	int m_points;
	float m_secondsLeft;
	bool gameOver;
	bool paused;
	float pausedTimeScale;

	public int Links
	{
		get { return links; }
	}

	public int points
	{
		get { return m_points; }
	}

	public float secondsLeft
	{
		get { return m_secondsLeft; }
	}

	void Awake()
	{
		Instance = this;
	}

	public static bool IsPaused()
	{
		// No instance, an inactive layer and a finished round all count as paused, not only the
		// Escape pause.
		return Instance == null || !Instance.Active || Instance.gameOver || Instance.paused;
	}

	public void SetMode(int seconds, int links, float percSeconds, float percLinks)
	{
		this.seconds = seconds;
		this.links = links;
		this.percSeconds = percSeconds;
		this.percLinks = percLinks;
	}

	//================================
	// UILayerContainer Methods
	//================================
	protected override void OnLayerLoaded()
	{
		m_points = 0;
		m_secondsLeft = seconds;
		generatorActive = false;
		slowTimeActive = false;
		// Time.timeScale is global, so a round that ended paused or at another scale would
		// otherwise carry it over.
		Time.timeScale = 1;
		linksActive = 0;
		gameOver = false;
		paused = false;

		texts[0].CreateInstance(pointsTextRect);
		texts[1].CreateInstance(timeTextRect);

		//Spawner with its table
		InstantiatePrefab(0);

		ShowPoints();
		ShowTime();
	}

	protected override void OnLayerUnloaded()
	{
		// Leaving while paused would otherwise keep the whole game at a time scale of 0.
		Time.timeScale = 1;
		StopAudio(3);
		UnloadAll();
	}

	void Update()
	{
		if (!Active || gameOver) { return; }

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			paused = !paused;
			if (paused)
			{
				// Kept so unpausing restores the scale that was running, not always 1.
				pausedTimeScale = Time.timeScale;
				Time.timeScale = 0;
			}
			else
			{
				Time.timeScale = pausedTimeScale;
			}
		}

		if (paused) { return; }

		// Scaled time, so any change to Time.timeScale changes how fast the clock runs down.
		m_secondsLeft -= Time.deltaTime;
		if (m_secondsLeft <= 0)
		{
			m_secondsLeft = 0;
			GameOver(true);
		}
		ShowTime();
	}

	//================================
	// Methods
	//================================
	public void AddPoints(int points)
	{
		m_points += points;
		ShowPoints();
	}

	/// <summary>
	/// Ends the round: when the time ran out the points and the mode's bonus go to the high score.
	/// </summary>
	public void GameOver(bool timeUp)
	{
		// Only the first call counts; later calls do nothing.
		if (gameOver) { return; }
		gameOver = true;

		if (timeUp)
		{
			ModeSelectionUILayer modeSelection = UILayerManager.GetLayer<ModeSelectionUILayer>();
			// The bonus is truncated: 200 points with percSeconds 0.1 and percLinks 0.05 give 200
			// + 30 = 230.
			modeSelection.SetPoints(m_points + (int)(m_points * (percSeconds + percLinks)));
			modeSelection.CheckOverallPoints();
		}

		ButtonDelay(1f, delegate
		{
			UILayerManager.LoadLayer((int)LayerIDs.MODE_SELECTION);
		});
	}

	void ShowPoints()
	{
		texts[0].text = "Points: " + m_points;
	}

	void ShowTime()
	{
		// Rounded up, so 0.2 seconds left shows as 1 and 0 shows only once time is out.
		texts[1].text = "Time: " + Mathf.CeilToInt(m_secondsLeft);
	}
}
