using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace JalsaNo.Tests
{
	/// <summary>
	/// Opening, matching, swapping, project files and resizing, through the main window.
	/// </summary>
	public class FileTests
	{
		static readonly Color Red = Color.FromArgb(220, 40, 40), Green = Color.FromArgb(40, 200, 60);

		static Color Center(Image image)
		{
			return ((Bitmap)image).GetPixel(image.Width / 2, image.Height / 2);
		}

		[Fact]
		public void OpenLeftAndOpenRightShowThePicturesAndRefuseAFileThatIsNoImage()
		{
			string left = Ui.Picture("open-left.jpg", 320, 240, Red), right = Ui.Picture("open-right.png", 320, 240, Green);
			string text = Path.Combine(Ui.Folder, "notes.txt");
			File.WriteAllText(text, "not a picture");
			using (Form1 form = new Form1())
			{
				form.Show();
				Ui.Answer(() => Ui.Click(form, "menuItem2_Click"), Ui.File(left, 2));
				Ui.Answer(() => Ui.Click(form, "menuItem3_Click"), Ui.File(right, 2));
				Assert.Equal(left, form.ImageLeftPath);
				Assert.Equal(right, form.ImageRightPath);
				Ui.AssertColor(Red, Center(Ui.Get<PictureBox>(form, "pictureBox1").Image), 4);
				Ui.AssertColor(Green, Center(Ui.Get<PictureBox>(form, "pictureBox2").Image), 4);
				// A file that is no image leaves the shown picture, its crop and its path as they were.
				form.SelectionRectLeft.Selection = new UnitCrop(0.25f, 0.25f, 0.75f, 0.75f);
				Ui.Answer(() => Ui.Click(form, "menuItem2_Click"), Ui.File(text, 2), Ui.Expect("Unable to open file"));
				Assert.Equal(left, form.ImageLeftPath);
				PictureBox box = Ui.Get<PictureBox>(form, "pictureBox1");
				Assert.True(FileTests.RedNear(Ui.Snapshot(box), box.Width / 2, box.Height / 4));
			}
		}

		[Fact]
		public void DroppedFilesOpenInTheirBoxes()
		{
			using (Form1 form = Ui.Open(Ui.Picture("drop-left.png", 200, 200, Red), Ui.Picture("drop-right.png", 200, 200, Green)))
			{
				Ui.AssertColor(Red, Center(Ui.Get<PictureBox>(form, "pictureBox1").Image));
				Ui.AssertColor(Green, Center(Ui.Get<PictureBox>(form, "pictureBox2").Image));
			}
		}

		[Fact]
		public void PicturesOfDifferentSizesArePaddedAndOneCropCutsTheSamePlaceOfBoth()
		{
			// The right picture is the left one's upper left quarter, so once it is centred on the
			// left one's size, both blue blocks stand at the same place. Both are JPEGs without a
			// stored resolution.
			string left = Ui.Picture("big.jpg", 400, 200, Color.White, g => g.FillRectangle(Brushes.Blue, 100, 50, 50, 50));
			string right = Ui.Picture("small.jpg", 200, 100, Color.White, g => g.FillRectangle(Brushes.Blue, 0, 0, 50, 50));
			using (Form1 form = Ui.Open(left, right))
			{
				Assert.Equal(new Size(400, 200), form.SourceImageLeft.Size);
				Assert.Equal(new Size(400, 200), form.SourceImageRight.Size);
				// The block in units of the square box: the picture is centred in a 400 by 400 square.
				form.SelectionRectLeft.Selection = new UnitCrop(0.375f, 0.25f, 0.5f, 0.375f);
				form.SelectionRectRight.Selection = new UnitCrop(0.375f, 0.25f, 0.5f, 0.375f);
				Ui.Click(form, "menuItem5_Click");
				AnaControl anaglyph = Ui.Get<AnaglyphView>(form, "anaglyphColorForm").AnaController;
				foreach (Bitmap crop in new[] { anaglyph.LeftBitmap, anaglyph.RightBitmap })
				{
					// 50 pixels grown by half the slop ratio on each side: 3 pixels.
					Assert.Equal(new Size(56, 56), crop.Size);
					// JPEG tints the block's outer pixels, so these stand two pixels in and allow some.
					Ui.AssertColor(Color.Blue, crop.GetPixel(5, 5), 20);
					Ui.AssertColor(Color.Blue, crop.GetPixel(50, 50), 20);
				}
				Ui.AssertColor(Color.White, anaglyph.LeftBitmap.GetPixel(0, 0), 20);
				// Outside the small picture is the gray padding.
				Ui.AssertColor(Color.Gray, anaglyph.RightBitmap.GetPixel(1, 1));
			}
		}

		[Fact]
		public void SwapExchangesThePicturesTheirCropsAndOpenPreviewsAndNeedsBoth()
		{
			string left = Ui.Picture("swap-left.png", 300, 300, Red), right = Ui.Picture("swap-right.png", 300, 300, Green);
			string project = Path.Combine(Ui.Folder, "swapped.c3d");
			using (Form1 form = Ui.Open(left, null))
			{
				Ui.Answer(() => Ui.Click(form, "menuItem7_Click"), Ui.Expect("Can't swap unless there's both left and right image"));
				Ui.Drop(form, "pictureBox2_DragDrop", right);
				Ui.Get<ComboBox>(form, "cbSelectionStyle").SelectedIndex = 1;
				form.SelectionRectLeft.Selection = new UnitCrop(0.1f, 0.1f, 0.5f, 0.5f);
				form.SelectionRectRight.Selection = new UnitCrop(0.2f, 0.3f, 0.6f, 0.7f);
				Ui.Click(form, "menuItem5_Click");
				Ui.Get<ComboBox>(Ui.Get<AnaglyphView>(form, "anaglyphColorForm"), "cbAnaMode").SelectedIndex = 3;
				Ui.Click(form, "menuItem13_Click");
				Ui.Click(form, "menuItem7_Click");
				Ui.AssertColor(Green, Center(form.SourceImageLeft));
				Ui.AssertColor(Red, Center(form.SourceImageRight));
				Assert.Equal(0.3f, form.SelectionRectLeft.Selection.Left);
				Assert.Equal(0.1f, form.SelectionRectRight.Selection.Left);
				// A project saved now names the pair as it is shown.
				Ui.Answer(() => Ui.Click(form, "menuItem14_Click"), Ui.File(project));
				Assert.Contains("<LeftFile path=\"" + right + "\">", File.ReadAllText(project));
				Assert.Contains("<RightFile path=\"" + left + "\">", File.ReadAllText(project));
				// Open previews are made again from the swapped pair, the anaglyph in its scheme.
				AnaglyphView anaglyph = Ui.Get<AnaglyphView>(form, "anaglyphColorForm");
				Assert.Equal(AnaModes.RedCyanBlackWhite, anaglyph.AnaController.CurrentMode);
				Assert.True(anaglyph.Visible);
				Assert.True(Ui.Get<StereoCardForm>(form, "stereoCardForm").Visible);
				Ui.AssertColor(Green, Center(Ui.Get<StereoCardForm>(form, "stereoCardForm").StereoController.LeftBitmap));
				// A new crop drawn on the left reloads the left picture from its file: still the
				// swapped one.
				Ui.Drag(Ui.Get<PictureBox>(form, "pictureBox1"), 20, 20, 100, 100);
				Ui.AssertColor(Green, Center(form.SourceImageLeft));
			}
		}

		[Fact]
		public void SavedProjectReopensBothPicturesTheStyleAndTheCrops()
		{
			string left = Ui.Picture("project-left.png", 300, 200, Red), right = Ui.Picture("project-right.png", 300, 200, Green);
			string project = Path.Combine(Ui.Folder, "pair.c3d");
			using (Form1 form = Ui.Open(left, right))
			{
				Ui.Get<ComboBox>(form, "cbSelectionStyle").SelectedIndex = 1;
				form.SelectionRectLeft.Selection = new UnitCrop(0.2f, 0.1f, 0.6f, 0.5f);
				form.SelectionRectRight.Selection = new UnitCrop(0.25f, 0.15f, 0.65f, 0.55f);
				Ui.Answer(() => Ui.Click(form, "menuItem14_Click"), Ui.File(project));
			}
			using (Form1 form = new Form1())
			{
				form.Show();
				Ui.Answer(() => Ui.Click(form, "menuItem8_Click"), Ui.File(project));
				Assert.Equal(left, form.ImageLeftPath);
				Assert.Equal(right, form.ImageRightPath);
				Assert.Equal(1, Ui.Get<ComboBox>(form, "cbSelectionStyle").SelectedIndex);
				Assert.Equal(SelectionRect.SelectionTypes.Holmes, form.SelectionRectLeft.SelectionType);
				Assert.Equal(0.1f, form.SelectionRectLeft.Selection.Left);
				Assert.Equal(0.6f, form.SelectionRectLeft.Selection.Bottom);
				Assert.Equal(0.15f, form.SelectionRectRight.Selection.Left);
				Assert.Equal(0.65f, form.SelectionRectRight.Selection.Bottom);
				Ui.AssertColor(Green, Center(form.SourceImageRight));
			}
		}

		[Fact]
		public void AProjectThatCannotBeOpenedOrSavedShowsItsMessage()
		{
			string other = Path.Combine(Ui.Folder, "other.c3d"), broken = Path.Combine(Ui.Folder, "broken.c3d"), missing = Path.Combine(Ui.Folder, "missing.c3d");
			Directory.CreateDirectory(Ui.Folder);
			File.WriteAllText(other, "<?xml version=\"1.0\"?><OtherProject style=\"0\" />");
			File.WriteAllText(broken, "not xml");
			File.WriteAllText(missing, "<?xml version=\"1.0\"?><JalsaNoProject style=\"0\"><LeftFile path=\"" + Path.Combine(Ui.Folder, "gone.png") + "\" /></JalsaNoProject>");
			using (Form1 form = new Form1())
			{
				form.Show();
				Ui.Answer(() => Ui.Click(form, "menuItem8_Click"), Ui.File(other), Ui.Expect("Unable to open file"));
				Ui.Answer(() => Ui.Click(form, "menuItem8_Click"), Ui.File(broken), Ui.Expect("Error opening project file"));
				// Nothing to save before both pictures are open.
				Ui.Answer(() => Ui.Click(form, "menuItem14_Click"), Ui.File(Path.Combine(Ui.Folder, "empty.c3d")), Ui.Expect("Unable to open file"));
			}
			string left = Ui.Picture("kept-left.png", 200, 200, Red);
			using (Form1 form = Ui.Open(left, Ui.Picture("kept-right.png", 200, 200, Green)))
			{
				Ui.Answer(() => Ui.Click(form, "menuItem8_Click"), Ui.File(missing), Ui.Expect("Unable to open file"));
				Assert.Equal(left, form.ImageLeftPath);
			}
		}

		[Fact]
		public void ResizingKeepsBothBoxesSquareAndTheCropsInPlace()
		{
			using (Form1 form = Ui.Open(Ui.Picture("resize-left.png", 300, 300, Color.White), Ui.Picture("resize-right.png", 300, 300, Color.White)))
			{
				PictureBox left = Ui.Get<PictureBox>(form, "pictureBox1"), right = Ui.Get<PictureBox>(form, "pictureBox2");
				form.SelectionRectLeft.Selection = new UnitCrop(0.25f, 0.25f, 0.75f, 0.75f);
				form.Width = 900;
				Assert.Equal(440, left.Width);
				Assert.Equal(left.Width, left.Height);
				Assert.Equal(right.Width, right.Height);
				Assert.Equal(446, right.Left);
				Assert.True(form.SelectionRectLeft.Resized);
				// The outline is drawn at a quarter of the new size.
				Assert.True(FileTests.RedNear(Ui.Snapshot(left), 220, 110));
			}
		}

		/// <summary>
		/// True when the dotted red outline passes within a few pixels of the point.
		/// </summary>
		public static bool RedNear(Bitmap image, int x, int y)
		{
			for (int dx = -4; dx <= 4; dx++)
				for (int dy = -2; dy <= 2; dy++)
				{
					Color c = image.GetPixel(x + dx, y + dy);
					if (c.R > 200 && c.G < 60 && c.B < 60)
						return true;
				}
			return false;
		}
	}
}
