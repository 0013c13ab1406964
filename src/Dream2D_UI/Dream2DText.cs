/*
 * Text element backed by a CoreTxt. Its font, text and spacing settings are cached in serialized
 * fields and forwarded to the live element once it exists. CreateInstance hands all cached values
 * to CoreTxt.CreateInstance, so settings made beforehand take effect at creation.
 */
using UnityEngine;
using Dream2D.UI.Core;

[System.Serializable]
public class Dream2DText : Dream2DElement
{
    public bool centered;

    // Hidden Variables

    protected CoreTxt m_element;


    // Private Variables

    [SerializeField]
    private string m_text;
    [SerializeField]
    private int m_yBase;
    [SerializeField]
    private int m_spaceCharWidth;
    [SerializeField]
    private int m_ySpacing;
    [SerializeField]
    private int m_xSpacing;
    [SerializeField]
    private Dream2DFont m_font;

    private Vector2 offsetedPosition;


    // Hidden Elements

    protected override CoreElem element { get { return m_element; } }


    // Parameters

    #region Get/Set params.

    public string text { get { if (m_element == null) { return m_text; } return m_element.text; } set { m_text = value; if (m_element == null) { return; } if (m_element.text == value) return; m_element.text = value; } }
    /// <summary>
    /// With no live element, only the field changes. Otherwise a value already on the element is
    /// skipped, and a new one is written to the field and then to the element. spaceCharWidth,
    /// ySpacing and xSpacing follow the same pattern.
    /// </summary>
    public int yBase { get { return m_yBase; } set { if (m_element == null) { m_yBase = value; return; } if (m_element.yBase == value) { return; } if (m_yBase != value) { m_yBase = value; } m_element.yBase = m_yBase; } }
    public int spaceCharWidth { get { return m_spaceCharWidth; } set { if (m_element == null) { m_spaceCharWidth = value; return; } if (m_element.spaceCharWidth == value) { return; } if(m_spaceCharWidth != value) { m_spaceCharWidth = value; } m_element.spaceCharWidth = m_spaceCharWidth; } }
    public int ySpacing { get { return m_ySpacing; } set { if (m_element == null) { m_ySpacing = value; return; } if (m_element.ySpacing == value) { return; } if (m_ySpacing != value) { m_ySpacing = value; } m_element.ySpacing = m_ySpacing; } }
    public int xSpacing { get { return m_xSpacing; } set { if (m_element == null) { m_xSpacing = value; return; } if (m_element.xSpacing == value) { return; } if (m_xSpacing != value) { m_xSpacing = value; } m_element.xSpacing = m_xSpacing; } }
    /// <summary>
    /// Read from the live element rather than a cached field, so it needs an instance.
    /// </summary>
    public int fullWidth { get { return m_element.fullWidth; } }
    /// <summary>
    /// The font is cached even without a live element, so it can be set before CreateInstance.
    /// </summary>
    public Dream2DFont font { get { return m_font; } set { if (m_font == value) { return; } m_font = value; if (m_element == null) { return; } m_element.font = value; } }

    #endregion


    // Public Methods

    #region Instance functions
    public override void CreateInstance(Rectangle rectangle, bool clip)
    {
        this.clip = clip;
        if (m_element != null && !m_element.setForDestruction) { return; }

        // With no font, no CoreTxt is created. The element then stays unavailable, and properties
        // that go straight to the live element cannot be used.
        if (m_font == null) { return; }
        
        m_element = CoreTxt.CreateInstance(this, "text_elem_", rectangle, material, font, text, yBase, spaceCharWidth, xSpacing, ySpacing);
    }
    #endregion
}
