using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace JalsaNo
{
	/// <summary>
	/// Image routines of the main window and the 3D views: fitting a picture into a box, cutting
	/// crops out of the source images and blending a pair into an anaglyph.
	/// </summary>
	public class ImageHelpers
	{
		/// <summary>
		/// The rectangle that the image takes in the box when it is scaled to fit, keeping its
		/// aspect, and centred.
		/// </summary>
		public static Rectangle GetScaleBoundRect(Size box, Bitmap image)
		{
			float scale = Math.Min((float)box.Width / image.Width, (float)box.Height / image.Height);
			int width = (int)(image.Width * scale);
			int height = (int)(image.Height * scale);
			return new Rectangle((box.Width - width) / 2, (box.Height - height) / 2, width, height);
		}

		/// <summary>
		/// Returns a bitmap of the box's size with the whole image scaled into it, keeping its
		/// aspect, and centred on gray.
		/// </summary>
		public static Bitmap ShrinkToFit(Size box, Bitmap image)
		{
			Bitmap result = new Bitmap(box.Width, box.Height);
			Graphics g = Graphics.FromImage(result);
			g.Clear(Color.Gray);
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.DrawImage(image, GetScaleBoundRect(box, image));
			g.Dispose();
			return result;
		}

		/// <summary>
		/// Cuts the pixel rectangle out of the source, grown on each side by half of slopRatio
		/// times its width and height. Where it reaches past the source, it is filled with gray.
		/// </summary>
		public static Bitmap Crop(Bitmap source, Rectangle rect, float slopRatio)
		{
			Rectangle outer = rect;
			outer.Inflate((int)(rect.Width * slopRatio / 2), (int)(rect.Height * slopRatio / 2));
			Bitmap result = new Bitmap(outer.Width, outer.Height);
			Graphics g = Graphics.FromImage(result);
			g.Clear(Color.Gray);
			Rectangle inside = Rectangle.Intersect(outer, new Rectangle(Point.Empty, source.Size));
			Rectangle target = inside;
			target.Offset(-outer.X, -outer.Y);
			g.DrawImage(source, target, inside, GraphicsUnit.Pixel);
			g.Dispose();
			return result;
		}

		/// <summary>
		/// Makes the preview copy of one side of an anaglyph: fitted inside the size less the
		/// margin on each side, keeping its aspect, adjusted for the scheme and reduced to the
		/// channels of its code.
		/// </summary>
		/// <param name="code">RGB channel mask: 1 red, 2 green, 4 blue.</param>
		public static Bitmap MakeDisplayAnaComponent(Size size, Bitmap image, int margin, int code, AnaModes mode)
		{
			Rectangle bounds = GetScaleBoundRect(new Size(size.Width - 2 * margin, size.Height - 2 * margin), image);
			Bitmap fitted = new Bitmap(bounds.Width, bounds.Height);
			Graphics g = Graphics.FromImage(fitted);
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.DrawImage(image, 0, 0, bounds.Width, bounds.Height);
			g.Dispose();
			Bitmap adjusted = AdjustImageForMode(fitted, code, mode);
			int[] pixels = ReadPixels(adjusted);
			int mask = ChannelMask(code) | unchecked((int)0xFF000000);
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] &= mask;
			return WritePixels(pixels, adjusted.Width, adjusted.Height);
		}

		/// <summary>
		/// Returns a copy of one side changed for the scheme: tweaked colour mixes some red into
		/// the cyan (code 6) side, grayscale red turns the red (code 1) side to grays and
		/// black/white turns both. Any other side is returned as it is.
		/// </summary>
		public static Bitmap AdjustImageForMode(Bitmap image, int code, AnaModes mode)
		{
			bool gray = mode == AnaModes.RedCyanBlackWhite || (mode == AnaModes.RedCyanGrayscaleRed && code == 1);
			bool tweak = mode == AnaModes.RedCyanTweakedColor && code == 6;
			if (!gray && !tweak)
				return image;
			int[] pixels = ReadPixels(image);
			for (int i = 0; i < pixels.Length; i++)
			{
				int r = (pixels[i] >> 16) & 0xFF, g = (pixels[i] >> 8) & 0xFF, b = pixels[i] & 0xFF;
				if (gray)
					r = g = b = (299 * r + 587 * g + 114 * b) / 1000;
				else
				{
					// Red parts of the picture then still reach the eye behind the cyan filter.
					g = (7 * g + 3 * r) / 10;
					b = (7 * b + 3 * r) / 10;
				}
				pixels[i] = (pixels[i] & unchecked((int)0xFF000000)) | (r << 16) | (g << 8) | b;
			}
			return WritePixels(pixels, image.Width, image.Height);
		}

		/// <summary>
		/// Blends a pair into an anaglyph: the left image gives the channels of blendMode and the
		/// right image, moved by shift pixels, the other channels. The crops carry a margin of
		/// slopRatio for the shift to move in; trimSlop cuts that margin off the result.
		/// </summary>
		public Image MakeAnaglyph(Bitmap left, Bitmap right, Point shift, float slopRatio, bool trimSlop, int blendMode)
		{
			int marginX = 0, marginY = 0;
			if (trimSlop)
			{
				marginX = (int)(left.Width * slopRatio / (2 * (1 + slopRatio)));
				marginY = (int)(left.Height * slopRatio / (2 * (1 + slopRatio)));
			}
			int width = left.Width - 2 * marginX, height = left.Height - 2 * marginY;
			int[] leftPixels = ReadPixels(left), rightPixels = ReadPixels(right);
			int leftMask = ChannelMask(blendMode), rightMask = ChannelMask(7 - blendMode);
			int[] result = new int[width * height];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					int pixel = leftPixels[(y + marginY) * left.Width + x + marginX] & leftMask;
					int rx = x + marginX - shift.X, ry = y + marginY - shift.Y;
					if (rx >= 0 && ry >= 0 && rx < right.Width && ry < right.Height)
						pixel |= rightPixels[ry * right.Width + rx] & rightMask;
					result[y * width + x] = pixel | unchecked((int)0xFF000000);
				}
			}
			return WritePixels(result, width, height);
		}

		/// <summary>
		/// The ARGB bits of the channels of a code: 1 red, 2 green, 4 blue.
		/// </summary>
		private static int ChannelMask(int code)
		{
			return ((code & 1) != 0 ? 0xFF0000 : 0) | ((code & 2) != 0 ? 0xFF00 : 0) | ((code & 4) != 0 ? 0xFF : 0);
		}

		private static int[] ReadPixels(Bitmap image)
		{
			BitmapData data = image.LockBits(new Rectangle(Point.Empty, image.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			int[] pixels = new int[image.Width * image.Height];
			Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
			image.UnlockBits(data);
			return pixels;
		}

		private static Bitmap WritePixels(int[] pixels, int width, int height)
		{
			Bitmap image = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			BitmapData data = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
			image.UnlockBits(data);
			return image;
		}
	}
}
