namespace PIMControls
{
	/// <summary>
	/// Used to determine which icon or symbol should be drawn in front of a appointment
	/// </summary>
	public enum BulletDrawMode
	{
		/// <summary>
		/// A icon or else a bullet will be drawn.
		/// </summary>
		DRAW_ICON_OR_SYMBOL,
		/// <summary>
		/// Only draws a bullet when a icon has been found in the subject.
		/// </summary>
		DRAW_ONLY_WHEN_ICON
	}
}
