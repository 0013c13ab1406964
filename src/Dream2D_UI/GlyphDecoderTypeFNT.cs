/*
 * Decoder for space-separated key=value glyph lines read by position. The glyph is never rotated,
 * and the map texture is not used.
 */
using UnityEngine;

public class GlyphDecoderTypeFNT : IDream2DGlyphDecoder
{
    private int m_x;
    private int m_y;
    private int m_width;
    private int m_height;

    private int m_xOffset;
    private int m_yOffset;
    private int m_xAdvance;

    private string m_glyph;

    public int x { get { return m_x; } }
    public int y { get { return m_y; } }
    public int width { get { return m_width; } }
    public int height { get { return m_height; } }

    public int xOffset { get { return m_xOffset; } }
    public int yOffset { get { return m_yOffset; } }
    public int xAdvance { get { return m_xAdvance; } }

    public bool rotated { get { return false; } }

    public string glyph { get { return m_glyph; } }

    public void DecodeGlyph(string code, Texture2D map)
    {
        // Fields are found by index, so they must be separated by single spaces and come in the
        // order x, y, width, height, xoffset, yoffset, xadvance, letter, after a first token that
        // is ignored. int.Parse throws on any value that is not an integer.
        string[] parts = code.Split(' ');

        m_x = int.Parse(parts[1].Replace("x=", string.Empty));
        m_y = int.Parse(parts[2].Replace("y=", string.Empty));

        // For letter="A" the remainder is A" and Remove(1) keeps "A". For letter="space" the
        // remainder is space", which maps to a single space.
        string c = parts[8].Replace("letter=\"", string.Empty);
        m_glyph = c == "space\"" ? ' ' + string.Empty : c.Remove(1);
        
        m_width = int.Parse(parts[3].Replace("width=", string.Empty));
        m_height = int.Parse(parts[4].Replace("height=", string.Empty));

        m_xOffset = int.Parse(parts[5].Replace("xoffset=", string.Empty));
        m_yOffset = int.Parse(parts[6].Replace("yoffset=", string.Empty));
        m_xAdvance = int.Parse(parts[7].Replace("xadvance=", string.Empty));
    }
}
