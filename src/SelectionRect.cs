using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Drawing;

namespace JalsaNo
{
    public partial class SelectionRect
    {
        SelectionTypes selectionType = SelectionTypes.Arbitrary; //type of the selection : Arbitrary or Holmes.

        public SelectionTypes SelectionType
        {
            get { return selectionType; }
            // Arbitrary and Holmes selections follow different shape rules, so any existing
            // selection is dropped when the type changes.
            set { selectionType = value; Selection.Reset(); }  //also reset Selection.
        }

        /// <summary>
        /// function to initialize the eventhandlers for the picturebox
        /// </summary>
        public void InitializeComponent()
        {
            mouseUpHandler = new MouseEventHandler(this.pictureBox_MouseUp);
            mouseMoveHandler = new MouseEventHandler(this.pictureBox_MouseMove);
            mouseDownHandler = new MouseEventHandler(this.pictureBox_MouseDown);

            pictureBox.MouseUp += mouseUpHandler;
            pictureBox.MouseMove += mouseMoveHandler;
            pictureBox.MouseDown += mouseDownHandler;
        }

        /// <summary>
        /// function to uninitialize the eventhandlers for the picturebox
        /// </summary>
        public void UnInitializeComponent()
        {
            pictureBox.MouseUp -= mouseUpHandler;
            pictureBox.MouseMove -= mouseMoveHandler;
            pictureBox.MouseDown -= mouseDownHandler;

            mouseUpHandler = null;
            mouseMoveHandler = null;
            mouseDownHandler = null;
            staticTextureBrush = null;
            staticPenRubout = null;
            pictureBox = null;
        }


        #region "Member Variables"

        /// <summary>
        /// Last mouse position, kept as separate coordinates.
        /// </summary>
        int lastY;
        int lastX;
        Handles[] selectionHandles;

        /// <summary>
        /// Set by the owner to mark movement caused by resizing the image or window.
        /// </summary>
        bool resized = false;
        /// <summary>
        /// Flag that determines if the movement occurred during resizing of image or window or not.
        /// </summary>
        public bool Resized
        {
            get { return resized; }
            set { resized = value; }
        }

        string filepath="";
        /// <summary>
        /// Flag that contains the path of the file that was loaded in the current session of the app.
        /// </summary>
        public string FilePath
        {
            get { return filepath; }
            set { filepath = value; }
        }

        // member variables
        bool left = true;
        /// <summary>
        /// Flag that determines whether the control containing this object is the left or right picturebox.
        /// </summary>
        public bool Left
        {
            get { return left; }
            set { left = value; }
        }

        /// <summary>
        /// Chooses how mouse-up treats the release point: as the new second corner when drawing, or
        /// not when moving.
        /// </summary>
        bool mode = false;  // true = moving, false = drawing

        int width = 1;
        /// <summary>
        /// Width of the rectangle to draw.
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        Color color = Color.Cyan;
        /// <summary>
        /// Color of the rectangle to draw.
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        Form1 mainAppForm = null;
        /// <summary>
        /// The Main application forms from which this object is called. 
        /// </summary>
        public Form1 MainAppForm
        {
            get { return mainAppForm; }
            set { mainAppForm = value; }
        }

        Point selectionTopLeft;
        /// <summary>
        /// Top-left corner of the selection between p1 and p2.
        /// </summary>
        private Point SelectionTopLeft
        {
            set
            {
                selectionTopLeft = value;
                // Rebuilds Selection only once the bottom-right corner is non-zero. The mouse-up
                // sets TopLeft first and BottomRight second, so the second rebuild always uses
                // both new corners.
                if (selectionBottomRight.X > 0 || selectionBottomRight.Y > 0) //reset this bool only when the BottomRight has been set as well.
                {
                    // Width and height are the corner differences. Top-left (10,20) and
                    // bottom-right (110,95) give a 100x75 pixel rectangle, which UnitCrop stores
                    // relative to the picture box bounds.
                    Rectangle uRect = new Rectangle(selectionTopLeft.X, selectionTopLeft.Y,
                                    selectionBottomRight.X - selectionTopLeft.X,
                                    selectionBottomRight.Y - selectionTopLeft.Y);
                    Selection = new UnitCrop(uRect, pictureBox.Bounds);
                }
            }
        }
        /// <summary>
        /// Recreate  the textureBrush from the passed image.
        /// </summary>
        public void resetStaticTextureBrush()
        {
            if (pictureBox.Image != null)
            {
                if (staticPenRubout != null)
                    staticPenRubout.Dispose();
                if (staticTextureBrush != null)
                    staticTextureBrush.Dispose();
                staticTextureBrush = new TextureBrush(pictureBox.Image);
                // The rubout pen is two pixels wider than the outline pen, so repainting from the
                // image covers the whole drawn line.
                staticPenRubout = new Pen(staticTextureBrush, Width + 2);
            }
        }

        /// <summary>
        /// Recreate  the textureBrush from the passed image.
        /// </summary>
        public void resetStaticTextureBrush(Image img)
        {
            if (img != null)
            {
                if (staticPenRubout != null)
                    staticPenRubout.Dispose();
                if (staticTextureBrush != null)
                    staticTextureBrush.Dispose();
                staticTextureBrush = new TextureBrush(img);
                // Same as the overload above, but samples the given image instead of the one shown
                // in the picture box.
                staticPenRubout = new Pen(staticTextureBrush, Width + 2);
            }
        }

        Point selectionBottomRight;
        /// <summary>
        /// Bottom-right corner of the selection between p1 and p2.
        /// </summary>
        private Point SelectionBottomRight
        {
            set
            {
                selectionBottomRight = value;
                // Same guard as the top-left setter. Until this corner has a non-zero coordinate,
                // no UnitCrop is built from a half-set pair.
                if (selectionBottomRight.X > 0 || selectionBottomRight.Y > 0) //reset this bool only when the TopLeft has been set as well.
                {
                    // Pixel rectangle between the two stored corners, converted to
                    // picture-relative units on the next line.
                    Rectangle uRect = new Rectangle(selectionTopLeft.X, selectionTopLeft.Y,
                                    selectionBottomRight.X - selectionTopLeft.X,
                                    selectionBottomRight.Y - selectionTopLeft.Y);
                    Selection = new UnitCrop(uRect, pictureBox.Bounds);
                }
            }
        }


        UnitCrop selection = new UnitCrop();
        /// <summary>
        /// Represents this selection.
        /// Continiously gets updated for both the left and right selectionRect during a mouse selection.
        /// UnitCrop is by definition Left and thus the left selectionRect has access to from this object.
        /// </summary>
        public UnitCrop Selection
        {
            get { return selection; }
            set { selection = value; }
        }

        /// <summary>
        /// This method sets the current region of selected pixels of this selection object and draws it.
        /// </summary>
        /// <param name="selection">The selected region in UnitCrop.</param>
        public void SetAndDrawSelection(UnitCrop selection)
        {
            // Stores a copy, so this selection and the caller's object are not the same instance.
            this.Selection = new UnitCrop(selection);
            // The refresh first repaints the picture and clears any old outline. The outline drawn
            // afterwards stays until the next repaint.
            this.pictureBox.Refresh();
            this.DrawSelection();
        }

        /// <summary>
        /// Use this one to draw a selection on the back buffer Graphics context
        /// </summary>
        /// <param name="g"></param>
        public void DrawSelection(Graphics g)
        {
            // An empty selection draws nothing.
            if (Selection.IsEmpty()) return;
            // DrawXorLine and DrawXorCurve return at once while bDone is set. The flag is cleared
            // for this call and then restored, so a finished selection can still be redrawn
            // without reopening mouse drawing.
            bool mDone = bDone;
            bDone = false;
            DrawXorSelection(g, Selection, false);
            bDone = mDone;
        }

        /// <summary>
        /// Use this one for regular drawing of the selection onto the selection panels
        /// </summary>
        public void DrawSelection()
        {
            // Same save, clear and restore of bDone as the overload above, here drawing on a fresh
            // picture box Graphics that is released afterwards.
            bool mDone = bDone;
            bDone = false;
            using (Graphics g = PictureBoxGraphics)
                DrawXorSelection(g, Selection, false);
            bDone = mDone;
        }

        /// <summary>
        /// Controls whether or not the drawn rectangle is dashed or solid.
        /// </summary>

        DashStyle dashStyle = DashStyle.Solid;
        public DashStyle DashStyle
        {
            get { return dashStyle; }
            set { dashStyle = value; }
        }

        /// <summary>
        /// The picturebox which is outlined by this selection object.
        /// </summary>
        public PictureBox PictureBox
        {
            get { return pictureBox; }
            set { pictureBox = value; }
        }

        /// <summary>
        /// The actually texturebrush to create the 'rubber-band' effect while drawing selection
        /// </summary>
        protected TextureBrush staticTextureBrush = null;
        /// <summary>
        /// The pen that uses staticTextureBrush. When selection is created, the underlying image retains its colors outlined by the selection rect.
        /// </summary>
        protected Pen staticPenRubout = null;
        /// <summary>
        /// The reference to actual picturebox which is outlined by this selection object. 
        /// The selection judges the bounds of the picturebox to set max-min dimensions for the selection rect.
        /// </summary>
        protected PictureBox pictureBox = null;
        /// <summary>
        /// old p1 is used when the selection is being moved to eliminate the outline drawn when the selection mode is about to be moved.
        /// </summary>
        protected Point oldP1 = new Point(0, 0);
        /// <summary>
        /// old p2 is used when the selection is being moved to eliminate the outline drawn when the selection mode is about to be moved.
        /// </summary>
        protected Point oldP2 = new Point(0, 0);
        /// <summary>
        /// start Point of the selection.
        /// </summary>
        protected Point p1 = new Point(0, 0);
        /// <summary>
        /// end Point of the selection.
        /// </summary>
        protected Point p2 = new Point(0, 0);
        /// <summary>
        /// flag is set up only when a selection is made. While this flag is raised, the mouse events on the picturebox (the windowsform control) are ignored.
        /// </summary>
        protected bool bDone = false;
        /// <summary>
        /// flag is raised if only a movement is occurring and not a selection to adjust the selection rectangle, regarless of the actually displayed image in the picturebox.
        /// </summary>
        protected bool bLeftMove = false;

        /// <summary>
        /// the position of the cursor relative to the selection rect to start a transformation
        /// </summary>
        protected SelectionHandle transformHandle = SelectionHandle.None; // type of resizing we are doing 

        /// <summary>
        /// The cursor files are loaded from the working directory when the object is built. A
        /// missing file makes construction throw.
        /// </summary>
        private Cursor CursorUR = new Cursor("resize_ne.cur");
        private Cursor CursorUL = new Cursor("resize_nw.cur");
        private Cursor CursorLL = new Cursor("resize_ne.cur");
        private Cursor CursorLR = new Cursor("resize_nw.cur");

        #endregion "Member Variables"

        #region "Delegates"

        /// <summary>
        /// Mouseup handler variable which bounds the WindowsFormsControl (the picturebox) eventhandler to the internal methods for the selecting class
        /// </summary>
        protected MouseEventHandler mouseUpHandler;
        /// <summary>
        /// Mousemove handler variable which bounds the WindowsFormsControl (the picturebox) eventhandler to the internal methods for the selecting class
        /// </summary>
        protected MouseEventHandler mouseMoveHandler;
        /// <summary>
        /// Mousedown handler variable which bounds the WindowsFormsControl (the picturebox) eventhandler to the internal methods for the selecting class
        /// </summary>
        protected MouseEventHandler mouseDownHandler;

        /// <summary>
        /// graphics object for the selection rect that point sto the picturebox's graphics
        /// </summary>
        protected Graphics pictureBoxGraphics = null;

        #endregion "Delegates"

        #region "Function Templates"

        /// <summary>
        /// this function blits the passed image to the passed IntPtr (the DeviceContext of an object eg: picturebox.handle.tohandlepointer)
        /// </summary>
        /// <param name="hdcDest">device context pointer to image to place on</param>
        /// <param name="nXDest">Destination Subrectangle X1</param>
        /// <param name="nYDest">Destination Subrectangle Y1</param>
        /// <param name="nWidth">Destination Subrectangle Width</param>
        /// <param name="nHeight">Destination Subrectangle Height</param>
        /// <param name="hdcSrc">Source Image Device Context pointer</param>
        /// <param name="nXSrc">Source Subrectangle X1</param>
        /// <param name="nYSrc">Source Subrectangle Y1</param>
        /// <param name="dwRop">Bitwise raster operation code(SRCCOPY, etc)</param>
        /// <returns></returns>
        [DllImport("gdi32.dll")]
        private static extern bool BitBlt(
            IntPtr hdcDest, // handle to destination device context 
            int nXDest,     // x-coordinate of destination rectangle's upper-left corner
            int nYDest,     // x-coordinate of destination rectangle's upper-left corner
            int nWidth,     // width of destination rectangle
            int nHeight,    // height of destination rectangle
            IntPtr hdcSrc,  // handle to source device context
            int nXSrc,      // x-coordinate of source rectangle's upper-left corner
            int nYSrc,      // y-coordinate of source rectangle's upper-left corner
            int dwRop       //  raster operation code (alpha)
        );

        /// <summary>
        /// available selection modes
        /// </summary>
        public enum SelectionTypes
        {
            /// <summary>
            /// anywhere you draw it
            /// </summary>
            Arbitrary,
            /// <summary>
            /// holmes cup uses more or less square rectangles
            /// </summary>
            Holmes
        }

        /// <summary>
        /// marks the position of the cursor
        /// </summary>
        public enum SelectionHandle
        {
            /// <summary>
            /// None means the cursor is on no handle, so no resize or move is in progress.
            /// </summary>
            None, 
            UpperLeft,
            MidTop,
            UpperRight,
            MidRight,
            LowerRight,
            MidBottom,
            LowerLeft,
            MidLeft
        }

        /// <summary>
        /// this function reloads the picturebox image with the image at the stored filepath location
        /// </summary>
        /// <returns></returns>
        private Image reloadPictureBoxImage()
        {
            // The old image is detached before the file is loaded again.
            pictureBox.Image = null;

            // The Bitmap constructor throws if the path is empty or the file cannot be read as an
            // image.
            Bitmap uSourceImage = new Bitmap(this.FilePath);
            if (Left)
            {
                MainAppForm.SourceImageLeft = uSourceImage;
                // The source image is assigned before CheckSizes is called, so the size check sees
                // the newly loaded file. Only then is the shrunk copy shown.
                MainAppForm.CheckSizes();
                pictureBox.Image = ImageHelpers.ShrinkToFit(pictureBox.Size, MainAppForm.SourceImageLeft);
            }
            else
            {
                MainAppForm.SourceImageRight = uSourceImage;
                MainAppForm.CheckSizes();
                pictureBox.Image = ImageHelpers.ShrinkToFit(pictureBox.Size, MainAppForm.SourceImageRight);
            }
            return pictureBox.Image;
        }

        /// <summary>
        /// draws the line as a rubberband xor
        /// </summary>
        /// <param name="g"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="bRubOut"></param>
        private void DrawXorLine(Graphics g, Point p1, Point p2, bool bRubOut)
        {

            // Once a selection is finished, mouse-driven drawing is ignored until bDone is
            // cleared.
            if (this.bDone == true) return;

            if (pictureBox == null)
                throw new NullReferenceException("SelectionRect.pictureBox is null.");

            // SourceOver blends the pen onto the existing pixels instead of replacing the
            // destination.
            g.CompositingMode = CompositingMode.SourceOver; //blends onto the images pixels

            // Creates the rubout brush and pen on first use, and only when the picture box has an
            // image to sample from. Without one, the line is drawn with the outline pen below.
            if (staticTextureBrush == null && staticPenRubout == null)
            {
                if (pictureBox.Image != null)
                    //blank out first
                    resetStaticTextureBrush();

            }

            if (bRubOut)
            {
                // Erasing paints the image itself back over the line. With no rubout pen, or a
                // zero-length line, it falls through and draws with the outline pen instead.
                if (this.staticPenRubout != null && p1 != p2)
                {
                    g.DrawLine(this.staticPenRubout, p1, p2);
                    return;
                }
            }

            // The outline pen takes Width, Color and DashStyle at draw time, so changes show on
            // the next draw.
            Pen pen = new Pen(Color, Width);
            pen.DashStyle = DashStyle;
            g.DrawLine(pen, p1, p2);
            pen.Dispose();

        }

        

        /// <summary>
        /// Draw a curve as a selection line.
        /// </summary>
        /// <param name="g">The graphics of the image on which to draw.</param>
        /// <param name="p1">Starting point.</param>
        /// <param name="p2">Endingpoint.</param>
        /// <param name="bRubOut">Whether or not to draw an XOr</param>
        private void DrawXorCurve(Graphics g, Point p1, Point p2, bool bRubOut)
        {

            if (this.bDone == true) return;

            if (pictureBox == null)
                throw new NullReferenceException("SelectionRect.pictureBox is null.");

            g.CompositingMode = CompositingMode.SourceOver; //blends onto the images pixels

            if (staticTextureBrush == null && staticPenRubout == null)
            {
                if (pictureBox.Image != null)
                    //blank out first
                    resetStaticTextureBrush();

            }

            if (bRubOut)
            {
                if (this.staticPenRubout != null && p1 != p2)
                {
                    //draw  curve based on radial distance from a midpoint slightly offset from the midpoint between p1 and p2
                    Point midPoint = MidPoint(p1, p2);

                    // Lifts the middle control point above the chord by a tenth of the horizontal
                    // span plus one. p1 (0,50) and p2 (100,50) give a midpoint of (50,50) moved to
                    // (50,39). The plus one keeps a bulge even when the span is under 10 pixels.
                    midPoint.Y -= ((p2.X - p1.X) / 10 )+ 1;
                    Point[] points = { p1, midPoint, p2 };
                    g.DrawCurve(this.staticPenRubout, points);
                    return;
                }
            }

            Pen pen = new Pen(Color, Width);

            pen.DashStyle = DashStyle;

            //draw  curve based on radial distance from a midpoint slightly offset from the midpoint between p1 and p2
            Point mid = MidPoint(p1, p2);

            // Same lift as the rubout branch, so erasing retraces exactly the curve that was
            // drawn.
            mid.Y -= ((p2.X - p1.X) / 10) + 1;
            Point[] pts = { p1, mid, p2 };
            g.DrawCurve(pen, pts);
            pen.Dispose();
        }

        /// <summary>
        /// Calculated the midpoint between two points
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        private Point MidPoint(Point p1, Point p2)
        {
            Point middle = new Point((p1.X + p2.X) / 2,(p1.Y + p2.Y) / 2);
            return middle;
        }


        /// <summary>
        /// This function draws an XOR rect that works backwards.
        /// This way drawing a selection from bottom-right to top-left is the same as pulling from top-left to bottom right.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="bRubOut"></param>
        private void DrawXorRect(Graphics g, Point p1, Point p2, bool bRubOut)
        {

            // The four corners are formed from both x and both y values, so the same rectangle
            // results whichever direction the drag went.
            Point p3 = new Point(p1.X, p1.Y);
            Point p4 = new Point(p2.X, p1.Y);
            Point p5 = new Point(p1.X, p2.Y);
            Point p6 = new Point(p2.X, p2.Y);


            DrawXorLine(g, p3, p4, bRubOut);
            DrawXorLine(g, p4, p6, bRubOut);
            DrawXorLine(g, p6, p5, bRubOut);
            DrawXorLine(g, p5, p3, bRubOut);
            

        }


        /// <summary>
        /// Creates a Holmes cup like selection on the picture. (picture's aspect ratio is 4:3. Holmes cup uses a square aspect! Thus when drawing this selection on a non square image, it does leave out some pixels!)
        /// </summary>
        /// <param name="g"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="bRubOut"></param>
        private void DrawXorHolmesRect(Graphics g, Point p1, Point p2, bool bRubOut)
        {
            Point p3 = new Point(p1.X, p1.Y);
            Point p4 = new Point(p2.X, p1.Y);
            Point p5 = new Point(p1.X, p2.Y);
            Point p6 = new Point(p2.X, p2.Y);


            //set the new x values of the isolated points adher to the height of the selection

            int height = p5.Y - p3.Y;

            // A Holmes selection is square in pixels: the top edge is as long as the height. A
            // drag from y 20 to y 100 puts the right corners 80 pixels right of the left edge,
            // whatever the mouse X was.
            p4.X = p3.X + height;
            p2.X = p4.X;

            // The bottom-right corner gets the same squared width as the top edge.
            p6.X = p5.X + height;              

            // Only the top edge is curved (the cup rim). The other three sides are straight lines.
            DrawXorCurve(g, p3, p4, bRubOut);
            DrawXorLine(g, p4, p6, bRubOut);
            DrawXorLine(g, p6, p5, bRubOut);
            DrawXorLine(g, p5, p3, bRubOut);
           
        }

        /// <summary>
        /// This function chooses the approprate function to draw an XOr rect based on the Selectionmode: Arbitrary or Holmes.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="p"></param>
        /// <param name="bRubOut"></param>
        private void DrawXorSelection(Graphics g, UnitCrop p, bool bRubOut)
        {

            // The stored selection is converted back to pixel corners using the current picture
            // box bounds, so it follows a resized box.
            Point[] points = p.ICoordinates(this.pictureBox.Bounds);
            if(SelectionType == SelectionTypes.Holmes)
                DrawXorHolmesRect(g, points[0], points[3], bRubOut); // first and last point of the rect represent the bound of the holmes rect  
            else
            {
                DrawXorLine(g, points[0], points[1], bRubOut);
                DrawXorLine(g, points[1], points[2], bRubOut);
                DrawXorLine(g, points[2], points[3], bRubOut);
                DrawXorLine(g, points[3], points[0], bRubOut);
            }
        }

        /// <summary>
        /// Callback function for when the mousebutton is released and no movement happened.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void pictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            // The handle is reset before any early return, so every release ends a transform.
            transformHandle = SelectionHandle.None; // if not movement, then set the handle to none and exit
 
            if (this.bDone == true) return;


            // A release after moving finishes the selection without recomputing its corners from
            // the mouse position.
            if (bLeftMove == true)
            {
                bLeftMove = false;
                this.bDone = true;
                return;
            }

            Point point = new Point(e.X, e.Y);

            // A release past an edge of the picture box discards the drag. The point is in the
            // box's own coordinates. The refresh wipes the outline and nothing is stored.
            if (point.X < 0 || point.Y < 0 || point.X > this.pictureBox.Width || point.Y > this.pictureBox.Height)
            {
                this.pictureBox.Refresh();
                bDone = true;
                return;
            }

            // mode false means drawing. Only then does the release point become the second corner.
            if (mode == false)
            {
                this.p2 = point;

                if (this.SelectionType == SelectionTypes.Holmes)
                {
                    // set the width of the box according to the height the user pulls

                   int height = p2.Y - p1.Y; 
                   // Squares the stored selection the same way the drawing does, so the saved
                   // corners match the outline the user saw.
                   p2.X = p1.X + height;
                }


                // Store the final selection.
                SelectionTopLeft = this.p1;
                SelectionBottomRight = this.p2;
            }

            // only do this when left is actually the selectionRect that this functionis called from. We dont want the left selection initating drawing of the right one
            if (this == MainAppForm.SelectionRectLeft && MainAppForm.SelectionRectRight != null)
            {
                MainAppForm.SelectionRectRight.SetAndDrawSelection(this.Selection);
               
            }

            // Marks the selection finished before the final repaint, so further mouse moves do not
            // draw.
            this.bDone = true;

            //if this contain the left image make sure to show cropped image... in mouseup and not in drawing. This way we redraw on image obtained from filepath
            if (pictureBox != null && Left )
            {
                // The left box switches to the form's ImageLeft on release, not while dragging.
                pictureBox.Image = MainAppForm.ImageLeft;
            }

            this.pictureBox.Refresh();
        }

        #endregion "Function Templates"

        /// <summary>
        /// reads the PictureBox DeviceContext and creates a Graphics object
        /// </summary>
        private Graphics PictureBoxGraphics
        {
            get
            {
                try
                {
                    // Every read creates a new Graphics on the picture box. Anything drawn with it
                    // is lost on the next repaint. The getter returns null if creation fails.
                    pictureBoxGraphics = pictureBox.CreateGraphics();
                }
                catch
                {
                    pictureBoxGraphics = null;
                }


                return pictureBoxGraphics;

            }
        }
        


    }
}
