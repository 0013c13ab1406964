/*
 * Decoder for one glyph description format. The parsing is done by Generic.GlyphPartDecode, and
 * this class keeps the results in fields that a Dream2DGlyph reads right after DecodeGlyph.
 */
using UnityEngine;
using Talvolor;

public class GlyphDecoderTypeA : IDream2DGlyphDecoder
{
    private int m_x;
    private int m_y;
    private int m_width;
    private int m_height;

    private int m_xOffset;
    private int m_yOffset;
    private int m_xAdvance;

    private bool m_rotated;
    private string m_glyph;


    public int x { get { return m_x; } }
    public int y { get { return m_y; } }
    public int width { get { return m_width; } }
    public int height { get { return m_height; } }

    public int xOffset { get { return m_xOffset; } }
    public int yOffset { get { return m_yOffset; } }
    public int xAdvance { get { return m_xAdvance; } }

    public bool rotated { get { return m_rotated; } }
    public string glyph { get { return m_glyph; } }

    public void DecodeGlyph(string code, Texture2D map)
    {
        string name;
        Rect rect;

        Generic.GlyphPartDecode(code, out name, out rect, out m_rotated, out m_xOffset, out m_yOffset, out m_xAdvance);

        // Rect values are truncated to whole pixels.
        m_x = (int)rect.x;
        m_y = (int)rect.y;
        m_width = (int)rect.width;
        m_height = (int)rect.height;

        // A name of "space" becomes a single space. Any other name keeps only its first character,
        // so a name "A" gives "A".
        m_glyph = name == "space" ? ' ' + string.Empty : name[0] + string.Empty;
    }
}
