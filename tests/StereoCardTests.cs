/*
 * Opens a pair of coloured pictures with a Holmes crop, opens the stereo card window through the
 * main form's menu handler, and checks the card by sampling pixels of its screen picture box.
 * Further tests check the messages shown when a picture or a Holmes crop is missing, and that
 * captions, septum width and both sliders change the drawing. The print test calls the print-page
 * handler on an 850×1100 bitmap, then answers the print menu with OK and waits for a new PDF in
 * the user's PDF folder.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace JalsaNo.Tests
{
	/// <summary>
	/// Preview 3D > Stereo Card...: the card, its captions, septum and sliders, and printing.
	/// </summary>
	public class StereoCardTests
	{
		/// <summary>
		/// The two colours differ in every channel, so pixel checks can tell which photo is drawn
		/// where.
		/// </summary>
		static readonly Color LeftColor = Color.FromArgb(200, 50, 100), RightColor = Color.FromArgb(30, 180, 90);

		/// <summary>
		/// Both pictures open, the right one white in its lower right quarter, with a Holmes crop
		/// over the middle.
		/// </summary>
		static Form1 OpenPair(string name)
		{
			Form1 form = Ui.Open(Ui.Picture(name + "-left.png", 400, 300, LeftColor),
				Ui.Picture(name + "-right.png", 400, 300, RightColor, g => g.FillRectangle(Brushes.White, 200, 150, 200, 150)));
			Ui.Get<ComboBox>(form, "cbSelectionStyle").SelectedIndex = 1;
			return form;
		}

		static StereoCardForm ShowCard(Form1 form)
		{
			form.SelectionRectLeft.Selection = new UnitCrop(0.3f, 0.35f, 0.6f, 0.65f);
			form.SelectionRectRight.Selection = new UnitCrop(0.3f, 0.35f, 0.6f, 0.65f);
			Ui.Click(form, "menuItem13_Click");
			// The card window is taken from the form's stereoCardForm field.
			return Ui.Get<StereoCardForm>(form, "stereoCardForm");
		}

		static bool Dark(Bitmap card, Rectangle area)
		{
			// Returns true at the first pixel with red below 100, as black text has; white and the
			// left colour stay above that.
			for (int x = area.Left; x < area.Right; x++)
				for (int y = area.Top; y < area.Bottom; y++)
					if (card.GetPixel(x, y).R < 100)
						return true;
			return false;
		}

		[Fact]
		public void StereoCardShowsBothCropsUnderCurvedTops()
		{
			using (Form1 form = OpenPair("card"))
			{
				StereoCardForm card = ShowCard(form);
				Assert.True(card.Visible);
				Bitmap shown = Ui.Snapshot(Ui.Get<PictureBox>(card, "pbScreenCard"));
				Ui.AssertColor(LeftColor, shown.GetPixel(205, 200));
				Ui.AssertColor(RightColor, shown.GetPixel(400, 100));
				Ui.AssertColor(LeftColor, shown.GetPixel(60, 100));
				// Above the curve at the photo's corner the card stays white.
				Ui.AssertColor(Color.White, shown.GetPixel(60, 20));
				Ui.AssertColor(Color.White, shown.GetPixel(370, 20));
			}
		}

		[Fact]
		public void StereoCardNeedsBothPicturesAndANonEmptyHolmesCrop()
		{
			using (Form1 form = Ui.Open(Ui.Picture("card-one.png", 100, 100, LeftColor), null))
			{
				// With only the left picture open, the card is refused.
				Ui.Answer(() => Ui.Click(form, "menuItem13_Click"), Ui.Expect("Load in a LEFT and RIGHT image before choosing 3D view"));
			}
			using (Form1 form = OpenPair("card-empty"))
			{
				// In Holmes style with no crop yet, a crop message appears; style 0 with a crop
				// gets the Holmes-only message.
				Ui.Answer(() => Ui.Click(form, "menuItem13_Click"), Ui.Expect("Use the mouse to make a crop selection on the Left image"));
				Ui.Get<ComboBox>(form, "cbSelectionStyle").SelectedIndex = 0;
				form.SelectionRectLeft.Selection = new UnitCrop(0.3f, 0.35f, 0.6f, 0.65f);
				Ui.Answer(() => Ui.Click(form, "menuItem13_Click"), Ui.Expect("You must have a \"Holmes\" selection to Preview a stereo card"));
			}
		}

		[Fact]
		public void CaptionsSeptumAndSlidersChangeTheCard()
		{
			using (Form1 form = OpenPair("card-controls"))
			{
				StereoCardForm card = ShowCard(form);
				PictureBox screen = Ui.Get<PictureBox>(card, "pbScreenCard");
				Bitmap before = Ui.Snapshot(screen);
				Ui.Get<TextBox>(card, "tbCaption").Text = "A caption";
				Ui.Get<TextBox>(card, "tbCaptionV").Text = "Left caption";
				Ui.Get<NumericUpDown>(card, "numSeptum").Value = 21;
				TrackBar horizontal = Ui.Get<TrackBar>(card, "tbHoriz"), vertical = Ui.Get<TrackBar>(card, "tbVert");
				horizontal.Value = horizontal.Maximum;
				Ui.Call(card, "tbHoriz_Scroll", horizontal, EventArgs.Empty);
				vertical.Value = vertical.Minimum;
				Ui.Call(card, "tbVert_Scroll", vertical, EventArgs.Empty);
				Bitmap after = Ui.Snapshot(screen);

				// Both areas are light before and hold a dark pixel after the captions, septum and
				// sliders change.
				Assert.False(Dark(before, new Rectangle(30, 344, 60, 10)));
				Assert.True(Dark(after, new Rectangle(30, 344, 60, 10)));
				Assert.False(Dark(before, new Rectangle(21, 280, 12, 60)));
				Assert.True(Dark(after, new Rectangle(21, 280, 12, 60)));
				// A wider septum moves the left half left and the right half right.
				Ui.AssertColor(Color.White, before.GetPixel(45, 200));
				Ui.AssertColor(LeftColor, after.GetPixel(45, 200));
				Ui.AssertColor(Color.White, before.GetPixel(672, 200));
				Ui.AssertColor(RightColor, after.GetPixel(672, 200));
				// The sliders move the right picture's white quarter right and down.
				Assert.True(WhiteFrom(after, 380, 300, 1, 0) > WhiteFrom(before, 380, 300, 1, 0) + 10);
				Assert.True(WhiteFrom(after, 600, 60, 0, 1) > WhiteFrom(before, 600, 60, 0, 1) + 10);
			}
		}

		/// <summary>
		/// How far from the start point, going in the given direction, the card turns white.
		/// </summary>
		static int WhiteFrom(Bitmap card, int x, int y, int dx, int dy)
		{
			int n = 0;
			// Red of 200 or more ends the count; white and the left colour reach that, but the
			// right colour does not, so the start point must lead to such a pixel.
			while (card.GetPixel(x + n * dx, y + n * dy).R < 200)
				n++;
			return n;
		}

		[Fact]
		public void PrintingSendsTheCardToThePrinter()
		{
			string pdfs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
			// PDFs already present are counted, so only a new file shows that printing worked.
			int printed = Directory.Exists(pdfs) ? Directory.GetFiles(pdfs, "*.pdf").Length : 0;
			using (Form1 form = OpenPair("card-print"))
			{
				// Printing before the card has been shown gives a message instead.
				Ui.Answer(() => form.PrintCard(), Ui.Expect("Set up view first with View->Stereo Card"));
				StereoCardForm card = ShowCard(form);

				// The page gets the card's drawing: the frame and both photos.
				using (Bitmap page = new Bitmap(850, 1100))
				using (Graphics g = Graphics.FromImage(page))
				{
					Rectangle bounds = new Rectangle(0, 0, 850, 1100);
					// The page handler is called directly on a bitmap, so the drawing can be
					// checked without a printer.
					Ui.Call(card, "printDoc_PrintPage", null, new PrintPageEventArgs(g, bounds, bounds, new PageSettings()));
					Ui.AssertColor(Color.Black, page.GetPixel(10, 100));
					Ui.AssertColor(LeftColor, page.GetPixel(205, 200));
					Ui.AssertColor(RightColor, page.GetPixel(400, 100));
				}

				Ui.Answer(() => Ui.Click(card, "menuItem2_Click"), print => Ui.Press(print, "OK"));
				// Polls every half second, at most 120 times (one minute), for the PDF count to
				// rise.
				for (int i = 0; i < 120 && !(Directory.Exists(pdfs) && Directory.GetFiles(pdfs, "*.pdf").Length > printed); i++)
					Thread.Sleep(500);
				Assert.True(Directory.GetFiles(pdfs, "*.pdf").Length > printed, "no PDF came out of the printer");
			}
		}
	}
}
