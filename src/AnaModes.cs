// AnaModes.cs

namespace JalsaNo
{
	/// <summary>
	/// Explicit values 0 to 5 keep each member's integer fixed, whatever the declaration order.
	/// </summary>
	public enum AnaModes 
	{
		RedCyanFullColor = 0,
		RedCyanTweakedColor = 1,
		RedCyanGrayscaleRed = 2,
		RedCyanBlackWhite = 3,
		GreenMagentaFullColor = 4,
		MagentaGreenFullColor  = 5
	}
}
