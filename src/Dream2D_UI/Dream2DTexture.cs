/*
 * Plain textured element whose live object is a CoreTxtr, built from the stored material, atlas
 * guide and atlas part with the texture_elem_ prefix.
 */
using UnityEngine;
using Dream2D.UI.Core;

[System.Serializable]
public class Dream2DTexture : Dream2DElement
{
    // Hidden Variables

    protected CoreTxtr m_element;


    // Hidden Elements

    protected override CoreElem element { get { return m_element; } }


    // Instance methods

    #region Instance methods

    public override void CreateInstance(Rectangle rectangle, bool clip)
    {
        this.clip = clip;
        if (m_element != null && !m_element.setForDestruction) { return; }
        
        m_element = CoreTxtr.CreateInstance(this, "texture_elem_", rectangle, material, m_atlasGuide, m_atlasPart);
    }

    #endregion
}
