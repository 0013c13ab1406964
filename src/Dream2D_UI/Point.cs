/*
 * Whole-pixel coordinates: float inputs and Vector2 conversions round to the nearest integer,
 * while conversions back to Vector2 or Vector3 are exact, with z 0.
 */
using UnityEngine;

/// <summary>
/// Integer point used by the UI for positions and sizes in pixels.
/// </summary>
[System.Serializable]
public struct Point
{
    public int x;
    public int y;

    public Point(int x, int y) { this.x = x; this.y = y; }
    /// <summary>
    /// (1.6, -0.4) becomes (2, 0).
    /// </summary>
    public Point(float x, float y) { this.x = Mathf.RoundToInt(x); this.y = Mathf.RoundToInt(y); }

    public static Point zero { get { return new Point(0, 0); } }

    #region Operators

    public static bool operator ==(Point a, Point b) { return a.x == b.x && a.y == b.y; }
    public static bool operator !=(Point a, Point b) { return !(a == b); }
    public static Vector2 operator *(Point a, float b) { return new Vector2(a.x * b, a.y * b); }

    public static implicit operator Vector2(Point p) { return new Vector2(p.x, p.y); }
    public static implicit operator Vector3(Point p) { return new Vector3(p.x, p.y, 0); }
    public static implicit operator Point(Vector2 v) { return new Point(v.x, v.y); }

    #endregion

    public override bool Equals(object obj) { return obj is Point && this == (Point)obj; }
    /// <summary>
    /// For (1, 2) the hash is 397 ^ 2 = 399, since * binds before ^.
    /// </summary>
    public override int GetHashCode() { return x * 397 ^ y; }
    public override string ToString() { return "(" + x + ", " + y + ")"; }
}
