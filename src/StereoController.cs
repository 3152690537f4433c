/*
 * Holds state shared with StereoCardForm: the left and right bitmaps that its DoDraw paints, and a
 * back reference to that form. The form creates this object and sets View to itself. The other
 * properties store mode and offset values as given, with no checks.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace JalsaNo
{
	/// <summary>
	/// Summary description for StereoController.
	/// </summary>
	public class StereoController
	{
		public StereoController()
		{

		}
		
		/// <summary>
		/// Back link to the owning form, set by that form's constructor.
		/// </summary>
		private StereoCardForm parentView;

		public StereoCardForm View
		{
			get {return parentView;}
			set {parentView = value;}
		}

		private Point rightSize;
		private Size rightExpansion;

		public Point RightSize
		{
			get {return rightSize;}
			set {rightSize = value;}
		}

		public Size RightExpansion
		{
			get {return rightExpansion;}
			set {rightExpansion = value;}
		}

		/// <summary>
		/// The currents selected stereo mode.
		/// </summary>
		private AnaModes currentMode;
		public AnaModes CurrentMode
		{
			get {return currentMode;}
			set {currentMode = value;}
		}

		private int blendMode;
		public int BlendMode
		{
			get {return blendMode;}
			set {blendMode = value;}
		}
		/// <summary>
		/// DoDraw reads this bitmap's width and height first and uses them as the source size for
		/// both images, so it must be set before the card paints.
		/// </summary>
		private Bitmap leftBitmap;

		public Bitmap LeftBitmap
		{
			get {return leftBitmap;}
			set {leftBitmap = value;}
		}

		private Bitmap rightBitmap;
		public Bitmap RightBitmap
		{
			get{return rightBitmap;}
			set{rightBitmap = value;}
		}

		private int slop = 0;
		private int nativeSlop = 0;
		

		public int Slop
		{
			get {return slop;}
			set {slop = value;}
		}

		public int NativeSlop
		{
			get {return nativeSlop;}
			set {nativeSlop = value;}
		}
}
}
