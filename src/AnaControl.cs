/*
 * Keeps a left and right source image, builds display-sized components of each for the current
 * anaglyph mode, and composes them into the owning view's picture box. Setting LeftBitmap or
 * RightBitmap rebuilds that side's display copy with a code chosen from CurrentMode. NewMode
 * re-runs both setters once both images exist, so the copies match the new mode before the redraw.
 * View must be set before any left image is assigned.
 */
namespace JalsaNo 
{ 
	using System.Drawing;
	using System.Drawing.Imaging;



	public class AnaControl
	{
		System.Drawing.Bitmap leftBitmap;
		System.Drawing.Bitmap rightBitmap;
		private System.Drawing.Bitmap leftDisplayBitmap;
		private System.Drawing.Bitmap rightDisplayBitmap;
		private AnaglyphView parentView;

		public AnaglyphView View { get { return parentView; } set { parentView = value; } }
		public AnaModes CurrentMode { get { return currentMode; } set { currentMode = value; } }
		public int BlendMode { get { return blendMode; } set { blendMode = value; } }
		public Bitmap LeftDisplayBitmap { get { return leftDisplayBitmap; } }
		public Bitmap RightDisplayBitmap { get { return rightDisplayBitmap; } }
		private AnaModes currentMode;
		private float slopRatio = 0;
		private int blendMode;

		public Bitmap LeftBitmap
		{
			get
			{
				return leftBitmap;
			}
			// The old display copy is disposed before it is replaced, and modes not listed fall to
			// the red/cyan code. The view is sized to the display image plus margins: a 640x480
			// copy gives a 715x565 view.
			set
			{
				leftBitmap = value;
				if (leftDisplayBitmap != null)
					leftDisplayBitmap.Dispose();

				int mode = 1;
				switch (CurrentMode)
				{
					default:
					case AnaModes.RedCyanFullColor:
						mode = 1;
						break;

					case AnaModes.GreenMagentaFullColor:
						mode = 2;
						break;

					case AnaModes.MagentaGreenFullColor:
						mode = 5;
						break;

				}
				leftDisplayBitmap = ImageHelpers.MakeDisplayAnaComponent(
                    new Size(640, 640),
					leftBitmap,
													  0,
													  mode, CurrentMode);
				Size sz = leftDisplayBitmap.Size;
				sz.Height += 85;
				sz.Width += 75;
				View.Size = sz;
			}
		}

		public Bitmap RightBitmap
		{
			get
			{
				return rightBitmap;
			}
			// Same rebuild as the left side, but with its own component codes and no view resize.
			set
			{
				int mode = 6;

				switch (CurrentMode)
				{
					default:
					case AnaModes.RedCyanFullColor:
						mode = 6;
						break;

					case AnaModes.GreenMagentaFullColor:
						mode = 5;
						break;

					case AnaModes.MagentaGreenFullColor:
						mode = 2;
						break;

				}

				rightBitmap = value;
				if (rightDisplayBitmap != null)
					rightDisplayBitmap.Dispose();
				rightDisplayBitmap = ImageHelpers.MakeDisplayAnaComponent(new Size(640, 640), rightBitmap,
																				0,
																				mode, CurrentMode);
			}
		}

		public float SlopRatio
		{
			get
			{
				return slopRatio;
			}
			set
			{
				slopRatio = value;
			}
		}

		private void ShowAnaNewMode()
		{
			ImageHelpers help = new ImageHelpers();
			Image             bitmap;

			bitmap = help.MakeAnaglyph(LeftDisplayBitmap, RightDisplayBitmap, View.AnaShift, SlopRatio, false,BlendMode);

			if (bitmap != null)
			{
				// The previous image is disposed only after the box holds the new one, so the box
				// never shows a disposed image.
				Image old = View.PictureBox.Image;
				View.PictureBox.Image = bitmap;
				if (old != null)
					old.Dispose();
			}
		}

		public AnaControl(AnaglyphView view, AnaModes mode)
		{
			View = view;
			NewMode(mode);
		}

		public void NewMode(AnaModes mode)
		{
			switch (mode)
			{
				case AnaModes.RedCyanFullColor:
				case AnaModes.RedCyanTweakedColor:
				case AnaModes.RedCyanGrayscaleRed:
				case AnaModes.RedCyanBlackWhite:
					BlendMode = 1;
					break;

				case AnaModes.GreenMagentaFullColor:
					BlendMode = 2;
					break;

				case AnaModes.MagentaGreenFullColor:
					BlendMode = 5;
					break;
			}

			// BlendMode is set before this check, so it follows the mode even when the method
			// returns early.
			if (mode == CurrentMode)
				return;

			if (LeftBitmap == null || RightBitmap == null)
				return;

			// CurrentMode must change before the setters run, because they read it to pick
			// component codes.
			CurrentMode = mode;

			LeftBitmap = LeftBitmap;
			RightBitmap = RightBitmap;

			ShowAnaNewMode();
		}
	}
}
