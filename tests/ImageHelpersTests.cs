/*
 * Checks how ImageHelpers fits a picture into a box and crops it with slop, by comparing
 * rectangles, sizes and pixel colours of small drawn bitmaps.
 */
using System.Drawing;
using Xunit;

namespace JalsaNo.Tests
{
	/// <summary>
	/// The fitting and cropping rules that the crops rest on.
	/// </summary>
	public class ImageHelpersTests
	{
		[Fact]
		public void APortraitPictureIsFittedToTheBoxHeightAndCentred()
		{
			using (Bitmap portrait = new Bitmap(100, 200))
			using (Graphics g = Graphics.FromImage(portrait))
			{
				g.Clear(Color.Blue);
				// A 100×200 picture in a 300×300 box scales by 300 / 200 = 1.5 to 150×300, so it
				// is centred at x = (300 − 150) / 2 = 75.
				Assert.Equal(new Rectangle(75, 0, 150, 300), ImageHelpers.GetScaleBoundRect(new Size(300, 300), portrait));
				Bitmap shown = ImageHelpers.ShrinkToFit(new Size(300, 300), portrait);
				Assert.Equal(new Size(300, 300), shown.Size);
				Ui.AssertColor(Color.Gray, shown.GetPixel(30, 150));
				Ui.AssertColor(Color.Blue, shown.GetPixel(150, 150));
				Ui.AssertColor(Color.Gray, shown.GetPixel(270, 150));
			}
		}

		[Fact]
		public void ACropGrowsByHalfTheSlopOnEachSideAndIsGrayPastTheSource()
		{
			using (Bitmap source = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(source))
			{
				g.Clear(Color.Red);
				source.SetPixel(1, 1, Color.Blue);
				// Slop 0.5 of a 4-pixel side adds 2 pixels, one on each side, so the 6×6 crop
				// starts at source (1, 1), the blue pixel.
				Bitmap grown = ImageHelpers.Crop(source, new Rectangle(2, 2, 4, 4), 0.5f);
				Assert.Equal(new Size(6, 6), grown.Size);
				Ui.AssertColor(Color.Blue, grown.GetPixel(0, 0));
				Bitmap past = ImageHelpers.Crop(source, new Rectangle(-2, 8, 4, 4), 0);
				Ui.AssertColor(Color.Gray, past.GetPixel(0, 0));
				// This crop covers source x −2..1 and y 8..11, so (3, 1) reads red source pixel
				// (1, 9) and (3, 2) reads row 10, past the bottom.
				Ui.AssertColor(Color.Red, past.GetPixel(3, 1));
				Ui.AssertColor(Color.Gray, past.GetPixel(3, 2));
			}
		}
	}
}
