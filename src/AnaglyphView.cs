/*
 * Shows the composed anaglyph in a fixed-size form with a mode list, horizontal and vertical
 * offset sliders and a File > Save anaglyph menu, and leaves image state to an AnaControl. Slider
 * moves update anaShift and redraw through ShowAna, while a mode choice goes to the controller's
 * NewMode. ShowAna and Save both read the controller's display bitmaps, so its images must be set
 * first. Save redoes the composition on the full-size source images, scales the on-screen shift to
 * their size, and writes JPEG or TIFF.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;


namespace JalsaNo
{
	public class AnaglyphView : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.ComponentModel.Container components;
		private System.Drawing.Point            anaShift = new System.Drawing.Point(0,0);
		private System.Windows.Forms.ComboBox cbAnaMode;
		private AnaControl              anaController;
		private System.Windows.Forms.TrackBar tbHorizontal;
		private System.Windows.Forms.TrackBar tbVertical;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;

		public AnaControl AnaController
		{
			get
			{
				return anaController;
			}
			set
			{
				anaController = value;
			}
		}

		public PictureBox PictureBox { get { return pictureBox1; } set { pictureBox1 = value; } }
		


		public System.Drawing.Point AnaShift { get { return anaShift; } set { anaShift = value; } }

		/// <summary>
		/// Creates the view and its controller, starting in the given anaglyph scheme.
		/// </summary>
		public AnaglyphView(AnaModes mode)
		{
			InitializeComponent();
			AnaController = new AnaControl(this, mode);
			// NewMode returns without storing the mode while no images are loaded, so the mode is
			// set here directly.
			AnaController.CurrentMode = mode;
		}

		public void ShowAna()
		{
			int hrange;
			int vrange;

			// Slider ranges span SlopRatio of the display size, centred on zero: a ratio of 0.1
			// and a width of 640 give an hrange of 64, so the range is -32 to 32.
			hrange = (int) (AnaController.SlopRatio*AnaController.LeftDisplayBitmap.Width);
			vrange = (int) (AnaController.SlopRatio*AnaController.LeftDisplayBitmap.Height);

			this.tbVertical.SetRange(-vrange/2, vrange/2);
			this.tbHorizontal.SetRange(-hrange/2, hrange/2);
			// The combo order must match the AnaModes values. If this changes the index, the
			// combo's handler calls NewMode, which returns early because the mode already matches.
			this.cbAnaMode.SelectedIndex = (int) AnaController.CurrentMode;

			ImageHelpers help = new ImageHelpers();
			Image        bitmap;

			bitmap = help.MakeAnaglyph(AnaController.LeftDisplayBitmap, AnaController.RightDisplayBitmap, anaShift, 
				AnaController.SlopRatio, false, AnaController.BlendMode);

			if (bitmap != null)
			{
				Image old = PictureBox.Image;
				PictureBox.Image = bitmap;
				if (old != null)
					old.Dispose();
			}
		}

		/// <summary>
		/// Searches the installed encoders one by one for the given MIME type and returns null if
		/// none matches.
		/// </summary>
		private static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			int    i;
			ImageCodecInfo[] encoders;

			encoders = ImageCodecInfo.GetImageEncoders();
			for (i=0;i<encoders.Length;i++)
			{
				if (encoders[i].MimeType == mimeType)
				{
					return encoders[i];
				}
			}
			return null;
		}
		public void Save()
		{
			ImageHelpers help = new ImageHelpers();
			Image   bitmap;

			// The shift is kept as a fraction of the display size and applied again to the source:
			// an X of 32 on a 640-wide display and a 3200-wide source gives 160.
			float hratio = ((float) anaShift.X/AnaController.LeftDisplayBitmap.Width);
			float vratio = ((float) anaShift.Y/AnaController.LeftDisplayBitmap.Height);

			Point saveShift = new Point((int) (AnaController.LeftBitmap.Width*hratio), (int) (AnaController.LeftBitmap.Height*vratio));

			int mode = 1;
			Bitmap left = AnaController.LeftBitmap;
			Bitmap right = AnaController.RightBitmap;

			// Every red/cyan variant uses blend code 1, and three of them swap the local left or
			// right variables for adjusted copies. The controller's properties are never
			// reassigned here.
			switch (AnaController.CurrentMode)
			{

				case AnaModes.RedCyanFullColor:
					mode = 1;
					break;
				case AnaModes.RedCyanTweakedColor:
					mode = 1;
					right = ImageHelpers.AdjustImageForMode(right, 6, AnaController.CurrentMode);
					break;

				case AnaModes.RedCyanGrayscaleRed:
					mode = 1;
					left = ImageHelpers.AdjustImageForMode(left, 1, AnaController.CurrentMode);
					break;

				case AnaModes.RedCyanBlackWhite:
					mode = 1;
					left = ImageHelpers.AdjustImageForMode(left, 1, AnaController.CurrentMode);
					right = ImageHelpers.AdjustImageForMode(right, 6, AnaController.CurrentMode);
					break;

				case AnaModes.GreenMagentaFullColor:
					mode = 2;
					break;
	
				case AnaModes.MagentaGreenFullColor:
					mode = 5;
					break;

			}

			// Passes true where the on-screen paths pass false, and works on the full-size
			// sources.
			bitmap = help.MakeAnaglyph(left, right, saveShift, AnaController.SlopRatio, true, mode);
			// The adjusted copies made above are released; the controller's own images stay.
			if (left != AnaController.LeftBitmap)
				left.Dispose();
			if (right != AnaController.RightBitmap)
				right.Dispose();

			SaveFileDialog fd = new SaveFileDialog();

			fd.Title = "Save Anaglyph Image";

			fd.Filter = "jpg file (*.jpg) |*.jpg | tiff file (*.tif) | *.tif";
			if (fd.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// FilterIndex is 1-based, so 1 picks the jpg filter and 2 the tiff one.
					switch (fd.FilterIndex)
					{
						
							case 1:
								JpegQuality jq = new JpegQuality();
								jq.ShowDialog(this);
								int quality = jq.Quality;
								jq.Dispose();
								ImageCodecInfo myImageCodecInfo;
								System.Drawing.Imaging.Encoder myEncoder;
								EncoderParameter myEncoderParameter;
								EncoderParameters myEncoderParameters;

								myImageCodecInfo = GetEncoderInfo("image/jpeg");
								myEncoder = System.Drawing.Imaging.Encoder.Quality;
								myEncoderParameters = new EncoderParameters(1);
								// The dialog's value is multiplied by 9 and capped at 100: 10
								// gives 90, and 12 gives 100.
								long qual = Math.Min(quality*9, 100);
								myEncoderParameter = new EncoderParameter(myEncoder, qual);
								myEncoderParameters.Param[0] = myEncoderParameter;

								
								bitmap.Save(
									fd.FileName,
									myImageCodecInfo,
									myEncoderParameters);
								break;
							
						
						case 2:
							bitmap.Save(fd.FileName, ImageFormat.Tiff);
							break;
					}

				}
				catch
				{
					// Any failure while encoding or writing is reported here and is not rethrown.
					MessageBox.Show("Problem saving file");
				}
			}
			// Both are disposed whether the user saved, cancelled or hit an error.
			fd.Dispose();
			bitmap.Dispose();
		}
		

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.cbAnaMode = new System.Windows.Forms.ComboBox();
			this.tbHorizontal = new System.Windows.Forms.TrackBar();
			this.tbVertical = new System.Windows.Forms.TrackBar();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.tbHorizontal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbVertical)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(514, 339);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// cbAnaMode
			// 
			this.cbAnaMode.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.cbAnaMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAnaMode.Items.AddRange(new System.Object[] {
																  "Red/Cyan (Full Color)",
																  "Red/Cyan (tweaked color)",
																  "Red/Cyan (grayscale Red)",
																  "Red/Cyan (black/white)",
																  "Green/Magenta (Full Color)",
																  "Magenta/Green (Full Color)"});
			this.cbAnaMode.Location = new System.Drawing.Point(8, 312);
			this.cbAnaMode.Name = "cbAnaMode";
			this.cbAnaMode.Size = new System.Drawing.Size(200, 21);
			this.cbAnaMode.TabIndex = 1;
			this.cbAnaMode.SelectedIndexChanged += new System.EventHandler(this.cbAnaMode_SelectedIndexChanged);
			// 
			// tbHorizontal
			// 
			this.tbHorizontal.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.tbHorizontal.CausesValidation = false;
			this.tbHorizontal.Cursor = System.Windows.Forms.Cursors.Hand;
			this.tbHorizontal.Location = new System.Drawing.Point(248, 296);
			this.tbHorizontal.Name = "tbHorizontal";
			this.tbHorizontal.Size = new System.Drawing.Size(264, 45);
			this.tbHorizontal.TabIndex = 2;
			this.tbHorizontal.TickFrequency = 2;
			this.tbHorizontal.Scroll += new System.EventHandler(this.tbHorizontal_Scroll);
			// 
			// tbVertical
			// 
			this.tbVertical.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.tbVertical.CausesValidation = false;
			this.tbVertical.Cursor = System.Windows.Forms.Cursors.Hand;
			this.tbVertical.Location = new System.Drawing.Point(472, 0);
			this.tbVertical.Name = "tbVertical";
			this.tbVertical.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.tbVertical.Size = new System.Drawing.Size(45, 248);
			this.tbVertical.TabIndex = 3;
			this.tbVertical.TickFrequency = 2;
			this.tbVertical.Scroll += new System.EventHandler(this.tbVertical_Scroll);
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
			this.menuItem1.Text = "&File";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "&Save anaglyph";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// AnaglyphView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(514, 339);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tbVertical,
																		  this.tbHorizontal,
																		  this.cbAnaMode,
																		  this.pictureBox1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "AnaglyphView";
			this.Text = "Anaglyph View";
			this.Load += new System.EventHandler(this.AnaglyphView_Load);
			((System.ComponentModel.ISupportInitialize)(this.tbHorizontal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbVertical)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void AnaglyphView_Load(object sender, System.EventArgs e)
		{
		}

		private void AnaglyphView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void ShiftY(int Y)
		{
			anaShift.Y = Y;
			ShowAna();

		}

		private void ShiftX(int X)
		{
			anaShift.X = X;
			ShowAna();
		}

		private void cbAnaMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ComboBox cb = sender as ComboBox;

			if (cb == null)
				return;

			int newMode = cb.SelectedIndex;

			// The index is cast straight to AnaModes, which relies on the combo's item order.
			this.AnaController.NewMode((AnaModes) newMode);
		}

		private void tbVertical_Scroll(object sender, System.EventArgs e)
		{
			TrackBar tb = sender as TrackBar;
			if (tb == null)
				return;

			// A vertical TrackBar's value grows toward its top, so the value is negated and moving
			// the thumb up gives a negative Y shift.
			ShiftY(-tb.Value);
		}

		private void tbHorizontal_Scroll(object sender, System.EventArgs e)
		{
			TrackBar tb = sender as TrackBar;
			if (tb == null)
				return;

			ShiftX(tb.Value);
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			this.Save();
		}
	}


}
