using UnityEngine;

/// <summary>
/// Reads one glyph line of a font's description.
/// </summary>
public interface IDream2DGlyphDecoder
{
    int x { get; }
    int y { get; }
    int width { get; }
    int height { get; }

    int xOffset { get; }
    int yOffset { get; }
    int xAdvance { get; }

    bool rotated { get; }
    string glyph { get; }

    void DecodeGlyph(string code, Texture2D map);
}
