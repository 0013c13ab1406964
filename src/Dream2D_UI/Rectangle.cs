/*
 * Whole-pixel rectangles: built from ints, points or floats, converted to and from Unity's Rect,
 * and compared field by field through position and size.
 */
using UnityEngine;

/// <summary>
/// Integer rectangle used by the UI: position from the top-left corner and size, in pixels.
/// </summary>
[System.Serializable]
public struct Rectangle
{
    public int x;
    public int y;
    public int width;
    public int height;

    public Rectangle(Point position, Point size) : this(position.x, position.y, size.x, size.y) { }
    public Rectangle(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    /// <summary>
    /// Floats are cut toward zero rather than rounded as in Point, so (1.9, -1.9, 10.5, 4.99) gives
    /// (1, -1, 10, 4).
    /// </summary>
    public Rectangle(float x, float y, float width, float height) : this((int)x, (int)y, (int)width, (int)height) { }

    #region Properties

    /// <summary>
    /// x 10 and width 5 give 15.
    /// </summary>
    public int xMax { get { return x + width; } }
    public int yMax { get { return y + height; } }
    public Point position { get { return new Point(x, y); } }
    public Point size { get { return new Point(width, height); } }

    #endregion

    #region Comparison

    public bool Equals(Point position, Point size) { return EqualsPosition(position) && EqualsSize(size); }
    public bool EqualsPosition(Point position) { return x == position.x && y == position.y; }
    public bool EqualsSize(Point size) { return width == size.x && height == size.y; }

    /// <summary>
    /// Two rectangles are equal only when all four fields match.
    /// </summary>
    public static bool operator ==(Rectangle a, Rectangle b) { return a.Equals(b.position, b.size); }
    public static bool operator !=(Rectangle a, Rectangle b) { return !(a == b); }

    public static implicit operator Rect(Rectangle r) { return new Rect(r.x, r.y, r.width, r.height); }
    /// <summary>
    /// The conversion goes through the float constructor, so a Rect's fractions are dropped and a
    /// round trip can shrink it.
    /// </summary>
    public static implicit operator Rectangle(Rect r) { return new Rectangle(r.x, r.y, r.width, r.height); }

    public override bool Equals(object obj) { return obj is Rectangle && this == (Rectangle)obj; }
    public override int GetHashCode() { return position.GetHashCode() * 397 ^ size.GetHashCode(); }

    #endregion
}
