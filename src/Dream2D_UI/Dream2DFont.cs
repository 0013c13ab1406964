/*
 * Builds a font asset from a list of glyph description strings and the texture those glyphs are
 * cut from, using a pluggable decoder to parse each string. CreateFont makes the ScriptableObject
 * and then fills it. Each Dream2DGlyph asks the decoder to parse its string, copies the decoder's
 * results, and stores the map size so it can later turn pixel rects into UV rects. GetGlyph looks
 * glyphs up by their character string.
 */
using UnityEngine;

[System.Serializable]
public class Dream2DFont : ScriptableObject
{
    // Private Variables

    [SerializeField]
    private Dream2DGlyph[] m_glyphs;
    [SerializeField]
    private Texture2D m_map;


    // Parameters

    #region Get/Set params.

    public Dream2DGlyph[] glyphs { get { return m_glyphs; } }
    public Texture2D map { get { return m_map; } }

    #endregion

	// Private Methods

    #region Private Methods

    private void CreateInstance(string[] glyphAttributes, int glyphsCount, Texture2D map, IDream2DGlyphDecoder decoder)
	{
        // Each failed check logs an error and returns before m_glyphs and m_map are assigned,
        // leaving the font empty.
        if(glyphAttributes == null)
        {
            Debug.LogError("Glyph list is null.");
            return;
        }

        if(glyphAttributes.Length == 0)
        {
            Debug.LogError("Glyph list has 0 characters.");
            return;
        }

        if(!map)
        {
            Debug.LogError("Font Map is null.");
            return;
        }

        // The array length comes from glyphsCount, while the loop fills index i from attribute i.
        m_glyphs = new Dream2DGlyph[glyphsCount];

        for (int i = 0; i < glyphAttributes.Length; i++)
        {
            Dream2DGlyph g = new Dream2DGlyph(glyphAttributes[i], map, decoder);
            m_glyphs[i] = g;
        }

        m_map = map;
	}

    #endregion

    // Public Methods

    #region Public Methods

    public static Dream2DFont CreateFont(string[] glyphAttributes, int glyphsCount, Texture2D map, IDream2DGlyphDecoder decoder)
    {
        Dream2DFont font = ScriptableObject.CreateInstance<Dream2DFont>();
        font.CreateInstance(glyphAttributes, glyphsCount, map, decoder);
        return font;
    }

    /// <summary>
    /// Linear search comparing glyph strings. Returns the first match, or null when no glyph has
    /// that string.
    /// </summary>
    public Dream2DGlyph GetGlyph(string glyph)
    {
        for (int i = 0; i < m_glyphs.Length; i++)
        {
            if (m_glyphs[i].glyph == glyph)
            {
                return m_glyphs[i];
            }
        }
        return null;
    }

    #endregion
}

[System.Serializable]
public class Dream2DGlyph
{
    // Hidden Variables

    public int x;
    public int y;
    public int width;
    public int height;
    public int xOffset;
    public int yOffset;
    public int xAdvance;
    public bool rotated;
    public string glyph;


    // Private Variables

    [SerializeField]
    private int mapWidth;
    [SerializeField]
    private int mapHeight;


    // Constructor

    public Dream2DGlyph(string code, Texture2D map, IDream2DGlyphDecoder decoder)
	{
        // The decoder keeps its results in its own fields, so they are read right after
        // DecodeGlyph. This lets one decoder serve many glyphs in turn.
        decoder.DecodeGlyph(code, map);

        x = decoder.x;
		y = decoder.y;
		width = decoder.width;
		height = decoder.height;

        xOffset = decoder.xOffset;
        yOffset = decoder.yOffset;
        xAdvance = decoder.xAdvance;

        rotated = decoder.rotated;
        glyph = decoder.glyph;

        // The map size is captured so uvNormalized can work without the texture.
        mapWidth = map.width;
        mapHeight = map.height;
	}


    // Get/Set properties

    #region get/set properties

    public Rect uvNormalized { get { return new Rect((float)x / mapWidth, 1f - (float)height / mapHeight - (float)y / mapHeight, (float)width / mapWidth, (float)height / mapHeight); } }
    /// <summary>
    /// Returns the decoded pixel rect with no flip or scaling. uvNormalized, by contrast, divides
    /// by the map size and flips y so the rect is measured from the bottom: on a 256x128 map, x 64,
    /// y 32, width 16, height 32 gives (0.25, 0.5, 0.0625, 0.25).
    /// </summary>
    public Rect uvRaw { get { return new Rect(x, y, width, height); } }

    #endregion
}
