/// <summary>
/// An element that holds others: a group or a window.
/// </summary>
public interface ICoreParent
{
    Point position { get; }
    Point size { get; }
    Rectangle rectangle { get; }

    void RemoveElement(Dream2DElement element);
}
