/*
 * Shared layout enums: nine anchor positions, two orientations and three axes.
 */
namespace Talvolor
{
    public enum Positioning { LeftUp, LeftCenter, LeftDown, MiddleUp, MiddleCenter, MiddleDown, RightUp, RightCenter, RightDown }

    public enum Orientation { Horizontal, Vertical }

    public enum Axis { X, Y, Z }
}
