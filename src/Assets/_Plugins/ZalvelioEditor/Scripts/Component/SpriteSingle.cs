/*
 * Draws one named region of a sprite sheet on this object's mesh as a single quad.
 * RecalculateCoords finds the guide line whose id equals partName, normalizes its rect against the
 * size of the material's main texture, then calls SetFrame to rebuild the vertices and UVs. This
 * runs at Start and again whenever positioning, partName or the guide changes through its
 * property, which keeps the mesh in step with those fields.
 */
using Talvolor;
using UnityEngine;

public class SpriteSingle : MonoBehaviour
{
  [SerializeField]
  private bool resolutionScalable;

  [SerializeField]
  private Positioning m_positioning;

  /// <summary>
  /// Not serialized; filled on first use of filter.
  /// </summary>
  private MeshFilter m_filter;

  [SerializeField]
  private string m_partName;

  [SerializeField]
  private TextAsset m_animationSheetGuide;

  private Rect coords, coordsRaw;

  private bool coordsRotated;


  public Positioning positioning
  {
    get { return m_positioning; }
    set
    {
      if (m_positioning == value) { return; }
      m_positioning = value;
      RecalculateCoords();
    }
  }

  public MeshFilter filter
  {
    get
    {
      if (m_filter == null) { m_filter = GetComponent<MeshFilter>(); }
      return m_filter;
    }
  }

  public string partName
  {
    get { return m_partName; }
    set
    {
      if (m_partName == value) { return; }
      m_partName = value;
      RecalculateCoords();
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

  /// <summary>
  /// The sheet size is read from the material's main texture, so the renderer needs a material with
  /// one assigned before coordinates are computed.
  /// </summary>
  public int sheetWidth { get { return renderer.sharedMaterial.mainTexture.width; } }

  public int sheetHeight { get { return renderer.sharedMaterial.mainTexture.height; } }


  //Unity directives:
  private void Start()
  {
    RecalculateCoords();
  }


  //Specific Functions:
  private void SetFrame()
  {
    Mesh mesh = filter.mesh;
    if (mesh == null)
    {
      // filter has already filled m_filter, so assigning through it sets the new mesh on the same
      // component.
      mesh = m_filter.mesh = new Mesh();
    }
    Point size = new Point(coordsRaw.width, coordsRaw.height);
    if (resolutionScalable)
    {
      size = (Point)Dream2DUI.OriginSizeToCurrent(size);
    }

    // The pivot offset uses the size shown on screen, with width and height swapped for rotated
    // parts, as SpriteAnimation.SetFrame does.
    Vector2 offset = SpriteAnimation.PositioningOffset(m_positioning, coordsRotated ? new Point(size.y, size.x) : size);
    if (!coordsRotated)
    {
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
    // Vertices are assigned before triangles because Unity checks triangle indices against the
    // current vertex count; the quad is the two triangles 0-1-2 and 1-3-2.
    mesh.triangles = new int[] {0, 1, 2, 1, 3, 2};

    mesh.RecalculateNormals();
    mesh.RecalculateBounds();
  }

  private void RecalculateCoords()
  {
    // Without a guide nothing changes, and the mesh keeps whatever it already held.
    if (!m_animationSheetGuide) { return; }
    string[] lines = m_animationSheetGuide.text.Split(new char[] {'\n'});
    int index = -1;
    for (int i = 0; i < lines.Length; i++)
    {
      if (Generic.GetId(lines[i]) == m_partName)
      {
        index = i;
        break;
      }
    }

    // A missing id logs an error and leaves the coords and the mesh as they were.
    if (index == -1) 
    {
      Debug.LogError("Error: The frame with the given id [" + m_partName + "] could not be found in the atlas guide."); 
      return; 
    }

    float mainWidth = sheetWidth, mainHeight = sheetHeight;
    coordsRaw = Generic.GetRect(lines[index]);
    coords.x = coordsRaw.x / mainWidth;
    // y is flipped into texture space: in a 512 by 512 sheet, a 32 by 32 part at (64, 128) maps to
    // x 0.125 and y 0.6875, with width and height 0.0625.
    coords.y = 1 - coordsRaw.height / mainHeight - coordsRaw.y / mainHeight;
    coords.width = coordsRaw.width / mainWidth;
    coords.height = coordsRaw.height / mainHeight;
    coordsRotated = Generic.GetRotated(lines[index]);

    SetFrame();
  }
}
