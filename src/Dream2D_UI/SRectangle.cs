/// <summary>
/// Rectangle set in the inspector for a layer's element.
/// </summary>
[System.Serializable]
public struct SRectangle
{
    public int x;
    public int y;
    public int width;
    public int height;

    public static implicit operator Rectangle(SRectangle r) { return new Rectangle(r.x, r.y, r.width, r.height); }
    public static implicit operator Point(SRectangle r) { return new Point(r.x, r.y); }
}
