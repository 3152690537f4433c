/*
 * Shows and prints a stereo card. The controller's left and right bitmaps are drawn into two
 * arch-topped, clipped panels inside a 700 by 350 frame, with a bottom caption, a rotated left
 * caption and a rotated footer. DoDraw is the one drawing routine. It is reached from the picture
 * box's Paint event through PaintCard and from the PrintDocument's PrintPage handler, so screen
 * and paper share one layout. The two track bars shift only the right image's source region.
 * SetScrollBounds must run before ShowCard, which builds the track bar ranges from the stored
 * bounds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace JalsaNo
{
	/// <summary>
	/// A window used to fine tune the placement of the stereo pairs on the greeting card.
	/// Also used for printing the greeting card.
	/// </summary>
	public class StereoCardForm : System.Windows.Forms.Form
	{
		#region Private variables
		private System.Windows.Forms.TrackBar tbHoriz;
		private System.Windows.Forms.TrackBar tbVert;
		/// <summary>
		/// Set by SetScrollBounds. ShowCard uses the sums top plus bottom and left plus right as
		/// the vertical and horizontal track bar ranges.
		/// </summary>
		private int scrollTop;
		private int scrollBottom;
		private int scrollLeft;
		private int scrollRight;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbCaptionV;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// The designer limits it to 0 through 21 in steps of 3, starting at 6. DoDraw turns it
		/// into a panel offset of 9 minus the value.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numSeptum;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbCaption;
		private System.ComponentModel.Container components = null;
		private System.Drawing.Printing.PrintDocument printDocument = new System.Drawing.Printing.PrintDocument();
		#endregion

		#region Public Functions
		/// <summary>
		/// The parent must call this to get a proper display of the two pictures. It
		/// sets the scroll bounds of the vertical and horizontal scroll bars.
		/// </summary>
		public void SetScrollBounds(int top, int bottom, int left, int right)
		{
			scrollTop = top;
			scrollBottom = bottom;
			scrollLeft = left;
			scrollRight = right;
		}


		public Form1 MainForm
		{
			get {return mainForm;}
			set {mainForm = value;}
		}

		public Rectangle CropRight
		{
			get {return cropRight;}
			set {cropRight = value;}
		}
		public Rectangle RightBounds
		{
			get {return rightBounds;}
			set {rightBounds = value;}
		}

		public StereoController StereoController
		{
			get {return stereoController;}
			set {stereoController = value;}
		}



		#endregion

		#region Drawing functions

		/// <summary>
		/// Sets the track bar ranges from the stored bounds and centres both bars. For example, top
		/// 20, bottom 40, left 10 and right 50 give a vertical range of 0 to 60 at value 30 and a
		/// horizontal range of -60 to 0 at value -30, with ticks every 2. If setting a range or
		/// value throws, a message box reports it instead of the exception escaping.
		/// </summary>
		public void ShowCard()
		{
			try
			{
				tbVert.SetRange(0, scrollTop + scrollBottom);
				tbVert.TickFrequency = Math.Max((scrollTop + scrollBottom)/30, 1);
				// The horizontal range is negative, and DoDraw negates the bar value. The right
				// image's source x therefore runs from left plus right down to 0 as the bar moves
				// right.
				tbHoriz.SetRange(-(scrollLeft + scrollRight), 0);
				tbHoriz.TickFrequency = Math.Max((scrollLeft + scrollRight)/30, 1);
				tbVert.Value = (scrollTop+scrollBottom)/2;
				tbHoriz.Value = -((scrollLeft+scrollRight)/2);
			}
			catch
			{
				MessageBox.Show(this, "One or both of your slection boxes is out of range", "Selection error");
			}
		}

		/// <summary>
		/// Draws the bottom caption at x 30, y 342 on a white strip 350 wide. The strip covers any
		/// earlier caption, which matters when the caption is drawn straight onto the screen while
		/// typing.
		/// </summary>
		public void DrawCaption(Graphics g)
		{
			string s;
			Brush bk = Brushes.White;
			Brush fg = Brushes.Black;
			s = tbCaption.Text;
			// An empty caption is replaced by spaces, so MeasureString still gives a height and
			// the strip still blanks the old text.
			if (s.Length == 0)
				s = "     ";
			Font f = new Font("Arial", 9, FontStyle.Regular);
			SizeF size = g.MeasureString(s, f);
			g.FillRectangle(bk, 20, 342, 350, size.Height+1);
			g.SetClip(new Rectangle(20, 342, (int)Math.Min(size.Width+40, 350), (int)size.Height));
			g.DrawString(s, f, fg, 30, 342);
			g.ResetTransform();
			f.Dispose();
		}

		/// <summary>
		/// Draws the left caption rotated -90 degrees about (20, 342). The text reads bottom to top
		/// up the left edge and is clipped to its measured width plus 40.
		/// </summary>
		public void DrawLeftCaption(Graphics g)
		{
			string s;
			Brush bk = Brushes.White;
			Brush fg = Brushes.Black;
			s = tbCaptionV.Text;
			if (s.Length == 0)
				s = "     ";
			Font f = new Font("Arial", 9, FontStyle.Regular);
			SizeF size = g.MeasureString(s, f);
			g.TranslateTransform(20, 342);
			g.RotateTransform(-90);
			g.FillRectangle(bk, 0, 0, Math.Min(size.Width+40, 350), size.Height + 1);
			g.SetClip(new Rectangle(0, 0, (int)(size.Width + 40), (int)size.Height));
			g.DrawString(s, f, fg, 0, 0);
			// Only the transform is reset. The clip set above stays on g until DoDraw's next
			// SetClip replaces it.
			g.ResetTransform();
			f.Dispose();
		}

		/// <summary>
		/// Draws the whole card onto g at fixed coordinates, for both the screen and the printer.
		/// Both panels use the same arch-topped clip shape. Both bitmaps must be set on
		/// StereoController, because the left bitmap's size is read before any drawing.
		/// </summary>
		public void DoDraw(Graphics g, Rectangle rect)
		{
			// Value 6 gives 3, 0 gives 9, and 21 gives -12. The left panel starts at 52 plus
			// septum and the right at 368 minus septum, each 300 wide, so the gap between them is
			// 16 minus twice septum: 10 pixels by default and 40 at value 21.
			int septum = 9 - (int)numSeptum.Value;
			g.Clear(Color.White);
			Bitmap rightHalf = this.StereoController.RightBitmap;
			Bitmap leftHalf = this.StereoController.LeftBitmap;
			int bitmapWidth = leftHalf.Width;
			int bitmapHeight = leftHalf.Height;
			Pen p = new Pen(Color.Black, 1);
			int left = 10;
			int top = -5;
			g.DrawRectangle(p, left, left, 700, 350);
			DrawCaption(g);
			DrawLeftCaption(g);
			Pen pw = new Pen(Color.White, 1);
			Point[] ptsl = new Point[4]  {new Point(42+left+septum, 50+top), new Point(142+left+septum, 20+top), new Point(242+left+septum, 20+top), new Point(342+left+septum, 50+top)};
			g.DrawCurve(pw, ptsl);
			Point[] ptsr = new Point[4]  {new Point(42+left+316-septum, 50+top), new Point(142+left+316-septum, 20+top), new Point(242+left+316-septum, 20+top), new Point(342+left+316-septum, 50+top)};
			g.DrawCurve(pw, ptsr);
			// Closed outline of the left panel. It runs up the left side from y 345 to 45, along
			// the arch, down the right side at x 352 plus septum, and back along y 345.
			GraphicsPath path = new GraphicsPath();
			path.AddLine(42+left+septum, 350+top, 42+left+septum, 50+top);
			path.AddCurve(ptsl);
			path.AddLine(350+left-8+septum, 50+top, 350+left-8+septum, 350+top);
			path.AddLine(350+left-8+septum, 350+top, 42+left-8+septum, 350+top);
			g.SetClip(path);
			g.DrawImage(leftHalf, new Rectangle(42+left+septum, 17+top, 300, 330), 0, 0, bitmapWidth, bitmapHeight, GraphicsUnit.Pixel);
			// Shifts the clip by 316 minus twice septum, the distance between the two panels' left
			// edges, so the right panel gets the same arch. At septum 3 the shift is 310.
			g.TranslateClip(316-septum*2, 0);
			// The source starts at (-tbHoriz.Value, tbVert.Value) and is as large as the left
			// bitmap, so moving either bar pans the right image against the fixed left image.
			g.DrawImage(rightHalf, new Rectangle(42+left+316-septum, 17+top, 300, 330), -tbHoriz.Value, tbVert.Value, bitmapWidth, bitmapHeight, GraphicsUnit.Pixel);
			g.ResetClip();
			Font f = new Font("Arial", 8, FontStyle.Regular);
			SizeF size = g.MeasureString("www.stereo-card.example", f);
			// After the 90 degree rotation the text runs downward at x 695 and ends at y 325. A
			// string 120 pixels wide starts at y 205.
			g.TranslateTransform(700+left-15, top+350-20-(int)size.Width);
			g.RotateTransform(90);
			g.DrawString("www.stereo-card.example", f, Brushes.Black , 0, 0);
			g.ResetTransform();
			p.Dispose();
			pw.Dispose();
			path.Dispose();
			f.Dispose();
		}

		#endregion


		#region Event Functions
        public void PaintCard(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			DoDraw(g, e.ClipRectangle);
		}

		#endregion
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
		private Form1 mainForm;
        private System.Windows.Forms.PictureBox pbScreenCard;

		#region Automatic code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
			this.tbHoriz = new System.Windows.Forms.TrackBar();
			this.tbVert = new System.Windows.Forms.TrackBar();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.pbScreenCard = new System.Windows.Forms.PictureBox();
            this.tbCaption = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbCaptionV = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.numSeptum = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.tbHoriz)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbVert)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSeptum)).BeginInit();
			this.SuspendLayout();
			// 
			// tbHoriz
			// 
			this.tbHoriz.Location = new System.Drawing.Point(416, 440);
			this.tbHoriz.Name = "tbHoriz";
			this.tbHoriz.Size = new System.Drawing.Size(408, 45);
			this.tbHoriz.TabIndex = 2;
			this.tbHoriz.Scroll += new System.EventHandler(this.tbHoriz_Scroll);
			// 
			// tbVert
			// 
			this.tbVert.Location = new System.Drawing.Point(776, 8);
			this.tbVert.Name = "tbVert";
			this.tbVert.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.tbVert.Size = new System.Drawing.Size(45, 408);
			this.tbVert.TabIndex = 3;
			this.tbVert.Scroll += new System.EventHandler(this.tbVert_Scroll);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem2});
			this.menuItem1.Text = "&Print";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "&Stereo Card...";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// pbScreenCard
			// 
			this.pbScreenCard.Location = new System.Drawing.Point(8, 16);
			this.pbScreenCard.Name = "pbScreenCard";
			this.pbScreenCard.Size = new System.Drawing.Size(736, 384);
			this.pbScreenCard.TabIndex = 5;
			this.pbScreenCard.TabStop = false;
			this.pbScreenCard.Paint += new System.Windows.Forms.PaintEventHandler(this.pbScreenCard_Paint);
			// 
			// tbCaption
			// 
			this.tbCaption.Location = new System.Drawing.Point(88, 432);
			this.tbCaption.Name = "tbCaption";
			this.tbCaption.Size = new System.Drawing.Size(320, 20);
			this.tbCaption.TabIndex = 6;
			this.tbCaption.Text = "";
			this.tbCaption.TextChanged += new System.EventHandler(this.tbCaption_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 432);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 20);
			this.label1.TabIndex = 7;
			this.label1.Text = "Caption";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// tbCaptionV
			// 
			this.tbCaptionV.Location = new System.Drawing.Point(88, 464);
			this.tbCaptionV.Name = "tbCaptionV";
			this.tbCaptionV.Size = new System.Drawing.Size(320, 20);
			this.tbCaptionV.TabIndex = 8;
			this.tbCaptionV.Text = "";
			this.tbCaptionV.TextChanged += new System.EventHandler(this.tbCaptionV_TextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 464);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 20);
			this.label2.TabIndex = 9;
			this.label2.Text = "Left Caption";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// numSeptum
			// 
            this.numSeptum.Increment = new decimal(new int[] {
															 3,
															 0,
															 0,
															 0});
			this.numSeptum.Location = new System.Drawing.Point(640, 408);
            this.numSeptum.Maximum = new decimal(new int[] {
															21,
															0,
															0,
															0});
            this.numSeptum.Name = "numSeptum";
			this.numSeptum.Size = new System.Drawing.Size(40, 20);
            this.numSeptum.TabIndex = 10;
            this.numSeptum.Value = new decimal(new int[] {
															6,
															0,
															0,
															0});
            this.numSeptum.ValueChanged += new System.EventHandler(this.numSeptum_ValueChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(472, 408);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(160, 24);
			this.label3.TabIndex = 11;
            this.label3.Text = "Septum Width (100ths of inch)";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// StereoCardForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(866, 491);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.numSeptum);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tbCaptionV);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tbCaption);
			this.Controls.Add(this.pbScreenCard);
			this.Controls.Add(this.tbVert);
			this.Controls.Add(this.tbHoriz);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "StereoCardForm";
			this.Text = "Stereo Card View";
			this.Load += new System.EventHandler(this.StereoCardForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.tbHoriz)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbVert)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numSeptum)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

        private void radioButton1_CheckedChanged(object sender, System.EventArgs e)
        {
        
        }

        private void radioButton2_CheckedChanged(object sender, System.EventArgs e)
        {
        
        }
        private StereoController stereoController;

		/// <summary>
		/// Builds the controls first, then creates the controller linked back to this form. No
		/// bitmaps are loaded here, so LeftBitmap and RightBitmap must be set before the picture
		/// box first paints.
		/// </summary>
		public StereoCardForm(Rectangle cropR, Bitmap sourceR, Form1 main)
		{
			InitializeComponent();
			this.StereoController = new StereoController();
			this.StereoController.View = this;
			this.MainForm = main;
			CropRight = cropR;
			printDocument.PrintPage +=new PrintPageEventHandler(printDoc_PrintPage);
		}

		private Rectangle cropRight;
		private Rectangle rightBounds;
		private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
		{
			// Uses the screen layout at the page origin. HasMorePages stays false, so one page
			// prints.
			DoDraw(e.Graphics, new Rectangle(0, 0, 700, 350));
		}

		/// <summary>
		/// The dialog and the document share one PrinterSettings object, so the printer chosen in
		/// the dialog is the one used. Printing happens only on OK.
		/// </summary>
		public void Print()
		{
			PrintDialog pDialog = new PrintDialog();
			PrinterSettings pSettings = new PrinterSettings();
			pDialog.PrinterSettings = pSettings;
			printDocument.PrinterSettings = pSettings;
			DialogResult result;
			result = pDialog.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				printDocument.Print();
			}
		}

        /// <summary>
        /// Refresh repaints at once rather than queuing a paint, so the right image follows the
        /// drag.
        /// </summary>
        private void tbVert_Scroll(object sender, System.EventArgs e)
        {
            TrackBar tb = sender as TrackBar;
            if (tb == null) return;

            pbScreenCard.Refresh();
        }

        private void tbHoriz_Scroll(object sender, System.EventArgs e)
        {
            TrackBar tb = sender as TrackBar;
            if (tb == null) return;

            pbScreenCard.Refresh();
        }

        private void StereoCardForm_Load(object sender, System.EventArgs e)
        {
        
        }

        private void menuItem3_Click(object sender, System.EventArgs e)
        {
        
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            MainForm.PrintCard();
        }

        private void pbScreenCard_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            PaintCard(sender, e);
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void tbCaption_TextChanged(object sender, EventArgs e)
        {
            // Invalidates the caption strip and also draws the caption immediately on a new
            // Graphics, released afterwards, so typing shows without waiting for the paint.
            pbScreenCard.Invalidate(new Rectangle(0, 330, 450, 20));
            using (Graphics g = pbScreenCard.CreateGraphics())
                DrawCaption(g);
        }

        private void numSeptum_ValueChanged(object sender, EventArgs e)
        {
            // The septum moves both panels, so the whole 700 by 350 card area is invalidated.
            pbScreenCard.Invalidate(new Rectangle(0, 0, 700, 350));
        }

        private void tbCaptionV_TextChanged(object sender, EventArgs e)
        {
            pbScreenCard.Invalidate(new Rectangle(0, 0, 100, 350));
            using (Graphics g = pbScreenCard.CreateGraphics())
                DrawLeftCaption(g);
        }
	}
}
