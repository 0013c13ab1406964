/*
 * Button agent that owns a CoreBtn element. The event properties and SetEventMapping pass straight
 * through to that element, so they need CreateInstance to have run first. CreateInstance stores
 * the clip flag every time, but builds a new element only when none exists or the old one has been
 * flagged for destruction.
 */
using Dream2D.UI.Core;
using System;
using UnityEngine;

[Serializable]
public class Dream2DButton : Dream2DTexture
{
	#region Accessors
	private CoreBtn m_element
	{
		get
		{
			// Hides the base field and casts it, so it is null whenever the stored element is not
			// a CoreBtn.
			return base.m_element as CoreBtn;
		}
		set
		{
			base.m_element = value;
		}
	}

	protected override CoreElem element
	{
		get
		{
			return m_element;
		}
	}

	public Action<int> onNormal
	{
		get
		{
			return m_element.onNormal;
		}
		set
		{
			m_element.onNormal = value;
		}
	}

	public Action<int> onHover
	{
		get
		{
			return m_element.onHover;
		}
		set
		{
			m_element.onHover = value;
		}
	}

	public Action<int> onPressedLeft
	{
		get
		{
			return m_element.onPressedLeft;
		}
		set
		{
			m_element.onPressedLeft = value;
		}
	}

	public Action<int> onPressedRight
	{
		get
		{
			return m_element.onPressedRight;
		}
		set
		{
			m_element.onPressedRight = value;
		}
	}

	public Action<int> onDrag
	{
		get
		{
			return m_element.onDrag;
		}
		set
		{
			m_element.onDrag = value;
		}
	}
	#endregion

	#region Constructors
	public Dream2DButton() : base()
	{

	}
	#endregion

	#region Public Methods
	public override void CreateInstance(Rectangle rectangle, bool clip)
	{
		// Clip is stored before the early return, so an existing element sees the new flag on its
		// next Snap.
		this.clip = clip;

		if (m_element != null && !m_element.setForDestruction)
		{
			return;
		}

		m_element = CoreBtn.CreateInstance(this, "button_elem_", rectangle, m_material, m_atlasGuide, m_atlasPart);
	}

	public void SetEventMapping(Action<int> onNormal, Action<int> onHover, Action<int> onPressedLeft, Action<int> onPressedRight, Action<int> onDrag)
	{
		m_element.SetEventMapping(onNormal, onHover, onPressedLeft, onPressedRight, onDrag);
	}
	#endregion
}
