/*
 * Polls the pointer every frame and turns mouse and touch contact with a textured button into
 * callbacks that receive the button's m_id. CreateInstance builds a GameObject with a mesh filter
 * and renderer, stores the agent, callbacks and atlas data, and then recalculates atlas and depth.
 * Update tests the renderer bounds and steps through hasHovered, leftHasPressed, rightHasPressed
 * and isDragging. It fires onHover on entry, onNormal on exit, onPressedLeft and onPressedRight on
 * release, and onDrag on each frame once a left press has been held past dragDelay. Hover entry
 * and exit also set and clear the static Dream2DUI.onUIButton flag, which all buttons share.
 */
using UnityEngine;
using System;

/// <summary>
/// Provide textured button behaviour.
/// </summary>
namespace Dream2D.UI.Core
{
	public class CoreBtn : CoreTxtr
	{
		//================================
		// Parameters
		//================================
		// Contexts
		private bool hasHovered;
		/// <summary>
		/// Set when a left press starts inside the bounds. Cleared on a release inside, or on a
		/// mouse release anywhere outside.
		/// </summary>
		private bool leftHasPressed;
		private bool rightHasPressed;

		/// <summary>
		/// True once a left press has been held until dragTimer. While it is true, onDrag fires on
		/// every frame the pointer stays inside.
		/// </summary>
		private bool isDragging;

		/// <summary>
		/// dragDelay is the hold length in seconds before dragging starts. dragTimer is the
		/// Time.time at which dragging starts, or 0 when no press is held.
		/// </summary>
		private float dragDelay;
		private float dragTimer;

		//================================
		// Functionalities
		//================================
		TouchPhase currPhase = TouchPhase.Canceled;

		//Action<int> param is id
		Action< int > m_onNormal;
		Action< int > m_onHover;
		Action< int > m_onPressedLeft;
		Action< int > m_onPressedRight;
		Action< int > m_onDrag;

		public Action< int > onNormal {
			get { return m_onNormal; }
			set { if (m_onNormal == value) { return; } m_onNormal = value; }
		}
		
		public Action< int > onHover {
			get { return m_onHover; }
			set { if (m_onHover == value) { return; } m_onHover = value; }
		}
		
		public Action< int > onPressedLeft {
			get { return m_onPressedLeft; }
			set { if (m_onPressedLeft == value) { return; } m_onPressedLeft = value; }
		}
		
		public Action< int > onPressedRight {
			get { return m_onPressedRight; }
			set { if (m_onPressedRight == value) { return; } m_onPressedRight = value; }
		}

		public Action< int > onDrag {
			get { return m_onDrag; }
			set { if (m_onDrag == value) { return; } m_onDrag = value; }
		}

		//================================
		// Instances
		//================================
		public static CoreBtn CreateInstance (Dream2DButton agent, string name, Rectangle rectangle, Material material, TextAsset atlasGuide, string atlasPart)
		{
			return CreateInstance(agent, name, new Point(rectangle.x, rectangle.y), new Point(rectangle.width, rectangle.height), material, atlasGuide, atlasPart, null, null, null, null, null);
		}

		public static CoreBtn CreateInstance (Dream2DButton agent, string name, Point position, Point size, Material material, TextAsset atlasGuide, string atlasPart)
		{
			return CreateInstance(agent, name, position, size, material, atlasGuide, atlasPart, null, null, null, null, null);
		}

		public static CoreBtn CreateInstance (Dream2DButton agent, string name, Point position, Point size, Material material, TextAsset atlasGuide, string atlasPart, Action<int> onNormal, Action<int> onHover, Action<int> onPressedLeft, Action<int> onPressedRight, Action<int> onDrag)
		{
			GameObject newObj = new GameObject(name);
			// Appends the GameObject's hash code to the given name, so buttons created with the
			// same name end up with names that differ by that number.
			newObj.name += newObj.GetHashCode();

			//Default layer
			newObj.layer = 31;
			
			//Preparing Components
			CoreBtn btn = newObj.AddComponent<CoreBtn>();
			btn.m_filter = newObj.AddComponent<MeshFilter>();
			MeshRenderer btnRenderer = newObj.AddComponent<MeshRenderer>();
			btnRenderer.castShadows = false;
			btnRenderer.receiveShadows = false;
			btnRenderer.sharedMaterial = material;

			// Agent
			btn.m_agent = agent;

			// Delegates
			btn.SetEventMapping(onNormal, onHover, onPressedLeft, onPressedRight, onDrag);

			//Initializing variables
			btn.leftHasPressed = false;
			btn.rightHasPressed = false;
			
			btn.isDragging = false;
			btn.dragDelay = 0.2f;
			btn.dragTimer = 0;

			btn.m_atlasGuide = atlasGuide;
			btn.m_atlasPart = atlasPart;
			btn.m_position = position;
			btn.m_size = size;
			
			// Called last, after the atlas guide, atlas part, position and size have been
			// assigned.
			btn.RecalculateAtlas();
			btn.RecalculateDepth();
			
			return btn;
		}

		//================================
		// Methods
		//================================
		public void SetNoEvents (bool noEvents)
		{
			// A disabled component gets no Update calls, so no callbacks fire. The press and hover
			// flags keep whatever values they had.
			enabled = !noEvents;
		}

		void Update ()
		{
			// ContainsMouse runs first. When it is true, ContainsTouch is skipped, so currPhase is
			// not refreshed on that frame.
			if (ContainsMouse() || ContainsTouch())
			{
				// Hover
				if (!hasHovered)
				{
					if (onHover != null) { onHover(m_id); }
					hasHovered = true;
					Dream2DUI.onUIButton = true;
				}

				if (!leftHasPressed)
				{
					if (Input.GetMouseButtonDown(0) || currPhase == TouchPhase.Began)
					{
						leftHasPressed = true;
						// Example: a press at Time.time 3.0 gives dragTimer 3.2, so dragging
						// begins on the first frame at or after 3.2 while the press is still held.
						dragTimer = Time.time + dragDelay;
					}
				}
				else
				{
					if (Input.GetMouseButtonUp(0) || currPhase == TouchPhase.Ended)
					{
						leftHasPressed = false;
						isDragging = false;
						dragTimer = 0;
						// Fires on a release inside the bounds whether or not the press turned
						// into a drag.
						if (onPressedLeft != null) { onPressedLeft(m_id); }
					}
					else if (Time.time >= dragTimer && !isDragging)
					{
						isDragging = true;
					}

					// Runs on the same frame that isDragging is set, then on every later frame
					// until release.
					if (isDragging && onDrag != null)
					{
						onDrag(m_id);
					}
				}

				if (!rightHasPressed)
				{
					// Right presses come only from the mouse; touches never set rightHasPressed.
					if (Input.GetMouseButtonDown(1))
					{
						rightHasPressed = true;
					}
				}
				else if (Input.GetMouseButtonUp(1))
				{
					rightHasPressed = false;
					if (onPressedRight != null) { onPressedRight(m_id); }
				}
			
			}
			else
			{
				//This part restores buttons to normal state since MouseUp is not performed when out of the button container

				// LeftClick Pressed Part
				if (leftHasPressed && Input.GetMouseButtonUp(0))
				{
					leftHasPressed = false;
					isDragging = false;
					dragTimer = 0;
					// A left release outside fires onPressedLeft only when currPhase, the phase of
					// the last touch seen inside the bounds, is Began.
					if (currPhase == TouchPhase.Began && onPressedLeft != null)  { onPressedLeft(m_id); }
				}
				
				// RightClick Pressed Part
				if (rightHasPressed && Input.GetMouseButtonUp(1))
				{
					rightHasPressed = false;
				}

				// Hover Part
				if (hasHovered)
				{
					// Leaving the bounds clears the shared flag and fires onNormal once, because
					// hasHovered is reset here.
					Dream2DUI.onUIButton = false;
					hasHovered = false;
					if (onNormal != null) { onNormal(m_id); }
				}

			}
		}

		// Functionalities
		private bool ContainsMouse ()
		{
			// Without a UI camera the pointer is treated as the world origin. Its z is then
			// replaced with the agent's depth before the renderer bounds test.
			Vector3 mousePos = Dream2DUI.uiCamera != null ? Dream2DUI.uiCamera.ScreenToWorldPoint(Input.mousePosition) : new Vector3(0, 0, 0);
			mousePos.z = agent.depth;
			return renderer.bounds.Contains(mousePos);
		}

		private bool ContainsTouch ()
		{
			if (Input.touchCount == 0) { return false; }

			for (int i=0; i<Input.touchCount; i++)
			{
				// Touches are scanned in order. The first one inside the bounds wins, and its
				// phase is stored in currPhase.
				Vector3 touchPos = Dream2DUI.uiCamera.ScreenToWorldPoint(Input.touches[i].position);
				touchPos.z = agent.depth;
				if (renderer.bounds.Contains(touchPos))
				{
					currPhase = Input.touches[i].phase;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Mapping functions' event to button
		/// </summary>
		/// <param name="onNormal">On normal state</param>
		/// <param name="onHover">On hover state</param>
		/// <param name="onPressedLeft">On left-clicked</param>
		/// <param name="onPressedRight">On right-clicked</param>
		public void SetEventMapping (Action<int> onNormal, Action<int> onHover, Action<int> onPressedLeft, Action<int> onPressedRight, Action<int> onDrag)
		{
			// Goes through the property setters, so an unchanged delegate is skipped and a null
			// clears that callback.
			this.onNormal = onNormal;
			this.onHover = onHover;
			this.onPressedLeft = onPressedLeft;
			this.onPressedRight = onPressedRight;
			this.onDrag = onDrag;
		}
	}
}
