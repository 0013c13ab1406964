using UnityEngine;

namespace Dream2D.UI.Core
{
	/// <summary>
	/// A class used for fast and optimized 2D user interface groups
	/// </summary>
	public class CoreGrp : CoreElem
	{
		#region Protected Fields
		protected Dream2DGroup m_agent;
		#endregion

		#region Overrides
		/// <summary>
		/// Sets if the UI element hides or not.
		/// </summary>
		/// <param name="hide">If true, it will hide otherwise it won't.</param>
		public override void SetHide(bool hide)
		{
			// Only this component is disabled; the GameObject itself stays active.
			enabled = !hide;
		}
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
		public static CoreGrp CreateInstance(Dream2DGroup agent, string name, Rectangle rectangle)
		{
			return CreateInstance(agent, name, rectangle.position, rectangle.size);
		}

		public static CoreGrp CreateInstance(Dream2DGroup agent, string name, Point position, Point size)
		{
			GameObject go = new GameObject(name);
			// Appends the hash code so groups made with the same name get different object names,
			// though hash codes can collide.
			go.name = go.name + go.GetHashCode();
			go.layer = 31;

			CoreGrp grp = go.AddComponent<CoreGrp>();
			grp.m_agent = agent;
			grp.m_position = position;
			grp.m_size = size;

			grp.RecalculateDepth();

			return grp;
		}
		#endregion

		#region Protected Core Methods
		/// <summary>
		/// forceRecalculate is ignored; every snap recomputes the world position.
		/// </summary>
		protected override void Snap(bool forceRecalculate)
		{
			RecalculateWorldPosition();
		}
		#endregion
	}
}
