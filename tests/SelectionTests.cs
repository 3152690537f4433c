/*
 * Drives the main form's two picture boxes with simulated mouse drags and checks the crops that
 * result. Crops are held as fractions of the box and compared back in pixels. Drawing on the left
 * box sets both crops, dragging inside the left crop moves it, dragging a corner resizes it, and
 * dragging on the right box moves only the right crop. Pixel snapshots look for the red outline,
 * including the Holmes style's bent top.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace JalsaNo.Tests
{
	/// <summary>
	/// Drawing, moving and resizing crops with the mouse, through the picture boxes' own events.
	/// </summary>
	public class SelectionTests
	{
		/// <summary>
		/// Two white 300×300 pictures, with file names that start with the given name.
		/// </summary>
		static Form1 OpenPair(string name)
		{
			return Ui.Open(Ui.Picture(name + "-left.png", 300, 300, Color.White), Ui.Picture(name + "-right.png", 300, 300, Color.White));
		}

		/// <summary>
		/// Checks the crop's edges, given in pixels of a box of the given size.
		/// </summary>
		static void AssertCrop(UnitCrop crop, float size, float left, float top, float right, float bottom)
		{
			// UnitCrop edges are fractions, so each is multiplied by the box size, and the result
			// must lie within 0.01 pixel.
			float[] expected = { left, top, right, bottom }, actual = { crop.Left * size, crop.Top * size, crop.Right * size, crop.Bottom * size };
			for (int i = 0; i < 4; i++)
				Assert.InRange(actual[i], expected[i] - 0.01f, expected[i] + 0.01f);
		}

		[Fact]
		public void DragOnTheLeftDrawsARectangleOrACurvedSquareAndTheRightGetsTheSameCrop()
		{
			using (Form1 form = OpenPair("draw"))
			{
				PictureBox box = Ui.Get<PictureBox>(form, "pictureBox1");
				float size = box.Width;
				Ui.Drag(box, 20, 30, 120, 90);
				AssertCrop(form.SelectionRectLeft.Selection, size, 20, 30, 120, 90);
				AssertCrop(form.SelectionRectRight.Selection, size, 20, 30, 120, 90);
				Assert.True(FileTests.RedNear(Ui.Snapshot(box), 70, 30));
				Assert.True(FileTests.RedNear(Ui.Snapshot(Ui.Get<PictureBox>(form, "pictureBox2")), 70, 30));

				Ui.Get<ComboBox>(form, "cbSelectionStyle").SelectedIndex = 1;
				Ui.Drag(box, 20, 30, 120, 90);
				// Holmes: as wide as it is high, and the top bends up by a tenth of the width.
				AssertCrop(form.SelectionRectLeft.Selection, size, 20, 30, 80, 90);
				Bitmap shown = Ui.Snapshot(box);
				// The bend is a tenth of the 60-pixel width, 6 pixels, so above the centre x = 50
				// the edge sits near y = 24 rather than at y = 30.
				Assert.True(FileTests.RedNear(shown, 50, 23));
				Assert.False(FileTests.RedNear(shown, 50, 31));
			}
		}

		[Fact]
		public void DragOnTheRightMovesOnlyTheRightCrop()
		{
			using (Form1 form = OpenPair("move-right"))
			{
				float size = Ui.Get<PictureBox>(form, "pictureBox1").Width;
				Ui.Drag(Ui.Get<PictureBox>(form, "pictureBox1"), 20, 30, 120, 90);
				// A (10, 5) drag on the right box shifts the right crop from 20, 30, 120, 90 to
				// 30, 35, 130, 95.
				Ui.Drag(Ui.Get<PictureBox>(form, "pictureBox2"), 200, 200, 210, 205);
				AssertCrop(form.SelectionRectRight.Selection, size, 30, 35, 130, 95);
				AssertCrop(form.SelectionRectLeft.Selection, size, 20, 30, 120, 90);
			}
		}

		[Fact]
		public void DragInsideOrOnACornerOfTheLeftCropMovesOrResizesIt()
		{
			using (Form1 form = OpenPair("move-left"))
			{
				PictureBox box = Ui.Get<PictureBox>(form, "pictureBox1");
				float size = box.Width;
				Ui.Drag(box, 20, 30, 120, 90);
				// Starting inside the crop moves it by (10, 10) and leaves the right crop where it
				// was drawn.
				Ui.Drag(box, 70, 60, 80, 70);
				AssertCrop(form.SelectionRectLeft.Selection, size, 30, 40, 130, 100);
				AssertCrop(form.SelectionRectRight.Selection, size, 20, 30, 120, 90);

				// Hovering just past the bottom-right corner (130, 100) gives the corner cursor,
				// and hovering inside gives the default.
				Ui.Mouse(box, "Move", 131, 101, MouseButtons.None);
				Assert.Same(Ui.Get<Cursor>(form.SelectionRectLeft, "CursorLR"), box.Cursor);
				Ui.Mouse(box, "Move", 70, 70, MouseButtons.None);
				Assert.Same(Cursors.Default, box.Cursor);

				// Dragging from the corner moves only the right and bottom edges.
				Ui.Drag(box, 130, 100, 150, 110);
				AssertCrop(form.SelectionRectLeft.Selection, size, 30, 40, 150, 110);

				// A Holmes crop stays square: its height sets its width.
				Ui.Get<ComboBox>(form, "cbSelectionStyle").SelectedIndex = 1;
				Ui.Drag(box, 20, 30, 80, 90);
				// Dragging the top-left corner to (10, 10) makes the height 90 − 10 = 80, so the
				// width is 80 and the left edge is 80 − 80 = 0.
				Ui.Drag(box, 20, 30, 10, 10);
				AssertCrop(form.SelectionRectLeft.Selection, size, 0, 10, 80, 90);
			}
		}

		[Fact]
		public void ACropIsOutlinedOnABoxWithoutAPicture()
		{
			using (Form1 form = OpenPair("no-picture"))
			{
				PictureBox box = Ui.Get<PictureBox>(form, "pictureBox1");
				// The crop is set directly and then the image is removed; red at half the width
				// and a quarter of the height lies on the top edge.
				form.SelectionRectLeft.Selection = new UnitCrop(0.25f, 0.25f, 0.75f, 0.75f);
				box.Image = null;
				Assert.True(FileTests.RedNear(Ui.Snapshot(box), box.Width / 2, box.Height / 4));
			}
		}

		[Fact]
		public void ChangingTheStyleClearsBothCropsAndAReleaseOutsideStoresNothing()
		{
			using (Form1 form = OpenPair("clear"))
			{
				PictureBox box = Ui.Get<PictureBox>(form, "pictureBox1");
				float size = box.Width;
				Ui.Drag(box, 20, 30, 120, 90);
				// Releases past the right edge, just past it, and left of zero must all leave the
				// first crop unchanged.
				Ui.Drag(box, 150, 150, box.Width + box.Left + 20, 200);
				Ui.Drag(box, 150, 150, box.Width + 2, 200);
				Ui.Drag(box, 150, 150, -10, 100);
				AssertCrop(form.SelectionRectLeft.Selection, size, 20, 30, 120, 90);

				// Switching the style empties both crops.
				Ui.Get<ComboBox>(form, "cbSelectionStyle").SelectedIndex = 1;
				Assert.True(form.SelectionRectLeft.Selection.IsEmpty());
				Assert.True(form.SelectionRectRight.Selection.IsEmpty());
			}
		}
	}
}
