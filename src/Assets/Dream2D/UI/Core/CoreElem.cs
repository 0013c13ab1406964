/*
 * Turns a UI element's position and size, given in origin-resolution units, into a textured quad
 * mesh placed in world space. The position, size, rectangle, atlasGuide and atlasPart setters
 * store the new value and then call Snap or RecalculateAtlas. RecalculateAtlas reads normalized
 * atlas UVs from the guide text and rebuilds the mesh through one of the Snap overloads. Snap
 * builds a full quad when there is no parent or clipping is off, and otherwise trims the quad and
 * its UVs to the parent's bounds, turning the renderer off when nothing is left. Parent, clip and
 * depth all come from agent, which is null in this base class, so a subclass must override agent
 * before any of them are used.
 */
using Talvolor;
using System;
using UnityEngine;

namespace Dream2D.UI.Core
{
	/// <summary>
	/// A base class used for basic UI elements.
	/// </summary>
	public abstract class CoreElem : MonoBehaviour
	{
		#region Protected Fields
		protected int m_id;

		protected Point m_position;
		protected Point m_size;

		protected MeshFilter m_filter;

		protected TextAsset m_atlasGuide;
		protected string m_atlasPart;
		protected bool atlasPartRotated;
		/// <summary>
		/// Normalized UV rectangle of the atlas part (0..1, origin at bottom-left), filled by
		/// GetCoords. It keeps its previous value when the guide or the part name is missing.
		/// </summary>
		protected Rect atlasCoords;
		/// <summary>
		/// Pixel size of the background texture. The clipped Snap divides pixel offsets by it to
		/// turn them into UV offsets.
		/// </summary>
		protected Point atlasSize;
		#endregion

		#region Private Fields
		/// <summary>
		/// Set only after GameObject.Destroy has been requested. Dream2DButton reads it to decide
		/// whether to build a new element.
		/// </summary>
		private bool m_setForDestruction;
		#endregion

		#region Accessors
		/// <summary>
		/// Returns null here, and parent, clip, RecalculateDepth and RecalculateWorldPosition all
		/// dereference it.
		/// </summary>
		public virtual Dream2DElement agent
		{
			get
			{
				return null;
			}
		}

		public ICoreParent parent
		{
			get
			{
				return agent.parent;
			}
		}

		public bool clip
		{
			get
			{
				return agent.clip;
			}
		}

		/// <summary>
		/// Reflects the component's enabled flag, not the renderer's, so clipping can turn the
		/// renderer off without marking the element hidden.
		/// </summary>
		public bool hidden
		{
			get
			{
				return !enabled;
			}
		}
		#endregion

		#region Properties
		public int id
		{
			get
			{
				return m_id;
			}
			set
			{
				if (m_id == value)
				{
					return;
				}

				m_id = value;
			}
		}

		public virtual Point position
		{
			get
			{
				return m_position;
			}
			set
			{
				if (m_position == value)
				{
					return;
				}

				m_position = value;

				Snap(false);
			}
		}

		public virtual Point size
		{
			get
			{
				return m_size;
			}
			set
			{
				if (m_size == value)
				{
					return;
				}

				m_size = value;

				Snap(false);
			}
		}

		public virtual Rectangle rectangle
		{
			get
			{
				return new Rectangle(m_position, m_size);
			}
			set
			{
				// Sets only the parts that changed, then calls Snap once for both position and
				// size.
				if (value.Equals(m_position, m_size))
				{
					return;
				}

				if (!value.EqualsPosition(m_position))
				{
					m_position = value.position;
				}

				if (!value.EqualsSize(m_size))
				{
					m_size = value.size;
				}

				Snap(false);
			}
		}

		/// <summary>
		/// When clipped, the position is offset by the parent's position in origin units and
		/// converted once. Otherwise each axis is scaled by Screen size over originResolution: with
		/// an 800x600 origin on a 1600x1200 screen, position (100,50) with no parent becomes screen
		/// point (200,100). With a parent, the child offset is scaled by the parent's size times
		/// lowestProportion instead.
		/// </summary>
		protected Vector3 worldPosition
		{
			get
			{
				if (clip)
				{
					Vector2 v = position;

					if (parent != null)
					{
						v = v + parent.position;
					}

					return Dream2DUI.ScreenToWorldPoint(Dream2DUI.OriginPositionToCurrent(v));
				}
				else
				{
					if (parent == null)
					{
						return Dream2DUI.ScreenToWorldPoint(new Vector2(position.x / Dream2DUI.originResolution.x * Screen.width, position.y / Dream2DUI.originResolution.y * Screen.height));
					}
					else
					{
						Vector2 parentPosition = parent.position;
						parentPosition = new Vector2(parentPosition.x / Dream2DUI.originResolution.x * Screen.width, parentPosition.y / Dream2DUI.originResolution.y * Screen.height);
						Vector2 parentSize = parent.size * Dream2DUI.lowestProportion;

						return Dream2DUI.ScreenToWorldPoint(parentPosition + new Vector2((float)position.x / parent.size.x * parentSize.x, (float)position.y / parent.size.y * parentSize.y));
					}
				}
			}
		}

		protected MeshFilter filter
		{
			get
			{
				// Looked up lazily because the factories may assign m_filter directly, or the
				// component may be added in other ways.
				if (m_filter == null)
				{
					m_filter = GetComponent<MeshFilter>();
				}

				return m_filter;
			}
		}

		public Material material
		{
			get
			{
				return renderer.sharedMaterial;
			}
			set
			{
				if (renderer.sharedMaterial == value)
				{
					return;
				}

				renderer.sharedMaterial = value;
			}
		}

		public Texture2D background
		{
			get
			{
				// Reading background with no material also turns the renderer off as a side
				// effect.
				if (material == null)
				{
					renderer.enabled = false;
					return null;
				}

				return material.mainTexture as Texture2D;
			}
			set
			{
				if ((material.mainTexture as Texture2D) == value)
				{
					return;
				}

				material.mainTexture = value;
			}
		}

		public TextAsset atlasGuide
		{
			get
			{
				return m_atlasGuide;
			}
			set
			{
				if (m_atlasGuide == value)
				{
					return;
				}

				m_atlasGuide = value;

				RecalculateAtlas();
			}
		}

		public bool atlasGuideIsNull
		{
			get
			{
				return atlasGuide == null;
			}
		}

		public string atlasPart
		{
			get
			{
				return m_atlasPart;
			}
			set
			{
				if (m_atlasPart == value)
				{
					return;
				}

				m_atlasPart = value;

				RecalculateAtlas();
			}
		}

		public bool setForDestruction
		{
			get
			{
				return m_setForDestruction;
			}
		}
		#endregion

		#region MonoBehaviour Methods
		private void OnDestroy()
		{
			// Unity destroying the GameObject runs the same detach path as an explicit Destroy
			// call.
			Destroy();
		}
		#endregion

		#region Public Methods
		public virtual void Destroy()
		{
			// Detaches from the parent before requesting destruction, so the parent no longer
			// lists an element that is about to go away.
			if (parent != null)
			{
				parent.RemoveElement(agent);
			}

			GameObject.Destroy(gameObject);
			m_setForDestruction = true;
		}

		public virtual void SetHide(bool hide)
		{
			// Hides both the component and its renderer. The clipped Snap also folds in hidden
			// when deciding whether the renderer is on.
			enabled = renderer.enabled = !hide;
		}

		public void RecalculateDepth()
		{
			// Keeps x and y and takes z from the agent's depth, which controls draw order.
			transform.position = new Vector3(transform.position.x, transform.position.y, agent.depth);
		}

		public void RecalculateWorldPosition()
		{
			Vector3 v = worldPosition;
			// Adds the global ppXOffset and ppYOffset to the converted position, and takes z from
			// depth as RecalculateDepth does.
			transform.position = new Vector3(v.x + Dream2DUI.ppXOffset, v.y + Dream2DUI.ppYOffset, agent.depth);
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Does nothing without a background texture. When there is one, it forces a full mesh
		/// rebuild even if the size did not change, because the UVs may have.
		/// </summary>
		protected virtual void RecalculateAtlas()
		{
			if (background == null)
			{
				return;
			}

			atlasSize = new Point(background.width, background.height);

			if (!atlasGuideIsNull && !string.IsNullOrEmpty(atlasPart))
			{
				atlasCoords = GetCoords(m_atlasPart, m_atlasGuide.text, atlasSize.x, atlasSize.y, out atlasPartRotated);
			}

			Snap(true);
		}

		private static Rect GetCoords(string id, string codings, int width, int height, out bool rotated)
		{
			// Splits the guide into lines and takes the first one whose id matches. The pixel
			// rectangle is divided by the texture size, and y is flipped to a bottom-left origin.
			// Example: on a 256x256 texture, x 32, y 0, w 64, h 32 gives x 0.125, y 1 − 0.125 − 0
			// = 0.875, w 0.25, h 0.125.
			string[] substrings = codings.Split('\n');

			rotated = false;

			for (int i = 0; i < substrings.Length; i++)
			{
				if (id == Generic.GetId(substrings[i]))
				{
					Rect r = Generic.GetRect(substrings[i]);
					r.x = r.x / width;
					r.y = 1 - r.height / height - r.y / height;
					r.width = r.width / width;
					r.height = r.height / height;

					rotated = Generic.GetRotated(substrings[i]);

					return r;
				}
			}

			// failsafe
			return new Rect();
		}

		protected virtual void Snap(bool forceRecalculate)
		{
			// Chooses among four cases: with no atlas part the UVs cover the whole texture (0..1);
			// otherwise they use atlasCoords. Each of these is built either as an unclipped quad
			// or as a quad clipped to the parent.
			Point size = Dream2DUI.OriginSizeToCurrent(this.size);
			Rectangle rectangle = Dream2DUI.OriginRectangleToCurrent(this.rectangle);

			if (atlasGuideIsNull || string.IsNullOrEmpty(m_atlasPart))
			{
				if (parent == null || !clip)
				{
					Snap(new Rect(0f, 0f, 1f, 1f), size, forceRecalculate);
				}
				else
				{
					Snap(rectangle, new Rect(0f, 0f, 1f, 1f), size, forceRecalculate);
				}
			}
			else if (parent == null || !clip)
			{
				Snap(atlasCoords, size, forceRecalculate);
			}
			else
			{
				Snap(rectangle, atlasCoords, atlasSize, forceRecalculate);
			}
		}

		protected virtual void Snap(UnityEngine.Rect atlasCoords, Point size, bool forceRecalculate)
		{
			// get mesh and clear it if exists
			if (!filter.mesh)
			{
				m_filter.mesh = new Mesh();
			}
			else
			{
				// Skips the rebuild when the existing mesh already has the right size. In that
				// case CheckRecalculateMesh has already moved the object.
				if (!forceRecalculate && !CheckRecalculateMesh())
				{
					return;
				}

				m_filter.mesh.Clear();
			}

			// create world position
			RecalculateWorldPosition();

			// now for mesh creation
			m_filter.mesh.vertices = new Vector3[]
			{
				new Vector3(0f, 0f, 0f),
				new Vector3(size.x, 0f, 0f),
				new Vector3(0f, -size.y, 0f),
				new Vector3(size.x, -size.y, 0f)
			};
			// The vertices are ordered top-left, top-right, bottom-left, bottom-right, with y
			// going negative downward. A rotated atlas part is stored turned in the texture, so
			// its UV corners are rotated to match.
			if (!atlasPartRotated)
			{
				m_filter.mesh.uv = new Vector2[]
				{
					new Vector2(atlasCoords.x, atlasCoords.y + atlasCoords.height),
					new Vector2(atlasCoords.x + atlasCoords.width, atlasCoords.y + atlasCoords.height),
					new Vector2(atlasCoords.x, atlasCoords.y),
					new Vector2(atlasCoords.x + atlasCoords.width, atlasCoords.y)
				};
			}
			else
			{
				m_filter.mesh.uv = new Vector2[]
				{
					new Vector2(atlasCoords.x + atlasCoords.width, atlasCoords.y),
					new Vector2(atlasCoords.x + atlasCoords.width, atlasCoords.y + atlasCoords.height),
					new Vector2(atlasCoords.x, atlasCoords.y),
					new Vector2(atlasCoords.x, atlasCoords.y + atlasCoords.height)
				};
			}
			// Two triangles, 0-1-2 and 1-3-2, cover the quad. They depend on the four-vertex order
			// above.
			m_filter.mesh.triangles = new int[] { 0, 1, 2, 1, 3, 2 };
			m_filter.mesh.RecalculateNormals();
			m_filter.mesh.RecalculateBounds();
		}

		protected virtual void Snap(Rectangle rectangle, UnityEngine.Rect atlasCoords, Point atlasSize, bool forceRecalculate)
		{
			// create world position
			RecalculateWorldPosition();

			// get mesh and clear it if exists
			if (!filter.mesh)
			{
				m_filter.mesh = new Mesh();
			}
			else
			{
				m_filter.mesh.Clear();
			}

			// now for clipped mesh creation
			Point parentSize = Dream2DUI.OriginSizeToCurrent(parent.size);

			// These are pixel bounds of the visible part, measured from the element's top-left. A
			// rectangle at x −10 starts 10 pixels in (xStart 10). xEnd shrinks by however far xMax
			// passes the parent's width, so width 40 with xMax 120 inside a 100-wide parent gives
			// xEnd 20.
			int xStart = -Mathf.Min(0, rectangle.x);
			int yStart = Mathf.Min(0, rectangle.y);
			int xEnd = rectangle.width + Mathf.Min(0, parentSize.x - rectangle.xMax);
			int yEnd = rectangle.height + Mathf.Min(0, parentSize.y - rectangle.yMax);

			// An empty or inverted visible region turns the renderer off instead of building a
			// quad.
			if (xEnd <= 0 || xStart >= xEnd || -yEnd >= 0 || yStart <= -yEnd)
			{
				if (renderer.enabled)
				{
					renderer.enabled = false;
				}
			}
			else
			{
				if (!renderer.enabled)
				{
					renderer.enabled = true;
				}
			}

			if (!renderer.enabled)
			{
				// A collapsed mesh keeps four vertices, so the fixed triangle list below still
				// points at valid indices.
				SetDeadMesh(m_filter.mesh);
			}
			else
			{
				m_filter.sharedMesh.vertices = new Vector3[]
				{
					new Vector3(xStart, yStart),
					new Vector3(xEnd, yStart),
					new Vector3(xStart, -yEnd),
					new Vector3(xEnd, -yEnd)
				};

				if (atlasPartRotated)
				{
					// Swaps width and height without a temporary, because the clip offsets for a
					// rotated part run along the other texture axis.
					atlasSize.x = atlasSize.x + atlasSize.y; 
					atlasSize.y = atlasSize.x - atlasSize.y; 
					atlasSize.x = atlasSize.x - atlasSize.y;
				}

				// Converts clipped pixel offsets into UV offsets, which are added to the part's
				// own UV rectangle below.
				float x = (float)xStart / atlasSize.x;
				float y = (float)yStart / atlasSize.y;
				float xx = (float)xEnd / atlasSize.x;
				float yy = (float)yEnd / atlasSize.y;

				if (!atlasPartRotated)
				{
					float xLeft = atlasCoords.x + x;
					float yTop = atlasCoords.y + atlasCoords.height + y;
					float xRight = atlasCoords.x + xx;
					float yBottom = atlasCoords.y + atlasCoords.height - yy;

					m_filter.sharedMesh.uv = new Vector2[]
					{
						new Vector2(xLeft, yTop),
						new Vector2(xRight, yTop),
						new Vector2(xLeft, yBottom),
						new Vector2(xRight, yBottom)
					};
				}
				else
				{
					float xRight = atlasCoords.x + atlasCoords.width + y;
					float yTop = atlasCoords.y + x;
					float xLeft = atlasCoords.x + (atlasCoords.width - yy);
					float yBottom = atlasCoords.y + atlasCoords.height - (atlasCoords.height - xx);

					m_filter.sharedMesh.uv = new Vector2[]
					{
						new Vector2(xRight, yTop),
						new Vector2(xRight, yBottom),
						new Vector2(xLeft, yTop),
						new Vector2(xLeft, yBottom)
					};
				}
			}

			// a hidden element stays hidden, with its mesh ready for when it shows
			renderer.enabled = renderer.enabled && !hidden;

			// final mesh settings
			m_filter.mesh.triangles = new int[] { 0, 1, 2, 1, 3, 2 };
			m_filter.mesh.RecalculateNormals();
			m_filter.mesh.RecalculateBounds();
		}

		/// <summary>
		/// Puts all four vertices and UVs at zero, giving a quad with no area that draws nothing.
		/// </summary>
		protected virtual void SetDeadMesh(Mesh mesh)
		{
			mesh.vertices = new Vector3[]
			{
				new Vector3(0f, 0f, 0f),
				new Vector3(0f, 0f, 0f),
				new Vector3(0f, 0f, 0f),
				new Vector3(0f, 0f, 0f)
			};
			mesh.uv = new Vector2[]
			{
				new Vector2(0f, 0f),
				new Vector2(0f, 0f),
				new Vector2(0f, 0f),
				new Vector2(0f, 0f)
			};
		}

		protected bool CheckRecalculateMesh()
		{
			// Returns false only when the mesh already exists and vertex 1's x and vertex 2's y
			// match the stored size (swapped for rotated parts). True means the caller must
			// rebuild.
			if (m_filter.mesh.vertexCount > 0)
			{
				if (!atlasPartRotated)
				{
					if (m_filter.mesh.vertices[1].x == m_size.x && m_filter.mesh.vertices[2].y == -m_size.y)
					{
						// mesh already has correct size so only recalculate world position
						RecalculateWorldPosition();

						return false;
					}
				}
				else
				{
					if (m_filter.mesh.vertices[1].x == m_size.y && m_filter.mesh.vertices[2].y == -m_size.x)
					{
						// mesh already has correct size so only recalculate world position
						RecalculateWorldPosition();

						return false;
					}
				}
			}

			return true;
		}
		#endregion
	}
}
