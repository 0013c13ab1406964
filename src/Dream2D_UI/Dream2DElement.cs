/*
 * Wraps a core element from Dream2D.UI.Core behind serializable settings: subclasses override
 * element to supply the live object, and the properties here forward reads and writes to it. Clip,
 * depth, atlas guide, atlas part and material are kept in serialized fields, so they can be set
 * while no live element exists. All CreateInstance overloads funnel into the (Rectangle, bool)
 * form. The parent link is kept here, and changing it first detaches the element from its previous
 * parent through RemoveElement.
 */
using UnityEngine;
using Dream2D.UI.Core;

[System.Serializable]
public class Dream2DElement : Dream2DUI
{
    // Hidden Variables

    protected ICoreParent m_parent;

    // Private Variables

    [SerializeField]
    protected bool m_clip;

    [SerializeField]
    protected int m_depth;

    [SerializeField]
    protected TextAsset m_atlasGuide;

    [SerializeField]
    protected string m_atlasPart;

    [SerializeField]
    protected Material m_material;

    // Hidden Elements

    protected virtual CoreElem element { get { return null; } }

    // Properties

    #region Basic properties

    public Transform transform
    {
        get
        {
            // Guards against a missing live element, so transform is null until an instance
            // exists; available below uses the same test.
            if (element == null) { return null; }
            return element.transform;
        }
    }
    public bool available { get { return element != null; } }
    public string name { get { return element.name; } set { element.name = value; } }

    #endregion

    // Targeting

    #region Targeting properties

    public ICoreParent parent { get { return m_parent; } set { if (m_parent == value) return; if (m_parent != null) { m_parent.RemoveElement(this); } m_parent = value; } }
    public bool hasParent { get { return m_parent != null; } }
    public virtual bool clip { get { return m_clip; } set { if (m_clip == value) return; m_clip = value; } }

    #endregion

    // Attributes

    #region Attribute properties

    public bool hidden { get { return element.hidden; } }
    /// <summary>
    /// Returns -1 when no live element exists. The setter does nothing in that case, or when the id
    /// is unchanged.
    /// </summary>
    public int id { get { return available ? element.id : -1; } set { if (!available || element.id == value) return; element.id = value; } }

    #endregion

    // Configuration

    #region Configuration params.

    public virtual Point position { get { return element.position; } set { if (element.position == value) return; element.position = value; } }
    public virtual Rectangle rectangle { get { return element.rectangle; } set { if (element.rectangle == value) return; element.rectangle = value; } }
    public virtual Point size { get { return element.size; } set { if (element.size == value) return; element.size = value; } }
    /// <summary>
    /// The depth value lives in m_depth rather than on the core element. The element is told to
    /// RecalculateDepth only after the field has changed.
    /// </summary>
    public virtual int depth { get { return m_depth; } set { if (m_depth == value) return; m_depth = value; element.RecalculateDepth(); } }
    /// <summary>
    /// The atlasGuide, atlasPart and material getters return the serialized field. Their setters
    /// update both the field and the live element, and ignore equal values.
    /// </summary>
    public TextAsset atlasGuide { get { return m_atlasGuide; } set { if (m_atlasGuide == value) return; m_atlasGuide = value; element.atlasGuide = value; } }
    public string atlasPart { get { return m_atlasPart; } set { if (m_atlasPart == value) return; m_atlasPart = value; element.atlasPart = value; } }
    public Material material { get { return m_material; } set { if (m_material == value) return; m_material = value; element.material = value; } }

    #endregion

    // Functioning

    #region Instance functions

    public virtual void CreateInstance() { CreateInstance(clip); }
    /// <summary>
    /// Without a rectangle, default(Rectangle) is used. Every overload ends in
    /// CreateInstance(Rectangle, bool), which subclasses override.
    /// </summary>
    public virtual void CreateInstance(bool clip) { CreateInstance(default(Rectangle), clip); }
    public virtual void CreateInstance(Rectangle rectangle) { CreateInstance(rectangle, clip); }
    /// <summary>
    /// clip is assigned through the property, so an override that pins it to false still applies. A
    /// live element that is not set for destruction makes the call a no-op, so calling it twice
    /// keeps the first instance.
    /// </summary>
    public virtual void CreateInstance(Rectangle rectangle, bool clip) { this.clip = clip; if (element != null && !element.setForDestruction) { return; } element.rectangle = rectangle; }
    /// <summary>
    /// Does nothing when no live element exists.
    /// </summary>
    public virtual void DestroyInstance() { if (!available) { return; } element.Destroy(); }

    #endregion

    // Behaviours

    #region Behaviour functions

    public virtual void SetHide(bool hide) { if (hidden == hide) return; element.SetHide(hide); }
    /// <summary>
    /// Recalculates element according to its parents attributes.
    /// </summary>
    public void RecalculatePosition() { element.RecalculateWorldPosition(); }

    #endregion
}
