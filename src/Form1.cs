using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace JalsaNo
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Drawing.Bitmap imageRight, imageLeft;
		private System.Drawing.Bitmap sourceImageRight, sourceImageLeft;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private string imageRightPath = null, imageLeftPath = null;
		private SelectionRect selectionRectLeft = null;
		private SelectionRect selectionRectRight = null;

		public SelectionRect SelectionRectLeft
		{
			get { return selectionRectLeft; }
			set { selectionRectLeft = value; }
		}
		public SelectionRect SelectionRectRight
		{
			get { return selectionRectRight; }
			set { selectionRectRight = value; }
		}

		public Bitmap ImageLeft
		{
			get
			{ return imageLeft; }
			set
			{ imageLeft = value; }
		}
		public Bitmap ImageRight
		{
			get
			{ return imageRight; }
			set
			{ imageRight = value; }
		}
		/// <summary>
		/// This is the original image (higher resolution?)
		/// </summary>
		public Bitmap SourceImageLeft
		{
			get { return sourceImageLeft; }
			set {
					if (sourceImageLeft != null)
						sourceImageLeft.Dispose();
					sourceImageLeft = value; }
		}
		/// <summary>
		/// This is the original image (higher resolution?)
		/// </summary>
		public Bitmap SourceImageRight
		{
			get { return sourceImageRight; }
			set { if (sourceImageRight != null)
					  sourceImageRight.Dispose();
				  sourceImageRight = value; }
		}
		public string ImageRightPath
		{
			get { return imageRightPath; }
			set { imageRightPath = value; }
		}
		public string ImageLeftPath
		{
			get { return imageLeftPath; }
			set { imageLeftPath = value; }
		}
		
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private AnaglyphView anaglyphColorForm;
		private StereoCardForm stereoCardForm;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItem13;
		
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ComboBox cbSelectionStyle;
		private System.Windows.Forms.Label lbSelectionStyle;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem14;


		/// <summary>
		/// Main entry point of the application
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}
		/// <summary>
		/// Constructor (create window)
		/// </summary>
		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			cbSelectionStyle.SelectedIndex = 0;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.cbSelectionStyle = new System.Windows.Forms.ComboBox();
			this.lbSelectionStyle = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem6,
																					  this.menuItem4,
																					  this.menuItem9});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem2,
																					  this.menuItem3,
																					  this.menuItem8,
																					  this.menuItem12,
																					  this.menuItem14});
			this.menuItem1.Text = "&File";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "Open &Left";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "Open &Right";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 2;
			this.menuItem8.Text = "Open &Project";
			this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 3;
			this.menuItem12.Text = "-";
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 4;
			this.menuItem14.Text = "&Save Project";
			this.menuItem14.Click += new System.EventHandler(this.menuItem14_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem7,
																					  this.menuItem11});
			this.menuItem6.Text = "&Edit";
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 0;
			this.menuItem7.Text = "S&wap Left and Right";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 1;
			this.menuItem11.Text = "";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem5,
																					  this.menuItem13});
			this.menuItem4.Text = "&Preview 3D";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 0;
			this.menuItem5.Text = "&Anaglyph...";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 1;
			this.menuItem13.Text = "&Stereo Card...";
			this.menuItem13.Click += new System.EventHandler(this.menuItem13_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 3;
			this.menuItem9.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem10});
			this.menuItem9.Text = "&Help";
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 0;
			this.menuItem10.Text = "&About";
			this.menuItem10.Click += new System.EventHandler(this.menuItem10_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.AllowDrop = true;
			this.pictureBox1.BackColor = System.Drawing.Color.DeepSkyBlue;
			this.pictureBox1.Location = new System.Drawing.Point(32, 16);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(300, 300);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.DragEnter += new System.Windows.Forms.DragEventHandler(this.pictureBox1_DragEnter);
			this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
			this.pictureBox1.DragDrop += new System.Windows.Forms.DragEventHandler(this.pictureBox1_DragDrop);
			// 
			// pictureBox2
			// 
			this.pictureBox2.AllowDrop = true;
			this.pictureBox2.BackColor = System.Drawing.Color.DeepSkyBlue;
			this.pictureBox2.Location = new System.Drawing.Point(376, 16);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(300, 300);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox2.TabIndex = 1;
			this.pictureBox2.TabStop = false;
			this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
			this.pictureBox2.DragEnter += new System.Windows.Forms.DragEventHandler(this.pictureBox2_DragEnter);
			this.pictureBox2.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox2_Paint);
			this.pictureBox2.DragDrop += new System.Windows.Forms.DragEventHandler(this.pictureBox2_DragDrop);
			// 
			// cbSelectionStyle
			// 
			this.cbSelectionStyle.BackColor = System.Drawing.Color.White;
			this.cbSelectionStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSelectionStyle.Items.AddRange(new object[] {
																  "Arbitrary (anaglyph)",
																  "Holmes Stereo Card"});
			this.cbSelectionStyle.Location = new System.Drawing.Point(136, 344);
			this.cbSelectionStyle.Name = "cbSelectionStyle";
			this.cbSelectionStyle.Size = new System.Drawing.Size(264, 21);
			this.cbSelectionStyle.TabIndex = 2;
			this.cbSelectionStyle.SelectedIndexChanged += new System.EventHandler(this.cbSelectionStyle_SelectedIndexChanged);
			// 
			// lbSelectionStyle
			// 
			this.lbSelectionStyle.BackColor = System.Drawing.SystemColors.Control;
			this.lbSelectionStyle.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lbSelectionStyle.Location = new System.Drawing.Point(48, 344);
			this.lbSelectionStyle.Name = "lbSelectionStyle";
			this.lbSelectionStyle.Size = new System.Drawing.Size(88, 24);
			this.lbSelectionStyle.TabIndex = 3;
			this.lbSelectionStyle.Text = "Selection Style:";
			this.lbSelectionStyle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(696, 377);
			this.Controls.Add(this.lbSelectionStyle);
			this.Controls.Add(this.cbSelectionStyle);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.pictureBox1);
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Text = "Callipygian 3D";
			this.Resize += new System.EventHandler(this.FormResize);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Form1_KeyPress);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.Activated += new System.EventHandler(this.Form1_Activated);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Loads a saved project and rebuilds both images and their selections from it. It returns
		/// false when the root element is missing or misnamed, or when a picture it names cannot
		/// be opened. A missing attribute or a bad number throws instead, and the menu handler
		/// catches that.
		/// </summary>
		private bool OpenProject(string fileName)
		{
			XmlDocument xml = new XmlDocument();
			// External resolution stays off, so loading a project never fetches DTDs or entities
			// from outside the file.
			xml.XmlResolver = null;

			xml.Load(fileName);
			// SaveProject writes the XML declaration first, so the project element is expected as
			// the second child node. A file without the declaration would put the root at index 0
			// and be rejected here.
			if( xml.ChildNodes.Count < 2)
				return false;
			if (xml.ChildNodes.Item(1).Name != "JalsaNoProject")
				return false;

			// The style value is the combo box index from SaveProject. 0 means Arbitrary and 1
			// means Holmes.
			int selectMode = int.Parse(xml.ChildNodes.Item(1).Attributes.GetNamedItem("style").Value);

			// This fires cbSelectionStyle_SelectedIndexChanged. That handler returns early until
			// both selection rectangles exist, so the type is set again on each selection below.
			cbSelectionStyle.SelectedIndex = selectMode;

			foreach (XmlNode node in xml.ChildNodes.Item(1))
			{
				if (node.Name == "LeftFile")
				{
					string leftPath = node.Attributes.GetNamedItem("path").Value;
					// Passing false keeps the style just read from the file. Passing true would
					// reset the combo box to Arbitrary.
					if (!openFileLeft(leftPath, false))
						return false;

					foreach( XmlNode node2 in node)
					{
                        if (node2.Name == "Selection")
						{
							// Any non-zero style maps to selection type 1, so an out-of-range
							// style still gets a Holmes-type selection. It would still throw at
							// the combo box assignment above.
							SelectionRectLeft.SelectionType = (selectMode == 0 ? SelectionRect.SelectionTypes.Arbitrary : SelectionRect.SelectionTypes.Holmes);
                            SelectionRectLeft.Selection.Left = float.Parse(node2.Attributes.GetNamedItem("left").Value);
                            SelectionRectLeft.Selection.Top = float.Parse(node2.Attributes.GetNamedItem("top").Value);
                            SelectionRectLeft.Selection.Bottom = float.Parse(node2.Attributes.GetNamedItem("bottom").Value);
                            SelectionRectLeft.Selection.Right = float.Parse(node2.Attributes.GetNamedItem("right").Value);
						}
					}
				}
				else if (node.Name == "RightFile")
				{
					string rightPath = node.Attributes.GetNamedItem("path").Value;
					// Unlike the Open menu and drag-drop paths, the project load never calls
					// CheckSizes. The sources keep their own sizes, and CalculateOffsets handles
					// the difference at crop time.
					if (!openFileRight(rightPath, false ))
						return false;
					
					foreach( XmlNode node2 in node)
					{
                        if (node2.Name == "Selection")
                        {
                            SelectionRectRight.SelectionType = (selectMode == 0 ? SelectionRect.SelectionTypes.Arbitrary : SelectionRect.SelectionTypes.Holmes);
                            SelectionRectRight.Selection.Left = float.Parse(node2.Attributes.GetNamedItem("left").Value);
                            SelectionRectRight.Selection.Top = float.Parse(node2.Attributes.GetNamedItem("top").Value);
                            SelectionRectRight.Selection.Bottom = float.Parse(node2.Attributes.GetNamedItem("bottom").Value);
                            SelectionRectRight.Selection.Right = float.Parse(node2.Attributes.GetNamedItem("right").Value);
                        }
					}

				}

			}

			return true;
		}

		/// <summary>
		/// Writes the declaration, then a JalsaNoProject root with a style attribute. Under
		/// it go a LeftFile and a RightFile element, each with a path attribute and one Selection
		/// child holding unit-space left, top, right and bottom. It returns false while either
		/// selection rectangle is missing, that is before both pictures are open.
		/// </summary>
		private bool SaveProject(string filename)
		{
			if (selectionRectLeft == null || selectionRectRight == null)
				return false;
			XmlDocument xml = new XmlDocument();

			// Make the document's child be the XML document declaration
			XmlNode docNode = xml.CreateNode( XmlNodeType.XmlDeclaration, "", "");
			// The declaration must stay the first child, because OpenProject looks for the root at
			// child index 1.
			xml.AppendChild(docNode);  //make the XML declaration a child of doc

			//Make the root node a child of doc
			XmlElement root = xml.CreateElement("", "JalsaNoProject", "");
			XmlText rootText = xml.CreateTextNode("Callipygian 3D Project File");
			root.AppendChild(rootText);
			// Numbers are written with the current culture's ToString, and OpenProject reads them
			// back with float.Parse in the same way.
			root.SetAttribute("style", cbSelectionStyle.SelectedIndex.ToString());
			xml.AppendChild(root);

			XmlElement fileDir, selectDef;

			//Add left image path to the project file
			fileDir = xml.CreateElement("", "LeftFile", "");
			fileDir.SetAttribute("path", ImageLeftPath);
			// Item(1) is the root appended above, after the declaration at index 0.
			xml.ChildNodes.Item(1).AppendChild(fileDir);

			selectDef = xml.CreateElement("", "Selection", "");
			selectDef.SetAttribute("left", selectionRectLeft.Selection.Left.ToString());
			selectDef.SetAttribute("top", selectionRectLeft.Selection.Top.ToString());
			selectDef.SetAttribute("right", selectionRectLeft.Selection.Right.ToString());
			selectDef.SetAttribute("bottom", selectionRectLeft.Selection.Bottom.ToString());
			fileDir.AppendChild(selectDef);

			// Add right image to the project file
			fileDir = xml.CreateElement("", "RightFile", "");
			fileDir.SetAttribute("path", ImageRightPath);
			xml.ChildNodes.Item(1).AppendChild(fileDir);

			selectDef = xml.CreateElement("", "Selection", "");
			selectDef.SetAttribute("left", selectionRectRight.Selection.Left.ToString());
			selectDef.SetAttribute("top", selectionRectRight.Selection.Top.ToString());
			selectDef.SetAttribute("right", selectionRectRight.Selection.Right.ToString());
			selectDef.SetAttribute("bottom", selectionRectRight.Selection.Bottom.ToString());
			fileDir.AppendChild(selectDef);



			// Save the xml document
			xml.Save(filename);

		return true;
		}

		private void ProjectFile(bool bOpen)
		{
			if (bOpen == true)
			{
				OpenFileDialog fileDialog = new OpenFileDialog();
				fileDialog.Title = "Open Project File";
				fileDialog.Filter = "Project files (*.c3d)|*.c3d";
				if (fileDialog.ShowDialog() == DialogResult.OK)
				{
					if (!OpenProject(fileDialog.FileName))
						MessageBox.Show("Unable to open file");
				}
				fileDialog.Dispose();
			}
			else
			{
				SaveFileDialog fileDialog = new SaveFileDialog();
				fileDialog.Title = "Save Project File";
				fileDialog.Filter = "Project files (*.c3d)|*.c3d";
				if (fileDialog.ShowDialog() == DialogResult.OK)
				{
					if (!SaveProject(fileDialog.FileName))
						MessageBox.Show("Unable to open file");
				}
				fileDialog.Dispose();
			}
		}

		/// <summary>
		/// Loads one image into the left slot. On success the path is recorded. On any failure the
		/// shown picture, its crop and its path stay as they were and the method returns false,
		/// which callers use to decide whether the other side needs reloading.
		/// </summary>
		private bool openFileLeft( string filePath, bool setStyle)
		{
			bool result = false;
			try
			{
                //////////////////////////////////////////////
				// Establish the ORIGINAL Picture. It is loaded before anything else is changed, and
				// the property releases the old one.
				SourceImageLeft = new Bitmap(filePath);

                // This was originally declared as a local var. When all references to that local var
                // were gone, that was when the file could get closed. But using the objects as a local
                // var was a mistake. It should be a member var. This is a bit more logical.
                if (selectionRectLeft != null)
                    selectionRectLeft.UnInitializeComponent();

				//////////////////////////////////////////////
				// Establish the SHRUNKEN picture
				Bitmap oldImage = imageLeft;
                imageLeft = ImageHelpers.ShrinkToFit(pictureBox1.Size, sourceImageLeft);
            
				// The picture box displays the shrunken copy, while crops and previews always work
				// from the full-size source image.
				pictureBox1.Image = imageLeft;
				if (oldImage != null)
					oldImage.Dispose();

				// Now create this object helper thingie
				selectionRectLeft = new SelectionRect(this, false, SelectionRect.SelectionTypes.Arbitrary, true );
				selectionRectLeft.FilePath = filePath;

                selectionRectLeft.Color = Color.Red;
				selectionRectLeft.Width = 2;
				selectionRectLeft.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				selectionRectLeft.PictureBox = this.pictureBox1;
				// InitializeComponent runs after PictureBox is assigned, so the helper has a
				// control to attach to.
				selectionRectLeft.InitializeComponent();
				if (setStyle)
					cbSelectionStyle.SelectedIndex = 0;

				result = true;
			}
			catch
			{
				result = false;
			}
			if (result == true)
			{
				this.ImageLeftPath = filePath;
			}
			return result;
		}

		private bool openFileRight(string filePath, bool setStyle )
		{
			bool result = false;
			try
			{
				//////////////////////////////////////////////
				// Establish the ORIGINAL Picture
				SourceImageRight = new Bitmap(filePath);

                // This was originally declared as a local var. When all references to that local var
                // were gone, that was when the file could get closed. But using the objects as a local
                // var was a mistake. It should be a member var. This is a bit more logical.
                if (selectionRectRight != null)
                    selectionRectRight.UnInitializeComponent();

				/////////////////////////////////////////////
				// Establish the SHRUNKEN picture
				//
				Bitmap oldImage = imageRight;
                imageRight = ImageHelpers.ShrinkToFit(pictureBox1.Size, sourceImageRight);
				pictureBox2.Image = imageRight;
				if (oldImage != null)
					oldImage.Dispose();

				// Now create this object helper thingie
				this.selectionRectRight = new SelectionRect(this, true, SelectionRect.SelectionTypes.Arbitrary, false );
                selectionRectRight.Color = Color.Red;				
				selectionRectRight.FilePath = filePath;
				selectionRectRight.Width = 2;
				selectionRectRight.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				selectionRectRight.PictureBox = this.pictureBox2;
				selectionRectRight.InitializeComponent();

				if (setStyle)
					cbSelectionStyle.SelectedIndex = 0;

				result = true;
			}
			catch
			{
				result = false;
			}
			if (result == true)
			{
				this.ImageRightPath = filePath;
			}
			return result;
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.Title = "Open Left";
			fileDialog.Filter = "jpg files (*.jpg)|*.jpg|All files (*.*)|*.*";
			if (fileDialog.ShowDialog() == DialogResult.OK)
			{
				// The other image is reloaded from its file path so that a size match made by an
				// earlier CheckSizes is undone. Both sources are fresh before the sizes are
				// compared again.
				if (openFileLeft(fileDialog.FileName, true))
				{
					// Might need to reopen the right image, since the left image may be bigger
					if( this.ImageRightPath != null )
						openFileRight(this.ImageRightPath, true);
					this.CheckSizes();
				}
				else
					MessageBox.Show("Unable to open file");
			}
			fileDialog.Dispose();
		}
		
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.Title = "Open Right";
			fileDialog.Filter = "jpg files (*.jpg)|*.jpg|All files (*.*)|*.*";
			if (fileDialog.ShowDialog() == DialogResult.OK)
			{
				if (openFileRight(fileDialog.FileName, true))
				{
					// Might need to reopen the left image, if the right image is smaller
					if( this.ImageLeftPath != null )
						openFileLeft(this.ImageLeftPath, true);
                    this.CheckSizes();
                }
				else
					MessageBox.Show("Unable to open file");
			}
			fileDialog.Dispose();
		}

		private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

		}

		private void Form1_Load(object sender, System.EventArgs e)
		{

		}
		/// <summary>
		/// Calculates the relative offset of a given image (used for more precise cropping)
		/// </summary>
		/// <param name="bLeft">Left</param>
		/// <returns></returns>
		public RectangleF CalculateOffsets(bool bLeft)
		{
            RectangleF result = new RectangleF();
			// If we don't have both left and right images, we have no offsets
			if (sourceImageLeft == null || sourceImageRight == null)
				return result;

			int maxWidth = 0;

			int widthHeightLeft = Math.Max(sourceImageLeft.Width, sourceImageLeft.Height);
			int widthHeightRight = Math.Max(sourceImageRight.Width, sourceImageRight.Height);

            // Get the larger of the two.
			maxWidth = Math.Max(widthHeightLeft, widthHeightRight);

			int imageRefWidth, imageRefHeight;

			if (bLeft == true)
			{
				imageRefWidth = sourceImageLeft.Width;
				imageRefHeight = sourceImageLeft.Height;
			}
			else
			{
				imageRefWidth = sourceImageRight.Width;
				imageRefHeight = sourceImageRight.Height;
			}

			// The image is centred, so the unused fraction is split evenly: half goes before it,
			// and the rest is not covered.
			float fDeltaWid = (maxWidth - imageRefWidth) / (float)maxWidth;
			result.X = fDeltaWid / 2;
			result.Width = 1 - fDeltaWid;

			float fDeltaHei = (maxWidth - imageRefHeight) / (float)maxWidth;
			result.Y = fDeltaHei / 2;
			result.Height = 1 - fDeltaHei;

			return result;
		}
		/// <summary>
		/// Used to check the sizes of the left and right images
		/// </summary>
		public void CheckSizes()
		{
			// Must have both left and right set
			if (sourceImageRight == null || sourceImageLeft == null)
				return;

			// if they are already equal
			if (sourceImageRight.Size == sourceImageLeft.Size)
				return;

            // Get the larger of the two for the height and width
			int dWidth = Math.Max(sourceImageLeft.Width, sourceImageRight.Width);
			int dHeight = Math.Max(sourceImageLeft.Height, sourceImageRight.Height);

			Bitmap bitmap3 = new Bitmap(dWidth, dHeight, PixelFormat.Format32bppRgb);
			// The canvas keeps the source DPI so the padded image prints at the same physical
			// scale as the original. A source without a stored DPI reports 0, and then the
			// canvas keeps its own.
			if (sourceImageLeft.HorizontalResolution > 0 && sourceImageLeft.VerticalResolution > 0)
				bitmap3.SetResolution(sourceImageLeft.HorizontalResolution, sourceImageLeft.VerticalResolution);
			Graphics graphics3 = Graphics.FromImage(bitmap3);
			graphics3.Clear(Color.Gray);
			graphics3.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

			int nDeltaWidth = (dWidth - sourceImageLeft.Width) / 2;
			int nDeltaHeight = (dHeight - sourceImageLeft.Height) / 2;

            // Draw the center area of the destination image
			graphics3.DrawImage(
                            sourceImageLeft,
                            new Rectangle(nDeltaWidth, nDeltaHeight, sourceImageLeft.Width, sourceImageLeft.Height),
                            new Rectangle(0, 0, sourceImageLeft.Width, sourceImageLeft.Height),
                            GraphicsUnit.Pixel);
			graphics3.Dispose();
			// The property releases the replaced source bitmap.
			SourceImageLeft = bitmap3;
            imageLeft = ImageHelpers.ShrinkToFit(pictureBox1.Size, sourceImageLeft);
			pictureBox1.Image = imageLeft;

			bitmap3 = new Bitmap(dWidth, dHeight, PixelFormat.Format32bppRgb);
			if (sourceImageRight.HorizontalResolution > 0 && sourceImageRight.VerticalResolution > 0)
				bitmap3.SetResolution(sourceImageRight.HorizontalResolution, sourceImageRight.VerticalResolution);
			graphics3 = Graphics.FromImage(bitmap3);
			graphics3.Clear(Color.Gray);
			graphics3.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

			nDeltaWidth = (dWidth - sourceImageRight.Width) / 2;
			nDeltaHeight = (dHeight - sourceImageRight.Height) / 2;

            // Draw the center area of the destination image
			graphics3.DrawImage(
                            sourceImageRight,
                            new Rectangle(nDeltaWidth, nDeltaHeight, sourceImageRight.Width, sourceImageRight.Height),
                            new Rectangle(0, 0, sourceImageRight.Width, sourceImageRight.Height),
                            GraphicsUnit.Pixel);
			graphics3.Dispose();
			SourceImageRight = bitmap3;
            imageRight = ImageHelpers.ShrinkToFit(pictureBox2.Size, sourceImageRight);
            pictureBox2.Image = imageRight;
		}
		/// <summary>
		/// Create an Anaglyph window with the appropriate anaglyph mode
		/// </summary>
		/// <param name="mode">One of the supported anaglyph modes</param>
		private void ShowAnaglyphWindow(AnaModes mode)
		{
			if (imageLeft == null || imageRight == null)
			{
				MessageBox.Show("Load in a LEFT and RIGHT image before choosing 3D view");
				return;
			}
			if (anaglyphColorForm != null)
			{
				anaglyphColorForm.Hide();
				anaglyphColorForm.Dispose();
				anaglyphColorForm = null;
			}
			if (selectionRectLeft.Selection == null)
			{
				MessageBox.Show("DO SOMETHING IF THERE'S NO SELECTION!");
				return;
			}

            // Get the absolute rectangle, taking into account the offsetting
			Rectangle rectTrack2Abs = selectionRectRight.Selection.AbsoluteRect(
													sourceImageRight.Width,
													sourceImageRight.Height,
                                                    CalculateOffsets(false));
			Rectangle rectTrack1Abs = selectionRectLeft.Selection.AbsoluteRect(
													sourceImageLeft.Width,
													sourceImageLeft.Height,
                                                    CalculateOffsets(true));


			anaglyphColorForm = new AnaglyphView(mode);

			// This ratio is about 0.1304. It is passed both to the controller and to the crop, so
			// the cropped bitmaps and the controller agree on the extra margin.
			float slopRatio = (float)(0.3 / 2.3);

			try
			{
				anaglyphColorForm.AnaController.SlopRatio = slopRatio;
                anaglyphColorForm.AnaController.RightBitmap = ImageHelpers.Crop(sourceImageRight, rectTrack2Abs, slopRatio);
                anaglyphColorForm.AnaController.LeftBitmap = ImageHelpers.Crop(sourceImageLeft, rectTrack1Abs, slopRatio);
			} catch { MessageBox.Show(this, "Invalid Selection", "Selection Error"); return; }
			anaglyphColorForm.Show();
			anaglyphColorForm.ShowAna();
		}
		/// <summary>
		/// Create a StereoCard window with the appropriate Crop and setup the modules associated with a StereoCard
		/// </summary>
		private void ShowStereoCardWindow()
		{
			if (imageLeft == null || imageRight == null)
			{
				MessageBox.Show("Load in a LEFT and RIGHT image before choosing 3D view");
				return;
			}
			if (selectionRectLeft.Selection == null)
			{
				MessageBox.Show("Select a Holmes crop region");
				return;
			}
			if (selectionRectLeft.SelectionType != SelectionRect.SelectionTypes.Holmes)
			{
				MessageBox.Show("You must have a \"Holmes\" selection to Preview a stereo card");
				return;
			}
			if (selectionRectLeft.Selection.IsEmpty())
			{
				MessageBox.Show("Use the mouse to make a crop selection on the Left image");
				return;
			}
			if (stereoCardForm != null)
			{
				stereoCardForm.Hide();
				stereoCardForm.Dispose();
				stereoCardForm = null;
			}   


            // Take the unit crop, and turn it into absolute crops
			Rectangle rectTrack2Abs = selectionRectRight.Selection.AbsoluteRectH(
													sourceImageRight.Width,
													sourceImageRight.Height,
                                                    CalculateOffsets(false));
			Rectangle rectTrack1Abs = selectionRectLeft.Selection.AbsoluteRectH(
													sourceImageLeft.Width,
													sourceImageLeft.Height,
                                                    CalculateOffsets(true));

			// create our stereo card form with the right image data
			stereoCardForm = new StereoCardForm(rectTrack2Abs, sourceImageRight, this);

			float slopRatio = (float)(0.3 / 2.3);

			// calculate the slop and set in the stereo controller
			int slop = (int)(rectTrack2Abs.Width * slopRatio);
			int halfSlop = slop / 2;

			stereoCardForm.StereoController.NativeSlop = slop;

			// calculate the scroll bounds
			Rectangle outerRect = rectTrack2Abs;

			int top = halfSlop, right = halfSlop, left = halfSlop, bottom = halfSlop;

			outerRect.X -= halfSlop;
			outerRect.Y -= halfSlop;
			outerRect.Width += left + halfSlop;
			outerRect.Height += top + halfSlop;

			// set our scroll bounds
			stereoCardForm.SetScrollBounds(top, bottom, left, right); 

			// Only the right image gets the wider outer rectangle, so it can be scrolled against
			// the fixed left crop within the scroll bounds set above.
			stereoCardForm.StereoController.RightBitmap = ImageHelpers.Crop(sourceImageRight, outerRect, 0);
			stereoCardForm.StereoController.LeftBitmap = ImageHelpers.Crop(sourceImageLeft, rectTrack1Abs, 0);

			// show and render the stereo card
			stereoCardForm.Show();
			stereoCardForm.ShowCard();
		}

		public void Print()
		{
			// equation that took from positive rect to source image size
			Rectangle bounds1 = ImageHelpers.GetScaleBoundRect(pictureBox1.Size, sourceImageLeft);

			// equation that took from positive rect to source image size
			Rectangle bounds2 = ImageHelpers.GetScaleBoundRect(pictureBox2.Size, sourceImageRight);

			if (selectionRectLeft.Selection == null)
			{
				selectionRectLeft.Selection = new UnitCrop(bounds1);
				selectionRectRight.Selection = new UnitCrop(bounds2);
			}

			// This requires a stereo card form, which PrintCard checks before calling.
			stereoCardForm.Print();
		}

		public void PrintCard()
		{
			if( sourceImageRight == null || sourceImageLeft == null)
			{
				MessageBox.Show( "Can't print unless there's a left and right image", "Print Error" );
				return;
			}
			if(stereoCardForm == null || !stereoCardForm.Visible )
			{
				MessageBox.Show( "Set up view first with View->Stereo Card", "Print Error" );
				return;
			}

			Print();
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			ShowAnaglyphWindow(AnaModes.RedCyanFullColor);
		}

		private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (SelectionRectLeft != null)
				SelectionRectLeft.DrawSelection(e.Graphics);
		}

		private void pictureBox2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (SelectionRectRight != null)
				SelectionRectRight.DrawSelection(e.Graphics);
		}

		private void Form1_Activated(object sender, System.EventArgs e)
		{
			if (SelectionRectLeft != null)
				SelectionRectLeft.DrawSelection();

			if (SelectionRectRight != null)
				SelectionRectRight.DrawSelection();
		}

		private void Form1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}
		/// <summary>
		/// Returns true only when the form exists and is shown.
		/// </summary>
		private bool IsAnaglyphViewVisible()
		{
			return anaglyphColorForm != null && anaglyphColorForm.Visible;
		}
		private bool IsStereoCardViewVisible()
		{
			return stereoCardForm != null && stereoCardForm.Visible;
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			if (sourceImageLeft == null || sourceImageRight == null)
			{
				MessageBox.Show("Can't swap unless there's both left and right image");
				return;
			}

			Bitmap temp = sourceImageLeft;
			sourceImageLeft = sourceImageRight;
            imageLeft = ImageHelpers.ShrinkToFit(pictureBox1.Size, sourceImageLeft);
			sourceImageRight = temp;
            imageRight = ImageHelpers.ShrinkToFit(pictureBox1.Size, sourceImageRight);

			pictureBox1.Image = imageLeft;
			pictureBox2.Image = imageRight;
			// After swapping, the sources are padded to matching sizes before the selections are
			// moved across.
			CheckSizes();

			UnitCrop cropL = selectionRectLeft.Selection;

			SelectionRect.SelectionTypes typeL = selectionRectLeft.SelectionType;
			UnitCrop cropR = selectionRectRight.Selection;
			SelectionRect.SelectionTypes typeR = selectionRectRight.SelectionType;

			string fnStringL = selectionRectLeft.FilePath;
			string fnStringR = selectionRectRight.FilePath;

			selectionRectLeft.UnInitializeComponent();
			selectionRectLeft = null;
            // Each side gets the other side's selection type and crop. This keeps the user's marks
            // with the image they were drawn on.
            selectionRectLeft = new SelectionRect(this, false, typeR, true);
            selectionRectLeft.Color = Color.Red;
			selectionRectLeft.Width = 2;
			selectionRectLeft.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			selectionRectLeft.PictureBox = this.pictureBox1;
			selectionRectLeft.InitializeComponent();
			selectionRectLeft.Selection = cropR;
			selectionRectLeft.FilePath = fnStringR;
			this.ImageLeftPath = fnStringR;

			selectionRectRight.UnInitializeComponent();
			selectionRectRight = null;
			selectionRectRight = new SelectionRect(this, true, typeL, false);
			selectionRectRight.Color = Color.Red;
			selectionRectRight.Width = 2;
			selectionRectRight.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			selectionRectRight.PictureBox = this.pictureBox2;
			selectionRectRight.InitializeComponent();
			selectionRectRight.Selection = cropL;
			selectionRectRight.FilePath = fnStringL;
			this.ImageRightPath = fnStringL;

			if (this.IsAnaglyphViewVisible())
			{
				// Remember the type of anaglyph mode that's visible
				AnaModes mode = anaglyphColorForm.AnaController.CurrentMode;
				anaglyphColorForm.Hide();
				anaglyphColorForm.Dispose();
				anaglyphColorForm = null;
				ShowAnaglyphWindow(mode);
			}
			if (this.IsStereoCardViewVisible())
			{
				stereoCardForm.Hide();
				stereoCardForm.Dispose();
				ShowStereoCardWindow();
			}
		}

		private void pictureBox1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
            try
			{
                // Only the first dropped file is used. A file that is no image gets the same
                // message as in the Open menu; any other failure is written to the console.
                Array a = (Array)e.Data.GetData(DataFormats.FileDrop);
                if (a != null)
                {
                    string s = a.GetValue(0).ToString();
                    if (!openFileLeft(s, true))
                    {
                        MessageBox.Show("Unable to open file");
                        return;
                    }
                    // The other side is reloaded so that CheckSizes starts from both original
                    // files, the same as in the Open menu handlers.
                    if (this.ImageRightPath != null)
                        openFileRight(this.ImageRightPath, true);

                    this.CheckSizes();
                }
            }
			catch (Exception ex)
			{
				Console.WriteLine("Error in DragDrop function: " + ex.Message);
			}
		}

		private void pictureBox1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if( e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}		
        }

		private void pictureBox2_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			try
			{
                Array a = (Array)e.Data.GetData(DataFormats.FileDrop);
                if (a != null)
                {
                    string s = a.GetValue(0).ToString();
                    if (!openFileRight(s, true))
                    {
                        MessageBox.Show("Unable to open file");
                        return;
                    }
                    if (this.ImageLeftPath != null)
                        openFileLeft(this.ImageLeftPath, true);

                    this.CheckSizes();
                }
            }
			catch (Exception ex)
			{
				Console.WriteLine("Error in DragDrop function: " + ex.Message);
			}
		}

		private void pictureBox2_Click(object sender, System.EventArgs e)
		{
		
		}

		private void pictureBox2_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if( e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}		
		}

		private void menuItem10_Click(object sender, System.EventArgs e)
		{
			Form aboutBox = new About();
			aboutBox.ShowDialog(this);
			aboutBox.Dispose();
		}

		private void menuItem13_Click(object sender, System.EventArgs e)
		{
			try
			{
				ShowStereoCardWindow();
			}
			catch {
				MessageBox.Show(this, "One or both of your selections is out of range", "Selection Error");
			}
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// The style is applied to both sides together, so left and right always share one
		/// selection type.
		/// </summary>
		private void cbSelectionStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (selectionRectLeft == null || selectionRectRight == null)
				return;
			if (cbSelectionStyle.SelectedIndex == 0)
			{
				selectionRectLeft.SelectionType = SelectionRect.SelectionTypes.Arbitrary;
				selectionRectRight.SelectionType = SelectionRect.SelectionTypes.Arbitrary;
			}
			else if (cbSelectionStyle.SelectedIndex == 1)
			{
				selectionRectLeft.SelectionType = SelectionRect.SelectionTypes.Holmes;
				selectionRectRight.SelectionType = SelectionRect.SelectionTypes.Holmes;
			}
			pictureBox1.Refresh();
            pictureBox2.Refresh();
		}

		/// <summary>
		/// Keeps both picture boxes square, each about half the form width, and sets the form
		/// height from them. For example, a width of 700 gives 340-pixel boxes, with the right box
		/// at x=346 and a form height of 434. A minimized form is skipped because its size is not
		/// usable.
		/// </summary>
		private void FormResize(object sender, System.EventArgs e)
		{
			if (WindowState == FormWindowState.Minimized)
				return;
			Control ctl = (Control)sender;
			int width = ctl.Size.Width;
			int height = ctl.Size.Height;
			pictureBox1.Height = pictureBox1.Width = (width / 2) - 8 - 2;
			pictureBox2.Height = pictureBox2.Width = (width/2) - 8 - 2;
			pictureBox1.Left = 4;
			pictureBox1.Top = 4;
			pictureBox2.Left = pictureBox1.Width + 4 + 2;
			pictureBox2.Top = 4;
			// Setting Size raises Resize again. The second pass computes the same values, so the
			// size settles.
			ctl.Size = new System.Drawing.Size(width, 4 + pictureBox1.Height + 90);
			lbSelectionStyle.Top = 4 + pictureBox1.Height + 4;
			cbSelectionStyle.Top = lbSelectionStyle.Top;
			// The flag tells each selection helper that its picture box changed size.
			if( selectionRectRight != null )
				selectionRectRight.Resized = true;
            if(selectionRectLeft != null )
				selectionRectLeft.Resized = true;
		}

		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			try
			{
				ProjectFile(true);
			}
			catch
			{
				MessageBox.Show( this, "Error opening project file", "Project File Error");
			}
		}

		private void menuItem14_Click(object sender, System.EventArgs e)
		{
			ProjectFile(false);
		}

	}
}
