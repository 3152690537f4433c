using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace JalsaNo.Tests
{
	/// <summary>
	/// Preview 3D > Anaglyph...: the window, its six schemes, the shift sliders and saving.
	/// </summary>
	public class AnaglyphTests
	{
		static readonly Color LeftColor = Color.FromArgb(200, 50, 100), RightColor = Color.FromArgb(30, 180, 90);

		/// <summary>
		/// Both pictures open with a crop in their middle, and the anaglyph window shown.
		/// </summary>
		static AnaglyphView Preview(Form1 form)
		{
			form.SelectionRectLeft.Selection = new UnitCrop(0.3f, 0.3f, 0.6f, 0.7f);
			form.SelectionRectRight.Selection = new UnitCrop(0.3f, 0.3f, 0.6f, 0.7f);
			Ui.Click(form, "menuItem5_Click");
			return Ui.Get<AnaglyphView>(form, "anaglyphColorForm");
		}

		static Form1 OpenPair(string name, Action<Graphics> drawRight = null)
		{
			return Ui.Open(Ui.Picture(name + "-left.png", 400, 300, LeftColor), Ui.Picture(name + "-right.png", 400, 300, RightColor, drawRight));
		}

		static Color Center(Image image)
		{
			return ((Bitmap)image).GetPixel(image.Width / 2, image.Height / 2);
		}

		/// <summary>
		/// Saves the anaglyph through the window's menu as a TIFF and reads it back.
		/// </summary>
		static Bitmap SaveTiff(AnaglyphView view, string name)
		{
			string path = Path.Combine(Ui.Folder, name + ".tif");
			Ui.Answer(() => Ui.Click(view, "menuItem2_Click"), Ui.File(path, 2));
			using (Bitmap saved = new Bitmap(path))
				return new Bitmap(saved);
		}

		[Fact]
		public void PreviewShowsTheRedCyanAnaglyphOfBothCropsAndNeedsBothPicturesAndACrop()
		{
			using (Form1 form = Ui.Open(Ui.Picture("one.png", 100, 100, LeftColor), null))
			{
				Ui.Answer(() => Ui.Click(form, "menuItem5_Click"), Ui.Expect("Load in a LEFT and RIGHT image before choosing 3D view"));
			}
			using (Form1 form = OpenPair("preview"))
			{
				// Without a crop there is nothing to cut.
				Ui.Answer(() => Ui.Click(form, "menuItem5_Click"), Ui.Expect("Invalid Selection"));
				AnaglyphView view = Preview(form);
				Assert.True(view.Visible);
				Assert.Equal(AnaModes.RedCyanFullColor, view.AnaController.CurrentMode);
				Ui.AssertColor(Color.FromArgb(200, 180, 90), Center(view.PictureBox.Image));
			}
		}

		[Fact]
		public void EachSchemeGivesItsOwnColoursInThePreviewAndTheSavedFile()
		{
			Color[] expected = {
				Color.FromArgb(200, 180, 90),	// red/cyan: red from the left, green and blue from the right
				Color.FromArgb(200, 135, 72),	// tweaked: the right image takes some of its red into green and blue
				Color.FromArgb(100, 180, 90),	// grayscale red: the left image in grays
				Color.FromArgb(100, 124, 124),	// black/white: both in grays
				Color.FromArgb(30, 50, 90),		// green/magenta: green from the left
				Color.FromArgb(200, 180, 100)};	// magenta/green: red and blue from the left
			using (Form1 form = OpenPair("schemes"))
			{
				AnaglyphView view = Preview(form);
				ComboBox schemes = Ui.Get<ComboBox>(view, "cbAnaMode");
				for (int i = expected.Length - 1; i >= 0; i--)
				{
					schemes.SelectedIndex = i;
					Assert.Equal((AnaModes)i, view.AnaController.CurrentMode);
					Ui.AssertColor(expected[i], Center(view.PictureBox.Image));
					Ui.AssertColor(expected[i], Center(SaveTiff(view, "scheme" + i)));
				}
			}
		}

		[Fact]
		public void SlidersMoveTheRightImageAgainstTheLeftAndTheSavedFileTakesTheShiftAtFullSize()
		{
			// The right picture turns white from x = 200, in the middle of the crop.
			using (Form1 form = OpenPair("shift", g => g.FillRectangle(Brushes.White, 200, 0, 200, 300)))
			{
				AnaglyphView view = Preview(form);
				int before = Edge(SaveTiff(view, "unshifted"));
				TrackBar horizontal = Ui.Get<TrackBar>(view, "tbHorizontal"), vertical = Ui.Get<TrackBar>(view, "tbVertical");
				horizontal.Value = horizontal.Maximum;
				Ui.Call(view, "tbHorizontal_Scroll", horizontal, EventArgs.Empty);
				vertical.Value = vertical.Maximum;
				Ui.Call(view, "tbVertical_Scroll", vertical, EventArgs.Empty);
				// The right image moved right and up: no green at the left and bottom edges.
				Bitmap shown = (Bitmap)view.PictureBox.Image;
				Assert.Equal(0, shown.GetPixel(1, shown.Height / 2).G);
				Assert.Equal(0, shown.GetPixel(shown.Width / 4, shown.Height - 2).G);
				Ui.AssertColor(Color.FromArgb(200, 180, 90), shown.GetPixel(shown.Width / 4, shown.Height / 2));
				// The display shift, scaled by the full-size crop's width over the display's.
				float scale = (float)view.AnaController.LeftBitmap.Width / view.AnaController.LeftDisplayBitmap.Width;
				Assert.InRange(Edge(SaveTiff(view, "shifted")) - before, (int)(horizontal.Maximum * scale) - 1, (int)(horizontal.Maximum * scale) + 1);
			}
		}

		/// <summary>
		/// The first column of the middle row where the right image's green turns white.
		/// </summary>
		static int Edge(Bitmap image)
		{
			int x = 0;
			while (image.GetPixel(x, image.Height / 2).G < 200)
				x++;
			return x;
		}

		[Fact]
		public void SaveWritesAJpegAfterTheQualityDialogAndShowsAFailure()
		{
			string folder = Path.Combine(Ui.Folder, "jpeg");
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, "pair.jpg");
			using (Form1 form = OpenPair("jpeg"))
			{
				AnaglyphView view = Preview(form);
				Ui.Answer(() => Ui.Click(view, "menuItem2_Click"), Ui.File(path), quality =>
				{
					Assert.IsType<JpegQuality>(quality);
					Ui.Press(quality, "OK");
				});
				using (Bitmap saved = new Bitmap(path))
				{
					Assert.Equal(ImageFormat.Jpeg.Guid, saved.RawFormat.Guid);
					// The full-size crop less the slop margin: the selection itself, 160 by 120.
					Assert.InRange(saved.Width, 158, 162);
					Assert.InRange(saved.Height, 118, 122);
					Ui.AssertColor(Color.FromArgb(200, 180, 90), Center(saved), 8);
				}
				// The folder goes away while the quality is asked for, so the save fails.
				File.Delete(path);
				Ui.Answer(() => Ui.Click(view, "menuItem2_Click"), Ui.File(path), quality =>
				{
					Directory.Delete(folder);
					Ui.Press(quality, "OK");
				}, Ui.Expect("Problem saving file"));
			}
		}
	}
}
