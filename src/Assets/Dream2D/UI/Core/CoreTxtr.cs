/*
 * Creates a textured UI element. Its factory makes a GameObject on layer 31 with a MeshFilter and
 * a shadowless MeshRenderer that uses the given material. It then writes the base fields directly,
 * builds atlas UVs and the mesh through RecalculateAtlas, and sets depth.
 */
using Talvolor;
using UnityEngine;

namespace Dream2D.UI.Core
{
	/// <summary>
	/// A class used for fast and optimized 2D textures
	/// </summary>
	public class CoreTxtr : CoreElem
	{
		#region Protected Fields
		protected Dream2DTexture m_agent;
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

		#region Public Static Methods
		public static CoreTxtr CreateInstance(Dream2DTexture agent, string name, Rectangle rectangle, Material material, TextAsset atlasGuide, string atlasPart)
		{
			return CreateInstance(agent, name, rectangle.position, rectangle.size, material, atlasGuide, atlasPart);
		}

		public static CoreTxtr CreateInstance(Dream2DTexture agent, string name, Point position, Point size, Material material, TextAsset atlasGuide, string atlasPart)
		{
			GameObject go = new GameObject(name);
			go.name = go.name + go.GetHashCode();
			go.layer = 31;

			CoreTxtr txtr = go.AddComponent<CoreTxtr>();
			txtr.m_filter = go.AddComponent<MeshFilter>();

			MeshRenderer renderer = go.AddComponent<MeshRenderer>();
			renderer.castShadows = false;
			renderer.receiveShadows = false;
			renderer.sharedMaterial = material;

			txtr.m_agent = agent;
			txtr.m_atlasGuide = atlasGuide;
			// Assigning the fields directly skips the setters, each of which would call
			// RecalculateAtlas. The single call below builds everything once, with all values in
			// place.
			txtr.m_atlasPart = atlasPart;
			txtr.m_position = position;
			txtr.m_size = size;

			txtr.RecalculateAtlas();
			txtr.RecalculateDepth();

			return txtr;
		}
		#endregion
	}
}
