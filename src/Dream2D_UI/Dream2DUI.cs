using UnityEngine;

/// <summary>
/// Static helpers that scale layout from the origin resolution to the current screen.
/// </summary>
public class Dream2DUI
{
    public static bool onUIButton = false;

    /// <summary>
    /// Used by every one-argument conversion below.
    /// </summary>
    private static Vector2 m_originResolution = new Vector2(979, 1280);
    private static Camera m_uiCamera = null;

    /// <summary>
    /// Resolution of the screen in which this game was made
    /// </summary>
    public static Vector2 originResolution
    {
        get { return m_originResolution; }
        set
        {
            if (m_originResolution == value) { return; }
            m_originResolution = value;
        }
    }

    /// <summary>
    /// Offsets facing different resolutions. Pixel perfect.
    /// </summary>
    public static float ppXOffset { get { return Screen.width == m_originResolution.x && m_originResolution.x % 2f >= 1f ? 0f : -.5f; } }
    
    /// <summary>
    /// Offsets facing different resolutions. Pixel perfect.
    /// </summary>
    public static float ppYOffset { get { return Screen.height == m_originResolution.y && m_originResolution.y % 2f >= 1f ? 0f : .5f; } }
    
    /// <summary>
    /// Width Proportion of the screen in which this game was made
    /// </summary>
    public static float screenWidthProportion { get { return Screen.width / m_originResolution.x; } }
    /// <summary>
    /// Height Proportion of the screen in which this game was made
    /// </summary>
    public static float screenHeightProportion { get { return Screen.height / m_originResolution.y; } }

    /// <summary>
    /// Proportion of the screen in which this game was made (Always the lowest proportion)
    /// </summary>
    public static float lowestProportion { get { float xResolutionProportion = screenWidthProportion; float yResolutionProportion = screenHeightProportion; return xResolutionProportion < yResolutionProportion ? xResolutionProportion : yResolutionProportion; } }
    
    /// <summary>
    /// Proportion of the screen in which this game was made (Always the highest proportion)
    /// </summary>
    public static float highestProportion { get { float xResolutionProportion = screenWidthProportion; float yResolutionProportion = screenHeightProportion; return xResolutionProportion > yResolutionProportion ? xResolutionProportion : yResolutionProportion; } }


    /// <summary>
    /// True for a portrait origin resolution. The next line applies the same test to the current
    /// screen.
    /// </summary>
    public static bool isOriginScreenWidthMinSide { get { return originResolution.y > originResolution.x; } }
    public static bool isScreenWidthMinSide { get { return Screen.height > Screen.width; } }

    /// <summary>
    /// Falls back when the first shader is not found. The result is still null if neither shader is
    /// available.
    /// </summary>
    public static Shader uiShader { get { Shader s = Shader.Find("GUI/UI Element"); if (!s) { s = Shader.Find("Unlit/Transparent"); } return s; } }

    /// <summary>
    /// Cached after the first lookup, which needs an object tagged UICamera. A destroyed camera
    /// compares equal to null, so it is looked up again.
    /// </summary>
    public static Camera uiCamera { get { if (m_uiCamera == null) { m_uiCamera = GameObject.FindGameObjectWithTag("UICamera").camera; } return m_uiCamera; } }

    /// <summary>
    /// Recalculates camera for mobile platforms.
    /// Orthographic size
    /// </summary>
    public static void RecalculateCamera()
    {
        // Half the screen height makes one world unit one pixel. Example: 1280 px gives 640.
        uiCamera.orthographicSize = Screen.height * .5f;
    }

    /// <summary>
    /// Recalculates screen click position to world position.
    /// </summary>
    public static Point ScreenToWorldPoint(Point point)
    {
        // Moves the origin from the top-left to the centre with y up, truncating to int. Example:
        // 800x600 maps (0,0) to (-400,300).
        point.x = (int)(-Screen.width * .5f + point.x);
        point.y = (int)(Screen.height * .5f - point.y);
        return point;
    }

    /// <summary>
    /// Recalcultes this position facing new resolution.
    /// Using origin resolution.
    /// </summary>
    public static Vector2 OriginPositionToCurrent(Vector2 position)
    {
        return OriginPositionToCurrent(m_originResolution, position);
    }
    /// <summary>
    /// Recalcultes this position facing new resolution.
    /// </summary>
    public static Vector2 OriginPositionToCurrent(Vector2 originResolution, Vector2 position)
    {
        // A non-positive origin returns the input unchanged, avoiding division by zero.
        if (originResolution.x <= 0 || originResolution.y <= 0) { return position; }
        float xProportion = Screen.width / originResolution.x, yProportion = Screen.height / originResolution.y;
        // x scales by the lower proportion and y by the higher. Example: origin 979x1280 on
        // 1958x1280 maps (10,10) to (10,20).
        position.x *= Mathf.Min(xProportion, yProportion);
        position.y *= Mathf.Max(xProportion, yProportion);
        return position;
    }
    /// <summary>
    /// Recalcultes this size facing new resolution.
    /// Using origin resolution
    /// </summary>
    public static Vector2 OriginSizeToCurrent(Vector2 size)
    {
        return OriginSizeToCurrent(m_originResolution, size);
    }
    /// <summary>
    /// Recalcultes this size facing new resolution.
    /// </summary>
    public static Vector2 OriginSizeToCurrent(Vector2 originResolution, Vector2 size)
    {
        if (originResolution.x <= 0 || originResolution.y <= 0) { return size; }
        // One uniform factor, the lower proportion, keeps the aspect ratio and fits both axes.
        float proportion = Mathf.Min(Screen.width / originResolution.x, Screen.height / originResolution.y);
        size.x *= proportion;
        size.y *= proportion;
        return size;
    }
    /// <summary>
    /// Recalcultes this rectangle facing new resolution.
    /// Using origin resolution
    /// </summary>
    public static Rect OriginRectangleToCurrent(Rect rectangle)
    {
        return OriginRectangleToCurrent(m_originResolution, rectangle);
    }
    /// <summary>
    /// Recalcultes this rectangle facing new resolution.
    /// </summary>
    public static Rect OriginRectangleToCurrent(Vector2 originResolution, Rect rectangle)
    {
        if (originResolution.x <= 0 || originResolution.y <= 0) { return rectangle; }
        float xProportion = Screen.width / originResolution.x, yProportion = Screen.height / originResolution.y;
        float lowest = Mathf.Min(xProportion, yProportion);
        rectangle.x *= lowest;
        // y follows OriginPositionToCurrent, while width and height use the lower proportion.
        rectangle.y *= Mathf.Max(xProportion, yProportion);
        rectangle.width *= lowest;
        rectangle.height *= lowest;
        return rectangle;
    }
}
