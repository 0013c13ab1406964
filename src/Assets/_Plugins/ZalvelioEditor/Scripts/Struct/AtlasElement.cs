/*
 * Holds one atlas part: its source texture, an axis-swapped copy of it, a name, a placement rect
 * and a rotation flag. The texture property returns the copy while the flag is set, so packing
 * code gets the rotated pixels without rebuilding them each time.
 */
using UnityEngine;

public sealed class AtlasElement
{
  private Texture2D m_texture;

  private Texture2D m_rotatedTexture;

  private string m_name;

  private Rect m_position;

  private bool m_isRotated;

  // Constructor:
  public AtlasElement() : this(null, string.Empty, new Rect(), false) { }

  public AtlasElement(Texture2D texture, string name, Rect position) : this(texture, name, position, false) { }

  public AtlasElement(Texture2D texture, string name, Rect position, bool isRotated)
  {
    m_isRotated = isRotated;
    this.texture = texture;
    this.name = name;
    this.position = position;
  }

  // Properties:
  public Texture2D texture
  {
    get
    { 
      // The copy is built on demand if it is missing.
      if (isRotated) 
      { 
        if (!m_rotatedTexture) { CreateRotatedTexture(); }
        return m_rotatedTexture; 
      }
      return m_texture;
    }
    set 
    { 
      // Assigning the current source or the current rotated copy does nothing; any other value
      // replaces the source and rebuilds the copy at once.
      if (m_texture == value) { return; }
      if (m_rotatedTexture == value) { return; }
      Atlas.DestroyTexture(m_texture);
      m_texture = value;
      Atlas.DestroyTexture(m_rotatedTexture);
      CreateRotatedTexture(); 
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

  public Rect position
  {
    get { return m_position; }
    set
    {
      if (m_position == value) { return; }
      m_position = value;
    }
  }

  public bool isRotated { get { return m_isRotated; } }

  // Specific Functions:
  public void SetPixels(Color[] pixels)
  {
    // The array must match the source texture's size; the copy is rebuilt afterward so both stay
    // in step.
    m_texture.SetPixels(pixels);
    m_texture.Apply();
    CreateRotatedTexture();
  }

  public void SetDefault()
  {
    // Returns a rotated element to its unrotated state by clearing the flag and swapping the
    // rect's width and height back.
    if (m_isRotated) { RotateImage(); RotatePosition();}
  }

  public void Dispose()
  {
    Atlas.DestroyTexture(m_texture);
    Atlas.DestroyTexture(m_rotatedTexture);
  }

  public void RotateImage() { m_isRotated = !m_isRotated; }

  public void RotatePosition() { m_position = new Rect(m_position.x, m_position.y, m_position.height, m_position.width);  }

  private void CreateRotatedTexture()
  {
    if (m_texture)
    {
      if (m_rotatedTexture) { Object.DestroyImmediate(m_rotatedTexture); }
      // Each pixel (x, y) of the copy takes source pixel (y, x), so a 64 by 32 source gives a 32
      // by 64 copy mirrored across its diagonal.
      m_rotatedTexture = new Texture2D(m_texture.height, m_texture.width);
      for (int x = 0; x < m_texture.height; x++)
      {
        for (int y = 0; y < m_texture.width; y++)
        {
          m_rotatedTexture.SetPixel(x, y, m_texture.GetPixel(y, x));
        }
      }
      m_rotatedTexture.Apply();
      m_rotatedTexture.name = m_texture.name;
    }
  }

  //Operators:
  public static explicit operator bool(AtlasElement a) { return a.texture; }

  /// <summary>
  /// (bool)element and !element test for a texture, but if (element) uses operator true and tests
  /// only for null, because an explicit conversion is not applied there.
  /// </summary>
  public static bool operator !(AtlasElement a) { return !a.texture; }

  public static bool operator true(AtlasElement a) { return a != null; }

  public static bool operator false(AtlasElement a) { return a == null; }
}
