/*
 * Holds the settings of one frame animation and plays it by rewriting a MeshFilter's quad each
 * time the frame index changes. Frame rectangles come from consecutive lines of a sheet guide
 * text. RecalculateCoords reads them whenever the frame count, start line, guide or sheet size
 * changes, and keeps them both in pixels and normalized to the sheet. PlayAnimation runs
 * GetEnumerator as a coroutine on a SpriteAnimator, which supplies the filter and the scaling
 * flag. A run counter lets a newer play end any older coroutine without a callback, while
 * StopAnimation ends the current one through the canceled flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Talvolor;
using UnityEngine;

[Serializable]
public class SpriteAnimation
{
  [SerializeField]
  private Positioning m_positioning;

  [SerializeField]
  private string m_name;

  [SerializeField]
  private int m_fps;

  [SerializeField]
  private int m_frames;

  [SerializeField]
  private string m_startFrom;

  [SerializeField]
  private bool m_loop;

  [SerializeField]
  private bool m_inverted;

  [SerializeField]
  private TextAsset m_animationSheetGuide;

  [SerializeField]
  private int m_sheetWidth;

  [SerializeField]
  private int m_sheetHeight;

  [SerializeField]
  private Action<string, bool> m_OnAnimationEnd;

  /// <summary>
  /// Frame rects normalized to 0..1 of the sheet, with y flipped for UV use; the three coords
  /// arrays are parallel and sized to the frame count.
  /// </summary>
  [SerializeField]
  private Rect[] coordsList;

  /// <summary>
  /// Frame rects in sheet pixels as written in the guide, with y counted from the top.
  /// </summary>
  [SerializeField]
  private Rect[] coordsRawList;

  [SerializeField]
  private bool[] coordsListRotated;

  /// <summary>
  /// started and canceled together give isPlaying; runs counts plays, so each coroutine can tell
  /// whether a newer play has replaced it.
  /// </summary>
  [SerializeField]
  private bool started;

  private bool canceled;

  private int runs;


  public SpriteAnimation() : this("animation")
  {

  }

  public SpriteAnimation(string name)
  {
    m_name = name;
    m_positioning = Positioning.LeftUp;
    started = false;
    canceled = false;

    m_fps = 30;
    m_frames = 1;
    m_startFrom = string.Empty;
    m_loop = false;
    m_inverted = false;
    m_animationSheetGuide = null;
    m_sheetWidth = 1;
    m_sheetHeight = 1;
    m_OnAnimationEnd = null;
  }

  public Positioning positioning
  {
    get { return m_positioning; }
    set
    {
      if (m_positioning == value) { return; }
      m_positioning = value;
    }
  }

  public string name
  {
    get { return m_name; }
    set
    {
      if (m_name == value) { return; }
      m_name = value;
    }
  }

  public int fps
  {
    get { return m_fps; }
    set
    {
      if (m_fps == value) { return; }
      m_fps = value;
    }
  }

  public int frames
  {
    get { return m_frames; }
    set
    {
      if (m_frames == value) { return; }
      m_frames = value;
      RecalculateCoords();
    }
  }

  public string startFrom
  {
    get { return m_startFrom; }
    set
    {
      if (m_startFrom == value) { return; }
      m_startFrom = value;
      RecalculateCoords();
    }
  }

  public bool loop
  {
    get { return m_loop; }
    set
    {
      if (m_loop == value) { return; }
      m_loop = value;
    }
  }

  public bool inverted
  {
    get { return m_inverted; }
    set
    {
      if (m_inverted == value) { return; }
      m_inverted = value;
    }
  }

  public TextAsset animationSheetGuide
  {
    get { return m_animationSheetGuide; }
    set
    {
      if (m_animationSheetGuide == value) { return; }
      m_animationSheetGuide = value;
      RecalculateCoords();
    }
  }

  public int sheetWidth
  {
    get { return m_sheetWidth; }
    set
    {
      if (m_sheetWidth == value) { return; }
      m_sheetWidth = value;
      RecalculateCoords();
    }
  }

  public int sheetHeight
  {
    get { return m_sheetHeight; }
    set
    {
      if (m_sheetHeight == value) { return; }
      m_sheetHeight = value;
      RecalculateCoords();
    }
  }

  public Action<string, bool> OnAnimationEnd
  {
    get { return m_OnAnimationEnd; }
    set { m_OnAnimationEnd = value; }
  }

  public bool isPlaying { get { return started && !canceled; } }

  
  //Public Functions:
  public void PlayAnimation(SpriteAnimator animator)
  {
    // Does not stop an older coroutine itself: the new coroutine increments runs, and the older
    // one sees the mismatch on its next step and exits.
    animator.StartCoroutine(GetEnumerator(animator));
  }

  public void StopAnimation()
  {
    // Only sets the cancel flag; the coroutine notices on its next frame, reports the end with
    // canceled true and then clears both flags.
    if (isPlaying)
    {
      canceled = true;
    }
  }


  //Private Functions:
  private IEnumerator GetEnumerator(SpriteAnimator animator)
  {
    // Capturing this run's number lets every later check tell an outdated coroutine apart from the
    // current one.
    int run = ++runs;
    started = true;
    canceled = false;
    while (!canceled && run == runs)
    {
      float delta = 0; int prevIndex = -1, currIndex = 0;
      if (!inverted)
      {
        while (delta < frames && !canceled && run == runs)
        {
          // delta counts frames as a float, so at 30 fps and 0.016 s per update it grows by 0.48
          // and frame 0 stays for three updates before index 1 appears; an fps of 0 never advances
          // past the first frame.
          currIndex = (int)delta;
          if (prevIndex != currIndex)
          {
            SetFrame(animator.filter, currIndex, animator.resScalable);
          }
          delta += fps * Time.deltaTime; prevIndex = currIndex; yield return null;
        }
      }
      else
      {
        // Starts at the last frame with prevIndex one above it, so the first pass always draws;
        // the cast truncates toward zero, so frame 0 stays until delta drops to -1 or below.
        delta = frames - 1; prevIndex = (int)delta + 1; currIndex = (int)delta;
        while ((int)delta >= 0 && !canceled && run == runs)
        {
          currIndex = (int)delta;
          if (prevIndex != currIndex)
          {
            SetFrame(animator.filter, currIndex, animator.resScalable);
          }
          delta -= fps * Time.deltaTime; prevIndex = currIndex; yield return null;
        }
      }
      // With loop set, each pass restarts delta from the first or last frame, and only a cancel or
      // a newer play ends the loop.
      if (!loop) { break; }
    }

    // An outdated coroutine leaves quietly, with no callback and no flag reset, since the flags
    // now belong to the newer run.
    if (run != runs) { yield break; }
    // The bool tells the listener whether the animation was stopped early rather than finishing.
    if (OnAnimationEnd != null) { OnAnimationEnd(name, canceled); }

    started = false;
    canceled = false;
  }

  private void SetFrame(MeshFilter filter, int frameIndex, bool scalable)
  {
    Mesh mesh = filter.mesh;
    Rect coordsRaw = GetCoordsRaw(frameIndex);
    // The frame's raw pixel size becomes the quad size, optionally converted by
    // Dream2DUI.OriginSizeToCurrent.
    Point size = new Point(coordsRaw.width, coordsRaw.height);
    if (scalable)
    {
      size = (Point)Dream2DUI.OriginSizeToCurrent(size);
    }
    Rect coords = GetCoords(frameIndex);
    bool coordsRotated = GetCoordsRotated(frameIndex);

    if (mesh == null) { mesh = filter.mesh = new Mesh(); }
    // The offset is computed from the size shown on screen, which for a rotated frame is the
    // stored size with width and height swapped.
    Vector2 offset = PositioningOffset(m_positioning, coordsRotated ? new Point(size.y, size.x) : size);
    if (!coordsRotated)
    {
      // Quad corners run top-left, top-right, bottom-left, bottom-right, growing right and
      // downward (negative y) from the offset; the UVs pair the same corners, with the top of the
      // region at coords.y plus height.
      mesh.vertices = new Vector3[] 
      { 
        new Vector3( offset.x         , offset.y           , 0), 
        new Vector3( size.x + offset.x, offset.y           , 0),
        new Vector3( offset.x         , -size.y + offset.y , 0), 
        new Vector3( size.x + offset.x, -size.y + offset.y , 0)
      };

      mesh.uv = new Vector2[] 
      { 
        new Vector2(coords.x, coords.y + coords.height), 
        new Vector2(coords.x + coords.width, coords.y + coords.height),
        new Vector2(coords.x, coords.y), 
        new Vector2(coords.x + coords.width, coords.y)
      };
    }
    else
    {
      // For rotated frames the quad is size.y wide and size.x tall, and the UV corners below are
      // shifted a quarter turn around the region, so the stored width and height trade places on
      // screen.
      mesh.vertices = new Vector3[] 
      { 
        new Vector3( offset.x         , offset.y          , 0), 
        new Vector3( size.y + offset.x, offset.y          , 0),
        new Vector3( offset.x         , -size.x + offset.y, 0), 
        new Vector3( size.y + offset.x, -size.x + offset.y, 0)
      };

      mesh.uv = new Vector2[] 
      { 
        new Vector2(coords.x + coords.width, coords.y), 
        new Vector2(coords.x + coords.width, coords.y + coords.height),
        new Vector2(coords.x, coords.y), 
        new Vector2(coords.x, coords.y + coords.height)
      };
    }

    // Triangles are set once on a fresh mesh; later frames keep four vertices, so the same indices
    // stay valid.
    if (mesh.triangles.Length == 0) { mesh.triangles = new int[] {0, 1, 2, 1, 3, 2}; }

    mesh.RecalculateNormals();
    mesh.RecalculateBounds();
  }


  //Specific Functions:
  public void AssignData(string name, Positioning positioning, int fps, int frames, string startFrom, bool loop, bool inverted, TextAsset animationSheetGuide)
  {
    // Writes the fields directly instead of through the property setters, so the coordinates are
    // recalculated only once, at the end; the sheet size is left as it was.
    m_name = name;
    m_positioning = positioning;
    m_fps = fps;
    m_frames = frames;
    m_startFrom = startFrom;
    m_loop = loop;
    m_inverted = inverted;
    m_animationSheetGuide = animationSheetGuide;

    RecalculateCoords();
  }

  public Rect GetCoords(int index)
  {
    // Before RecalculateCoords has run, these return an empty rect or false; after it, index must
    // be below the frame count used then.
    return coordsList != null ? coordsList[index] : new Rect();
  }

  public Rect GetCoordsRaw(int index) 
  {
    return coordsRawList != null ? coordsRawList[index] : new Rect();
  }

  public bool GetCoordsRotated(int index) 
  {
    return coordsListRotated != null ? coordsListRotated[index] : false;
  }

  public void RecalculateCoords()
  {
    // Without a guide, the previous arrays are kept.
    if (!m_animationSheetGuide) { return; }
    string[] lines = m_animationSheetGuide.text.Split(new char[] {'\n'});
    coordsRawList = new Rect[m_frames];
    coordsList = new Rect[m_frames];
    coordsListRotated = new bool[m_frames];

    int startFromIndex = 0;
    for (int i = 0; i < lines.Length; i++)
    {
      // The first line whose id matches startFrom becomes frame 0, and if none matches, frames
      // start at the first line; the following frame-count lines must come after it in the guide,
      // one per frame.
      if (Generic.GetId(lines[i]) == m_startFrom)
      {
        startFromIndex = i;
        break;
      }
    }

    for (int i = 0, j = startFromIndex; i < m_frames; i++, j++)
    {
      coordsRawList[i] = Generic.GetRect(lines[j]);
      coordsList[i].x = coordsRawList[i].x / sheetWidth;
      // Flips y into texture space: in a 256-high sheet, a frame at y 0 with height 64 gets y 0.75
      // and height 0.25, the top quarter of the sheet.
      coordsList[i].y = 1 - coordsRawList[i].height / sheetHeight - coordsRawList[i].y / sheetHeight;
      coordsList[i].width = coordsRawList[i].width / sheetWidth;
      coordsList[i].height = coordsRawList[i].height / sheetHeight;
      coordsListRotated[i] = Generic.GetRotated(lines[j]);
    }
  }

  public SpriteAnimation CopyTo(string name)
  {
    // The copy shares the coordinate arrays with this instance instead of cloning them, and starts
    // with no end callback and no running state.
    return new SpriteAnimation(name)
    {
      m_fps = this.m_fps,
      m_frames = this.m_frames,
      m_startFrom = this.m_startFrom,
      m_loop = this.m_loop,
      m_inverted = this.m_inverted,
      m_animationSheetGuide = this.m_animationSheetGuide,
      m_sheetWidth = this.m_sheetWidth,
      m_sheetHeight = this.m_sheetHeight,
      m_positioning = this.m_positioning,
      coordsList = this.coordsList,
      coordsRawList = this.coordsRawList,
      coordsListRotated = this.coordsListRotated
    };
  }

  public static Vector2 PositioningOffset(Positioning positioning, Point size)
  {
    // Returns the shift that puts the chosen pivot at the origin of a quad drawn from its top-left
    // corner downward; for 100 by 50 with MiddleCenter it returns (-50, 25), so the quad spans x
    // -50 to 50 and y 25 to -25. RightDown and any unlisted value fall to the default.
    switch (positioning)
    {
      case Positioning.LeftUp: return new Vector2(0, 0);
      case Positioning.LeftCenter: return new Vector2(0, size.y * 0.5f);
      case Positioning.LeftDown: return new Vector2(0, size.y);
      case Positioning.MiddleUp: return new Vector2(size.x * -0.5f, 0);
      case Positioning.MiddleCenter: return new Vector2(size.x * -0.5f, size.y * 0.5f);
      case Positioning.MiddleDown: return new Vector2(size.x * -0.5f, size.y);
      case Positioning.RightUp: return new Vector2(-size.x, 0);
      case Positioning.RightCenter: return new Vector2(-size.x, size.y * 0.5f);
      default: return new Vector2(-size.x, size.y);
    }
  }
}
