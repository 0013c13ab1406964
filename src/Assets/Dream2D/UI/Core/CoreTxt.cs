/*
 * Renders a string as one mesh made from per-character glyph quads of a Dream2DFont. Each
 * setting's setter stores the value and calls RecalculateText, which clears the mesh, measures the
 * widest line with Calculate, and then lays out and merges the glyph meshes in
 * CalculateAndCombine. When the agent is centered, the layout is shifted left by half the scaled
 * width. The two-character sequences backslash-n and backslash-t act as a line break and a tab.
 * When the element is clipped, glyphs are trimmed to the parent, and the whole renderer is turned
 * off once the text lies outside the parent.
 */
using Talvolor;
using UnityEngine;

namespace Dream2D.UI.Core
{
	/// <summary>
	/// A class used for fast and optimized 2D texts
	/// </summary>
	public class CoreTxt : CoreElem
	{
		#region Protected Fields
		protected Dream2DText m_agent;
		#endregion

		#region Private Fields
		private string m_text;

		/// <summary>
		/// Starting y of the first line. Each line break adds the scaled ySpacing.
		/// </summary>
		private int m_yBase;

		private int m_spaceCharWidth;

		private int m_xSpacing;
		private int m_ySpacing;

		private Dream2DFont m_font;

		/// <summary>
		/// Width of the widest line in unscaled font units, as measured by Calculate.
		/// </summary>
		private int m_fullWidth;
		#endregion

		#region Accessors
		public override Dream2DElement agent
		{
			get
			{
				return m_agent;
			}
		}
		#endregion

		#region Properties
		public string text
		{
			get
			{
				return m_text;
			}
			set
			{
				if (m_text == value)
				{
					return;
				}

				m_text = value;

				RecalculateText();
			}
		}

		public int yBase
		{
			get
			{
				return m_yBase;
			}
			set
			{
				if (m_yBase == value)
				{
					return;
				}

				m_yBase = value;

				RecalculateText();
			}
		}

		public int spaceCharWidth
		{
			get
			{
				return m_spaceCharWidth;
			}
			set
			{
				if (m_spaceCharWidth == value)
				{
					return;
				}

				m_spaceCharWidth = value;

				RecalculateText();
			}
		}

		public int xSpacing
		{
			get
			{
				return m_xSpacing;
			}
			set
			{
				if (m_xSpacing == value)
				{
					return;
				}

				m_xSpacing = value;

				RecalculateText();
			}
		}

		public int ySpacing
		{
			get
			{
				return m_ySpacing;
			}
			set
			{
				if (m_ySpacing == value)
				{
					return;
				}

				m_ySpacing = value;

				RecalculateText();
			}
		}

		public Dream2DFont font
		{
			get
			{
				return m_font;
			}
			set
			{
				if (m_font == value)
				{
					return;
				}

				m_font = value;

				RecalculateText();
			}
		}

		public int fullWidth
		{
			get
			{
				return m_fullWidth;
			}
		}
		#endregion

		#region Public Static Methods
		public static CoreTxt CreateInstance(Dream2DText agent, string name, Rectangle rectangle, Material material, Dream2DFont font, string text, int yBase, int spaceCharWidth, int xSpacing, int ySpacing)
		{
			return CreateInstance(agent, name, rectangle.position, rectangle.size, material, font, text, yBase, spaceCharWidth, xSpacing, ySpacing);
		}

		public static CoreTxt CreateInstance(Dream2DText agent, string name, Point position, Point size, Material material, Dream2DFont font, string text, int yBase, int spaceCharWidth, int xSpacing, int ySpacing)
		{
			GameObject go = new GameObject(name);
			go.name = go.name + go.GetHashCode();
			go.layer = 31;

			CoreTxt txt = go.AddComponent<CoreTxt>();
			txt.m_filter = go.AddComponent<MeshFilter>();

			MeshRenderer renderer = go.AddComponent<MeshRenderer>();
			renderer.castShadows = false;
			renderer.receiveShadows = false;
			renderer.sharedMaterial = material;

			txt.m_agent = agent;
			txt.m_position = position;
			txt.m_size = size;
			// Writes the fields directly, without the setters, so text is not built before the
			// material's texture size is known. RecalculateAtlas below then builds it once.
			txt.SetTextSettings(text, yBase, spaceCharWidth, xSpacing, ySpacing, font);

			txt.RecalculateAtlas();
			txt.RecalculateDepth();

			return txt;
		}
		#endregion

		#region Overrides
		protected override void RecalculateAtlas()
		{
			// Uses the material's texture size and ignores any atlas guide. Glyph UVs come from
			// the font.
			atlasSize = new Point(material.mainTexture.width, material.mainTexture.height);

			Snap(true);
		}

		/// <summary>
		/// Always rebuilds the text; forceRecalculate has no effect here.
		/// </summary>
		protected override void Snap(bool forceRecalculate)
		{
			RecalculateWorldPosition();

			// calculate text
			RecalculateText();
		}
		#endregion

		#region Private Methods
		private void SetTextSettings(string text, int yBase, int spaceCharWidth, int xSpacing, int ySpacing, Dream2DFont font)
		{
			m_text = text;

			m_yBase = yBase;
			m_spaceCharWidth = spaceCharWidth;

			m_xSpacing = xSpacing;
			m_ySpacing = ySpacing;

			m_font = font;
		}

		private void RecalculateText()
		{
			// Clearing first means null or empty text leaves an empty mesh, and fullWidth keeps
			// its old value.
			filter.mesh.Clear();

			if (string.IsNullOrEmpty(m_text))
			{
				return;
			}

			m_fullWidth = Calculate();

			// Centering example: fullWidth 200 with lowestProportion 0.5 gives an offset of
			// (int)(100 × 0.5) = 50.
			CalculateAndCombine(m_agent.centered ? (int)((m_fullWidth * Dream2DUI.lowestProportion) * 0.5f) : 0);
		}

		/// <summary>
		/// Walks the string tracking the running x and keeps the largest x reached, so the widest
		/// line wins. Example: "ab" with xAdvance 10 each and xSpacing 2 returns 24. Spaces add
		/// spaceCharWidth without xSpacing, and a tab adds 50.
		/// </summary>
		private int Calculate()
		{
			int len = m_text.Length;

			float endSum = 0; // the x pos where the text stops
			float xPos = 0;
			float advance = 0;

			float tabSize = 50;

			for (int i = 0; i < len; i++)
			{
				advance = 0;

				if (i + 1 < len && m_text[i] == '\\' && (m_text[i + 1] == 'n' || m_text[i + 1] == 't'))
				{
					if (m_text[i + 1] == 'n')
					{
						xPos = 0;
						advance = 0;
					}
					else if (m_text[i + 1] == 't')
					{
						xPos += tabSize;
					}

					// Skips the n or t so the escape counts as one step.
					i++;
				}
				else if (m_text[i] == ' ')
				{
					xPos += m_spaceCharWidth;
				}
				else
				{
					// Glyphs are looked up by a one-character string.
					Dream2DGlyph g = font.GetGlyph(m_text[i] + string.Empty);

					advance = g.xAdvance + xSpacing;
				}

				xPos += advance;

				if (xPos > endSum)
				{
					endSum = xPos;
				}
			}

			return (int)endSum;
		}

		private void CalculateAndCombine(int xOffset)
		{
			int len = m_text.Length;

			// One CombineInstance per character, so each index lines up with the string. Spaces
			// and escapes get empty meshes.
			CombineInstance[] combineInstance = new CombineInstance[len];

			bool noGlyph = false;
			bool isEscapeSequence = false;
			float xPos = 0;
			float yPos = yBase;
			float xFinal = 0;
			float yFinal = 0;

			float spaceCharWidth = m_spaceCharWidth * Dream2DUI.lowestProportion;
			float xSpacing = this.xSpacing * Dream2DUI.lowestProportion;
			float ySpacing = this.ySpacing * Dream2DUI.lowestProportion;
			float tabSize = 50 * Dream2DUI.lowestProportion;

			Vector2 posV = Vector2.zero;
			Vector2 sizeV = Vector2.zero;

			for (int i = 0; i < len; i++)
			{
				noGlyph = false;
				isEscapeSequence = false;
				posV = Vector2.zero;
				sizeV = Vector2.zero;

				// A backslash not followed by n or t falls through and is drawn as a glyph. A
				// trailing backslash is drawn too, because i + 1 is then past the end.
				if (i + 1 < len && m_text[i] == '\\')
				{
					if (m_text[i + 1] == 'n')
					{
						xPos = 0;
						yPos += ySpacing;

						noGlyph = true;
						isEscapeSequence = true;
					}
					else if (m_text[i + 1] == 't')
					{
						xPos += tabSize;

						noGlyph = true;
						isEscapeSequence = true;
					}
				}
				else if (m_text[i] == ' ')
				{
					xPos += spaceCharWidth;

					noGlyph = true;
				}

				if (!noGlyph)
				{
					Dream2DGlyph g = font.GetGlyph(m_text[i] + string.Empty);

					posV = new Vector2(g.xOffset * Dream2DUI.lowestProportion, g.yOffset * Dream2DUI.lowestProportion);
					// A rotated glyph swaps its width and height on screen.
					sizeV = g.rotated ? new Vector2(g.height * Dream2DUI.lowestProportion, g.width * Dream2DUI.lowestProportion) : new Vector2(g.width * Dream2DUI.lowestProportion, g.height * Dream2DUI.lowestProportion);

					// The centering offset is subtracted here. The glyph's yOffset moves it up,
					// since y grows downward in this layout.
					xFinal = xPos + posV.x - xOffset;
					yFinal = yPos - posV.y;

					combineInstance[i].transform = Matrix4x4.TRS(new Vector2(xFinal, yFinal), Quaternion.identity, Vector3.one);
					// The clipped mesh needs the glyph's position relative to the parent. It is
					// the element's rectangle plus the layout offset, with y subtracted to match
					// the downward layout.
					combineInstance[i].mesh = (parent == null || !clip) ? UnclippedGlyphMesh(new Rect(xFinal, yFinal, sizeV.x, sizeV.y), g.uvNormalized, g.rotated) : ClippedGlyphMesh(new Rectangle(rectangle.x + xFinal, rectangle.y - yFinal, sizeV.x, sizeV.y), g.uvNormalized, atlasSize, g.rotated);

					xPos += (g.xAdvance * Dream2DUI.lowestProportion) + xSpacing;
				}
				else
				{
					combineInstance[i].mesh = new Mesh();
					if (isEscapeSequence)
					{
						// Gives the escape's second character an empty mesh as well, and advances
						// i past it.
						combineInstance[++i].mesh = new Mesh();
					}
				}
			}

			// CombineMeshes bakes each instance's transform into the merged mesh, so the temporary
			// glyph meshes can be destroyed right after.
			m_filter.mesh.CombineMeshes(combineInstance);

			for (int i = 0; i < len; i++)
			{
				GameObject.Destroy(combineInstance[i].mesh);
			}

			m_filter.mesh.RecalculateNormals();
			m_filter.mesh.RecalculateBounds();

			// Checks the element against the parent's size using the combined renderer bounds. It
			// turns the renderer back on only if the element is not hidden.
			if (parent != null && clip)
			{
				if (position.x > parent.size.x || position.y > parent.size.y || position.x + renderer.bounds.size.x < 0 || position.y + renderer.bounds.size.y < 0)
				{
					if (renderer.enabled)
					{
						renderer.enabled = false;
					}
				}
				else if (!renderer.enabled && !hidden)
				{
					renderer.enabled = true;
				}
			}
		}

		/// <summary>
		/// Builds the quad at the local origin using only the rectangle's width and height. Its
		/// placement comes from the CombineInstance transform.
		/// </summary>
		private Mesh UnclippedGlyphMesh(Rect elementLocalRect, Rect atlasCoords, bool rotated)
		{
			Mesh mesh = new Mesh();

			mesh.vertices = new Vector3[]
			{
				new Vector3(0f, 0f, 0f),
				new Vector3(elementLocalRect.width, 0f, 0f),
				new Vector3(0f, -elementLocalRect.height, 0f),
				new Vector3(elementLocalRect.width, -elementLocalRect.height, 0f)
			};
			if (!rotated)
			{
				mesh.uv = new Vector2[]
				{
					new Vector2(atlasCoords.x, atlasCoords.y + atlasCoords.height),
					new Vector2(atlasCoords.x + atlasCoords.width, atlasCoords.y + atlasCoords.height),
					new Vector2(atlasCoords.x, atlasCoords.y),
					new Vector2(atlasCoords.x + atlasCoords.width, atlasCoords.y)
				};
			}
			else
			{
				mesh.uv = new Vector2[]
				{
					new Vector2(atlasCoords.x + atlasCoords.width, atlasCoords.y),
					new Vector2(atlasCoords.x + atlasCoords.width, atlasCoords.y + atlasCoords.height),
					new Vector2(atlasCoords.x, atlasCoords.y),
					new Vector2(atlasCoords.x, atlasCoords.y + atlasCoords.height)
				};
			}
			mesh.triangles = new int[] { 0, 1, 2, 1, 3, 2 };
			mesh.RecalculateBounds();

			return mesh;
		}

		private Mesh ClippedGlyphMesh(Rectangle glyphLocalRect, Rect atlasCoords, Point atlasSize, bool rotated)
		{
			Mesh mesh = new Mesh();

			// now for clipped mesh creation
			int xStart = -Mathf.Min(0, glyphLocalRect.x);
			// This is the same trimming as CoreElem's clipped Snap, but measured against the
			// parent rectangle's size. A glyph wholly outside the parent becomes a zero-area quad.
			int yStart = Mathf.Min(0, glyphLocalRect.y);
			int xEnd = glyphLocalRect.width + Mathf.Min(0, parent.rectangle.width - glyphLocalRect.xMax);
			int yEnd = glyphLocalRect.height + Mathf.Min(0, parent.rectangle.height - glyphLocalRect.yMax);

			if (xEnd <= 0 || xStart >= xEnd || -yEnd >= 0 || yStart <= -yEnd)
			{
				mesh.vertices = new Vector3[] { new Vector3(), new Vector3(), new Vector3(), new Vector3() };
				mesh.uv = new Vector2[] { new Vector2(), new Vector2(), new Vector2(), new Vector2() };
			}
			else
			{
				mesh.vertices = new Vector3[]
				{
					new Vector3(xStart, yStart),
					new Vector3(xEnd, yStart),
					new Vector3(xStart, -yEnd),
					new Vector3(xEnd, -yEnd)
				};

				if (rotated)
				{
					atlasSize.x = atlasSize.x + atlasSize.y;
					atlasSize.y = atlasSize.x - atlasSize.y;
					atlasSize.x = atlasSize.x - atlasSize.y;
				}

				float x = (float)xStart / atlasSize.x;
				float y = (float)yStart / atlasSize.y;
				float xx = (float)xEnd / atlasSize.x;
				float yy = (float)yEnd / atlasSize.y;

				if (!rotated)
				{
					float xLeft = atlasCoords.x + x;
					float yTop = atlasCoords.y + atlasCoords.height + y;
					float xRight = atlasCoords.x + xx;
					float yBottom = atlasCoords.y + atlasCoords.height - yy;

					mesh.uv = new Vector2[]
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

					mesh.uv = new Vector2[]
					{
						new Vector2(xRight, yTop),
						new Vector2(xRight, yBottom),
						new Vector2(xLeft, yTop),
						new Vector2(xLeft, yBottom)
					};
				}
			}

			// final mesh settings
			mesh.triangles = new int[] { 0, 1, 2, 1, 3, 2 };
			mesh.RecalculateBounds();

			return mesh;
		}
		#endregion
	}
}
