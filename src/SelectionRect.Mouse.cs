using System.Drawing;
using System.Windows.Forms;

namespace JalsaNo
{
	public partial class SelectionRect
	{
		/// <summary>
		/// A corner of the selection that can be grabbed to resize it, with the cursor shown over
		/// it.
		/// </summary>
		class Handles
		{
			public SelectionHandle Handle;
			public Rectangle Area;
			public Cursor Cursor;

			public Handles(SelectionHandle handle, Point corner, Cursor cursor)
			{
				Handle = handle;
				Area = new Rectangle(corner.X - 4, corner.Y - 4, 9, 9);
				Cursor = cursor;
			}
		}

		/// <summary>
		/// Creates the selection helper of one picture box.
		/// </summary>
		/// <param name="mainAppForm">The main form that holds both picture boxes.</param>
		/// <param name="mode">True when the selection is only moved, false when it is drawn.</param>
		/// <param name="selectionType">Arbitrary or Holmes.</param>
		/// <param name="left">True for the left picture box.</param>
		public SelectionRect(Form1 mainAppForm, bool mode, SelectionTypes selectionType, bool left)
		{
			this.mainAppForm = mainAppForm;
			this.mode = mode;
			this.selectionType = selectionType;
			this.left = left;
		}

		/// <summary>
		/// Returns the corner handle of the selection under the point, or null.
		/// </summary>
		private Handles HandleAt(Point p)
		{
			if (Selection.IsEmpty())
				return null;
			Point[] corners = Selection.ICoordinates(pictureBox.Bounds);
			selectionHandles = new Handles[] {
				new Handles(SelectionHandle.UpperLeft, corners[0], CursorUL),
				new Handles(SelectionHandle.UpperRight, corners[1], CursorUR),
				new Handles(SelectionHandle.LowerRight, corners[2], CursorLR),
				new Handles(SelectionHandle.LowerLeft, corners[3], CursorLL)};
			foreach (Handles handle in selectionHandles)
				if (handle.Area.Contains(p))
					return handle;
			return null;
		}

		/// <summary>
		/// Callback function for when a mouse button is pressed: on the left box it starts a
		/// resize on a corner, a move inside the selection, or else a new selection; on the right
		/// box it starts a move.
		/// </summary>
		protected void pictureBox_MouseDown(object sender, MouseEventArgs e)
		{
			bDone = false;
			lastX = e.X;
			lastY = e.Y;
			// After a resize of the window, the rubout pen is made again at the new box size.
			if (Resized && pictureBox.Image != null)
			{
				resetStaticTextureBrush(ImageHelpers.ShrinkToFit(pictureBox.Size, (Bitmap)pictureBox.Image));
				Resized = false;
			}
			if (mode)
				return;
			Handles handle = HandleAt(e.Location);
			if (handle != null)
			{
				transformHandle = handle.Handle;
				bLeftMove = true;
			}
			else if (Selection.IsVisible(Selection.ScalePointToUnit(e.Location, pictureBox.Bounds)))
				bLeftMove = true;
			else
			{
				// A new selection is drawn over the image reloaded from its file.
				p1 = e.Location;
				p2 = p1;
				resetStaticTextureBrush(reloadPictureBoxImage());
			}
		}

		/// <summary>
		/// Callback function for when the mouse moves: with a button down it moves, resizes or
		/// draws the selection as a rubber band; otherwise it shows the resize cursor over a
		/// corner of the left selection.
		/// </summary>
		protected void pictureBox_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.None || bDone)
			{
				if (!mode)
				{
					Handles handle = HandleAt(e.Location);
					pictureBox.Cursor = (handle != null) ? handle.Cursor : Cursors.Default;
				}
				return;
			}
			Graphics g = PictureBoxGraphics;
			if (mode || bLeftMove)
			{
				DrawXorSelection(g, Selection, true);
				MoveSelection((float)(e.X - lastX) / pictureBox.Bounds.Width, (float)(e.Y - lastY) / pictureBox.Bounds.Height);
				DrawXorSelection(g, Selection, false);
			}
			else if (SelectionType == SelectionTypes.Holmes)
			{
				DrawXorHolmesRect(g, p1, p2, true);
				p2 = e.Location;
				DrawXorHolmesRect(g, p1, p2, false);
			}
			else
			{
				DrawXorRect(g, p1, p2, true);
				p2 = e.Location;
				DrawXorRect(g, p1, p2, false);
			}
			g.Dispose();
			lastX = e.X;
			lastY = e.Y;
		}

		/// <summary>
		/// Moves the selection, or only the edges of the grabbed corner, by the given unit
		/// distances. A Holmes selection stays square: its height sets its width, and the side that
		/// was not grabbed keeps its place.
		/// </summary>
		private void MoveSelection(float dx, float dy)
		{
			UnitCrop s = Selection;
			if (transformHandle == SelectionHandle.None || transformHandle == SelectionHandle.UpperLeft || transformHandle == SelectionHandle.LowerLeft)
				s.Left += dx;
			if (transformHandle == SelectionHandle.None || transformHandle == SelectionHandle.UpperRight || transformHandle == SelectionHandle.LowerRight)
				s.Right += dx;
			if (transformHandle == SelectionHandle.None || transformHandle == SelectionHandle.UpperLeft || transformHandle == SelectionHandle.UpperRight)
				s.Top += dy;
			if (transformHandle == SelectionHandle.None || transformHandle == SelectionHandle.LowerLeft || transformHandle == SelectionHandle.LowerRight)
				s.Bottom += dy;
			if (SelectionType != SelectionTypes.Holmes || transformHandle == SelectionHandle.None)
				return;
			float side = s.Height * pictureBox.Bounds.Height / pictureBox.Bounds.Width;
			if (transformHandle == SelectionHandle.UpperLeft || transformHandle == SelectionHandle.LowerLeft)
				s.Left = s.Right - side;
			else
				s.Right = s.Left + side;
		}
	}
}
