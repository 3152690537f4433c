// AnchorPosition.cs

namespace JalsaNo
{
	/// <summary>
	/// Defines the possible anchor positions when zooming a stereo pair.
	/// </summary>
	public enum AnchorPosition
	{
		/// <summary>
		/// Values are fixed explicitly so stored numbers keep their meaning.
		/// </summary>
		Top = 0,
		Center = 1,
		Bottom = 2,
		Left = 3,
		Right = 4
	}
}
