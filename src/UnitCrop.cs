/*
 * Stores a crop as four float edges, normally fractions of an image size, and converts between
 * those fractions and pixel rectangles. X, Y, Width and Height are derived from the edges, so
 * Width or Height goes negative when a pair of edges is reversed. No member clamps the edges to
 * 0..1, and ScaleForHolmes and Transform can push them outside that range. The AbsoluteRect
 * methods scale all four values by one factor, while ICoordinates and the pixel-rectangle
 * constructor scale x by width and y by height.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace JalsaNo
{
	/// <summary>
	/// Keeps the four sides of a rectangle with values between 0 and 1
	/// </summary>
	public class UnitCrop
	{
		#region private variables
		
		private float top;
		private float left;  
		private float bottom;
		private float right;
		#endregion

		#region Public Functions

		public float Top
		{
			get { return top; }
			set { top = value; }
		}

		public float Left
		{
			get { return left; }
			set { left = value; }
		}
		
		public float Bottom
		{
			get { return bottom; }
			set { bottom = value; }
		}

		public float Right
		{
			get { return right; }
			set { right = value; }
		}

		#endregion

		#region Constructors
		public UnitCrop()
		{
			Reset();
		}

		public UnitCrop(UnitCrop c)
		{
			Top = c.Top;
			Bottom = c.Bottom;
			Left = c.Left;
			Right = c.Right;
		}

		public void Reset()
		{
			Left = 0;
			Right = 0;
			Bottom = 0;
			Top = 0;
		}

		/// <summary>
		/// An exact float comparison: only all four edges at 0 count as empty. A zero-width crop at
		/// 0.5 does not.
		/// </summary>
		public bool IsEmpty()
		{
			if (this.left == 0 && this.right == 0 && this.top == 0 && this.bottom == 0)
				return true;
			return false;
		}
		#endregion

		#region Number crunching

		/// <summary>
		/// Rotation about the center.
		/// </summary>
		public float Rotation()
		{
			return 0;
		}
		/// <summary>
		/// Move the corners out a little bit.
		/// </summary>
		public void ScaleForHolmes()
		{
			// Each edge moves out by 0.05, so 0.1..0.9 becomes 0.05..0.95. Edges can pass 0 or 1.
			Left -= 0.05f;
			Right += 0.05f;
			Top -= 0.05f;
			Bottom += 0.05f;
		}

		public void StartSkew()
		{
			
		}

		/// <summary>
		/// Transforms the crop according to the supplied matrix. (Just a bit!)
		/// </summary>
		public void Transform(Matrix m)
		{
			// Only corners 0 and 2, top-left and bottom-right, are read back. Under rotation the
			// result is the axis-aligned box between those two transformed points.
			PointF[] pts = this.Bounds;
			m.TransformPoints(pts);
			Left = pts[0].X;
			Top = pts[0].Y;
			Bottom = pts[2].Y;
			Right = pts[2].X;
		}
		#endregion

		/// <summary>
		/// The argument order is top, left, bottom, right.
		/// </summary>
		public UnitCrop(float t, float l, float b, float r)
		{
			Top = t;
			Left = l;
			Bottom = b;
			Right = r;
		}

		public Rectangle AbsoluteRect(int width, int height)
		{
			// Every value is scaled by width. X 0.1, Y 0.2, Width 0.5 and Height 0.25 at width 800
			// give (80, 160, 400, 200).
			return new Rectangle((int)(X*width), (int)(Y*width), (int)(Width*width), (int)(Height*width));
		}

		public Rectangle AbsoluteRectH(int width, int height)
		{
			// Raises the top by 10% of the pixel y and adds the same amount to the height, which
			// keeps the bottom fixed. Y 0.2 at width 800 gives off 16 and y 144.
			int off = (int)(Y*width*0.1);
			return new Rectangle((int)(X*width), (int)(Y*width) - off, (int)(Width*width), (int)(Height*width) + off);
		}

		public Rectangle AbsoluteRect(int width, int height, RectangleF offs)
		{
			int max = Math.Max(width, height);
			return new Rectangle((int)((X - offs.X)*max), (int)((Y - offs.Y)*max), (int)(Width*max), (int)(Height*max));
		}

		public Rectangle AbsoluteRectH(int width, int height, RectangleF offs)
		{
			int max = Math.Max(width, height);
			// Here the extra height is 10% of the pixel width. Width 0.5 at max 800 gives off 40.
			int off = (int)(Width*max*0.1);
			return new Rectangle((int)((X - offs.X)*max), (int)((Y - offs.Y)*max) - off, (int)(Width*max), (int)(Height*max) + off);
		}



		public UnitCrop(RectangleF r)
		{
			Top = r.Top;
			Left = r.Left;
			Bottom = r.Bottom;
			Right = r.Right;
		}

		/// <summary>
		/// Zero-size bounds leave every edge at 0. Otherwise the rectangle (50, 30, 100, 60) in 200
		/// by 120 bounds gives Left 0.25, Top 0.25, Right 0.75 and Bottom 0.75.
		/// </summary>
		public UnitCrop(Rectangle pbRect, Rectangle pbBounds)
		{
			float sWidth = pbBounds.Width;
			float sHeight = pbBounds.Height;
			if (sWidth == 0 || sHeight == 0)
				return;
			Top = pbRect.Top/sHeight;
			Left = pbRect.Left/sWidth;
			Bottom = pbRect.Bottom/sHeight;
			Right = pbRect.Right/sWidth;
		}

		public RectangleF AsRectangle()
		{
			return new RectangleF(this.X, this.Y, this.Width, this.Height);
		}

		public Point[] ICoordinates(Rectangle bounds)
		{
			Point[] rect = new Point[4];

			// Clockwise rectangle coordinates from 0:0
			rect[0].X = (int)(this.Left * bounds.Width);
			rect[0].Y = (int)(this.Top * bounds.Height);
			
			rect[1].X = (int)(this.Right * bounds.Width);
			rect[1].Y = (int)(this.Top * bounds.Height);
			
			rect[2].X = (int)(this.Right * bounds.Width);
			rect[2].Y = (int)(this.Bottom * bounds.Height);
			
			rect[3].X = (int)(this.Left * bounds.Width);
			rect[3].Y = (int)(this.Bottom * bounds.Height);
			return rect;
		}

		public PointF[] Bounds
		{
			get 
			{
				PointF[] p = new PointF[4];
				p[0].X = this.Left;
				p[0].Y = this.Top;
				p[1].X = this.Right;
				p[1].Y = this.Top;
				p[2].X = this.Right;
				p[2].Y = this.Bottom;
				p[3].X = this.Left;
				p[3].Y = this.Bottom;
				return p;
			}
		}
		
		public PointF ScalePointToUnit(Point p, Rectangle bounds)
		{
			if (bounds.Width == 0 || bounds.Height == 0)
				return new PointF(0, 0);
			PointF r = new PointF((float)p.X/bounds.Width, (float)p.Y/bounds.Height);
			return r;
		}

		public bool IsVisible(PointF p)
		{
			if (p.X < Left)
				return false;
			if (p.X > Right)
				return false;
			if (p.Y < Top)
				return false;
			if (p.Y > Bottom)
				return false;
			return true;
		}

		public float Width
		{
			get {return right - left;}
		}

		public float Height
		{
			get {return bottom - top;}
		}

		public float X
		{
			get {return left;}
		}

		public float Y
		{
			get {return top;}
		}
	}
}
