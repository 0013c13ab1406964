/*
 * Textured container that draws itself through the CoreTxtr inherited from Dream2DTexture and also
 * keeps a list of child elements. It has the same add, remove, hide, depth and recalculation
 * behaviour as Dream2DGroup. Children move with the window when its position or rectangle changes,
 * and their depths shift with its depth. Windows are never accepted as children of a window or
 * group, so a window can only sit at the top of a hierarchy. CreateInstance creates the child
 * list, so it has to run before any child is added.
 */
using UnityEngine;
using System.Collections.Generic;
using Dream2D.UI.Core;

[System.Serializable]
public class Dream2DWindow : Dream2DTexture, ICoreParent
{
    // Private Variables

    private List<Dream2DElement> m_elements;
    
    // Hidden Elements

    protected override CoreElem element { get { return m_element; } }


    // Parameters

    #region Get/Set Params

    public Dream2DElement agent { get { return this; } }

    /// <summary>
    /// Children are recalculated only when the position really changes; the rectangle setter below
    /// works the same way.
    /// </summary>
    public override Point position { get { return element.position; } set { if (element.position == value) return; element.position = value; RecalculateElements(); } }

    public override Rectangle rectangle { get { return element.rectangle; } set { if (element.rectangle == value) return; element.rectangle = value; RecalculateElements(); } }

    /// <summary>
    /// Adds the window's depth to each child's depth, starting from the window's own depth. With
    /// m_depth 2 and child depths 1 and 4, maxDepth is 6 and minDepth is 2, since no child lowers
    /// it.
    /// </summary>
    public int maxDepth
    {
        get
        {
            int result = this.m_depth;
            for (int i = 0; i < m_elements.Count; i++)
            {
                if (m_elements[i].depth + this.m_depth > result)
                {
                    result = m_elements[i].depth + this.m_depth;
                }
            }
            return result;
        }
    }

    public int minDepth
    {
        get
        {
            int result = this.m_depth;
            for (int i = 0; i < m_elements.Count; i++)
            {
                if (m_elements[i].depth + this.m_depth < result)
                {
                    result = m_elements[i].depth + this.m_depth;
                }
            }
            return result;
        }
    }

    public override int depth
    {
        get
        {
            return this.m_depth;
        }
        set
        {
            if (this.m_depth == value)
            {
                return;
            }

            // The offset is computed before m_depth is overwritten. Going from 2 to 0, for
            // example, subtracts 2 from every child.
            int depthOffset = value - this.m_depth;

            this.m_depth = value;

            element.RecalculateDepth();

            for (int i = 0; i < m_elements.Count; i++)
            {
                m_elements[i].depth += depthOffset;
            }
        }
    }

    /// <summary>
    /// Group will never clip itself.
    /// Children are calculated inside this group.
    /// </summary>
    public override bool clip { get { return false; } set { if (this.m_clip == value) return; this.m_clip = false; } }

    public Dream2DElement[] elements { get { return m_elements.ToArray(); } }

    #endregion


    // Public Methods

    #region Public Methods

    public override void CreateInstance(Rectangle rectangle, bool clip)
    {
        // clip is forced off whatever is passed. An existing live element that is not set for
        // destruction leaves both the element and the list unchanged.
        m_clip = false;
        if (m_element != null && !m_element.setForDestruction) { return; }

        // This override does not call the Dream2DTexture version, so it creates the CoreTxtr
        // itself with the window_elem_ prefix.
        m_element = CoreTxtr.CreateInstance(this, "window_elem_", rectangle, material, m_atlasGuide, m_atlasPart);

        m_elements = new List<Dream2DElement>();
    }

    public override void DestroyInstance()
    {
        // Ends only when every child has left the list during its own DestroyInstance. The
        // window's texture is destroyed after its children.
        while (m_elements.Count > 0)
        {
            m_elements[0].DestroyInstance();
        }
        base.DestroyInstance();
    }

    #region Modifier methods

    /// <summary>
    /// Returns the child's list index, or -1 for a window.
    /// </summary>
    public int AddElement(Dream2DElement element)
    {
        if (element is Dream2DWindow)
        {
            Debug.LogError("Window elements are only containers and they can't be contained");
            return -1;
        }
        element.parent = this;
        element.RecalculatePosition();
        m_elements.Add(element);
        return m_elements.Count - 1;
    }

    /// <summary>
    /// Inherits this window attributes`s. (Position, rectangle, size, depth, atlas guide, atlas part, etc.)
    /// </summary>
    public void AddElements(params Dream2DElement[] elements)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            if (elements[i] is Dream2DWindow)
            {
                Debug.LogError("Window elements are only containers and they can't be contained");
                continue;
            }
            elements[i].parent = this;
            elements[i].RecalculatePosition();
            m_elements.Add(elements[i]);
        }
    }

    /// <summary>
    /// Element id assignment.
    /// </summary>
    public void AddElements(out int start, out int range, params Dream2DElement[] elements)
    {
        start = -1;
        range = 0;
        if (elements.Length == 0) { return; }
        // start is the index the first accepted element receives. Skipped windows do not break the
        // run, so accepted elements fill indices start through start + range - 1.
        start = m_elements.Count;
        for (int i = 0; i < elements.Length; i++)
        {
            if (elements[i] is Dream2DWindow)
            {
                Debug.LogError("Window elements are only containers and they can't be contained");
                continue;
            }
            range += 1;
            elements[i].parent = this;
            elements[i].RecalculatePosition();
            m_elements.Add(elements[i]);
        }
    }

    public void RemoveElement(Dream2DElement element)
    {
        m_elements.Remove(element);
    }

    public void RemoveElement(int id)
    {
        // Ids are list indices, so they shift after any earlier removal.
        if (id >= m_elements.Count || id < 0) { Debug.LogWarning("Wrong Id"); return; }
        m_elements.RemoveAt(id);
    }

    #endregion

    #region Behaviour Methods

    /// <summary>
    /// Hides/shows element and children.
    /// </summary>
    public void SetHide(bool hide, bool children)
    {
        // The window itself is always updated; children only when children is true.
        SetHide(hide);
        if (children)
        {
            for (int i = 0; i < m_elements.Count; i++)
            {
                m_elements[i].SetHide(hide);
            }
        }
    }

    public void RecalculateElements()
    {
        for (int i = 0; i < m_elements.Count; i++)
        {
            m_elements[i].RecalculatePosition();
        }
    }

    #endregion

    #endregion
}
