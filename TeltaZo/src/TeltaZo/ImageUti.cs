/*
 * Static helpers and extension methods for System.Drawing images: recolouring, HSB colour maths,
 * glow and disabled effects, resizing, clipping, PNG and JPEG saving, Base64 and byte loading, and
 * colour-matrix or gamma adjustment. Most operations that return a Bitmap draw into a new bitmap
 * or copy through Duplicate. Glow, Multiply and DisableEffect instead change the given bitmap
 * pixel by pixel with GetPixel and SetPixel. Loaders copy the decoded image so the result no
 * longer needs the stream it came from.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;

namespace TeltaZo
{
	public static class ImageUti
	{
		[DllImport("gdi32.dll")]
		static extern bool DeleteObject(IntPtr hObject);

		public static string emptyImageString = "R0lGODlhUAAwAIABAP///////yH+FUNyZWF0ZWQgd2l0aCBUaGUgR0lNUAAh+QQBCgABACwAAAAAUAAwAAAC/4yPqcvtD6OctNqL2541A4eBTziSxCd+KKWJHwZerOwCBF2zSoqB+TuJ2GH0PIzf8mhEaZBGtOZ5ATWBZ2XVx2xQy9THrR6HHSqPZyh0c81CdUGU5UzV5HRZ2nsV3rNt/kpfB+urQybYxYdwODZCNOgWeEg0FddoIONx9hVJp8iIGak5CIoZOeoZajYAejWKukVT9DpD+dOkJoX6OnlK6/V3KZmrGPxT+VkcHGJImuKni3ToVXlsqSnm2hzt7e5Fxo68vCq8OcpgeJotPFS9/lzdjOxuLrnhA66eAAA7";

		/// <summary>
		/// Draws the input onto a new 32bpp ARGB bitmap. It then scales NewColor by each pixel's
		/// brightness relative to the centre pixel and keeps each pixel's alpha. For example, with
		/// centre brightness 0.5, a pixel of brightness 0.25 and NewColor.R of 200, red becomes 0.5
		/// × 200 = 100.
		/// </summary>
		public static Bitmap Recolor(this Image InputImage, Color NewColor)
		{
			var original = new Bitmap(InputImage.Width, InputImage.Height, PixelFormat.Format32bppArgb);

			original.SetResolution(InputImage.HorizontalResolution, InputImage.VerticalResolution);
			using (Graphics g = Graphics.FromImage(original))
			{
				g.DrawImage(InputImage, 0, 0, new Rectangle(0, 0, InputImage.Width, InputImage.Height), GraphicsUnit.Pixel);
			}

			// A black centre pixel gives zero here; full brightness is then the reference, so the
			// ratio stays finite.
			double ModelBrightness = 0;

			var PixelColor = original.GetPixel(original.Width / 2, original.Height / 2);
			ModelBrightness = PixelColor.GetBrightness();
			if (ModelBrightness == 0)
				ModelBrightness = 1;
			for (int y = 0; y < original.Height; y++)
			{
				for (int x = 0; x < original.Width; x++)
				{
					PixelColor = original.GetPixel(x, y);

					double PixelBrightness = PixelColor.GetBrightness() / ModelBrightness;
					int PixelAlpha = PixelColor.A;
					// A pixel brighter than the centre gives a ratio above 1, so its product can
					// pass 255. For example, 2 × 200 = 400 is then passed through MathUti.Range
					// with the bounds 0 and 255.
					int PixelRed = MathUti.Range<int>((int)(PixelBrightness * NewColor.R), 0, 255);
					int PixelGreen = MathUti.Range<int>((int)(PixelBrightness * NewColor.G), 0, 255);
					int PixelBlue = MathUti.Range<int>((int)(PixelBrightness * NewColor.B), 0, 255);

					original.SetPixel(x, y, Color.FromArgb(PixelAlpha, PixelRed, PixelGreen, PixelBlue));
				}
			}

			return original;
		}

		public static Color Multiply(this Color color, float Multiply)
		{
			return ColorMultiply(color, Multiply);
		}
		/// <summary>
		/// Shifts brightness by (Multiply − 1) and then scales it by Multiply, keeping hue and
		/// saturation. For example, brightness 0.5 with factor 1.2 becomes (0.5 + 0.2) × 1.2 =
		/// 0.84. With factor 1, brightness is unchanged.
		/// </summary>
		public static Color ColorMultiply(Color color, float Multiply)
		{
			var bright = color.GetBrightness() + (Multiply - 1);
			return ColorFromAhsb(color.GetHue(), color.GetSaturation(), (float)(bright * Multiply));
		}
		public static double Distance(this Color color1, Color color2)
		{
			return ColorDistance(color1, color2);
		}
		/// <summary>
		/// Euclidean distance between the RGB channels, each scaled to 0..1 and ignoring alpha. It
		/// ranges from 0 for equal colours to √3 ≈ 1.732 for black against white.
		/// </summary>
		public static double ColorDistance(Color color1, Color color2)
		{
			double dR = (color1.R - color2.R) / 255.0;
			double dG = (color1.G - color2.G) / 255.0;
			double dB = (color1.B - color2.B) / 255.0;
			return Math.Sqrt(((dR * dR) + (dG * dG)) + (dB * dB));
		}
		/// <summary>
		/// Converts hue (degrees), saturation and lightness-style brightness to RGB after passing
		/// each through MathUti.Range. Every branch builds the colour with alpha 0.
		/// </summary>
		public static Color ColorFromAhsb(float h, float s, float b)
		{
			h = MathUti.Range<float>(h, 0.0f, 360.0f);
			s = MathUti.Range<float>(s, 0.0f, 1.0f);
			b = MathUti.Range<float>(b, 0.0f, 1.0f);
			// Zero saturation is a grey with all three channels at b × 255.
			if (s == 0)
			{
				return Color.FromArgb(0, Convert.ToInt32((b * 255)), Convert.ToInt32((b * 255)), Convert.ToInt32((b * 255)));
			}

			float fMax, fMid, fMin;
			// fMax and fMin are the largest and smallest channel values. Above half brightness
			// they come down towards 1, and at or below half they spread around b. For example, b
			// = 0.5 and s = 1 give fMax = 1 and fMin = 0.
			if (0.5 < b)
			{
				fMax = b - (b * s) + s;
				fMin = b + (b * s) - s;
			}
			else
			{
				fMax = b + (b * s);
				fMin = b - (b * s);
			}

			// The sextant is decided before hues of 300 and above are moved to negative values. A
			// hue of 330 stays in sextant 5 but becomes −0.5 after dividing by 60, and 360 gives
			// sextant 6, which falls to the default case.
			var iSextant = (int)Math.Floor(h / 60.0);
			if (300.0 <= h)
			{
				h -= 360;
			}
			h /= 60.0f;
			// Moves h to a position inside its sextant, in its own units. For example, hue 30
			// gives sextant 0 and h = 0.5, and nothing is subtracted since floor(1 / 2) = 0.
			h -= (2.0f * (float)Math.Floor((((iSextant + 1.0) % 6.0) / 2.0)));
			// Even sextants rise from fMin and odd ones fall. Hue 30 with fMax 1 and fMin 0 gives
			// fMid 0.5, which Convert.ToInt32 rounds to 128, so the default case returns R 255, G
			// 128, B 0.
			if (iSextant % 2 == 0)
			{
				fMid = (h * (fMax - fMin)) + fMin;
			}
			else
			{
				fMid = fMin - (h * (fMax - fMin));
			}

			int iMax = Convert.ToInt32(fMax * 255);
			int iMid = Convert.ToInt32(fMid * 255);
			int iMin = Convert.ToInt32(fMin * 255);

			switch (iSextant)
			{
				case 1:
					return Color.FromArgb(0, iMid, iMax, iMin);
				case 2:
					return Color.FromArgb(0, iMin, iMax, iMid);
				case 3:
					return Color.FromArgb(0, iMin, iMid, iMax);
				case 4:
					return Color.FromArgb(0, iMid, iMin, iMax);
				case 5:
					return Color.FromArgb(0, iMax, iMin, iMid);
				default:
					return Color.FromArgb(0, iMax, iMid, iMin);
			}
		}
		/// <summary>
		/// Saves through an in-memory PNG and copies it chunk by chunk, leaving out the gAMA chunk.
		/// PNG requires gAMA to come before PLTE and IDAT, so reaching either of those, or passing
		/// gAMA, lets the rest be copied in one write.
		/// </summary>
		public static void SavePngNoGamma(this Bitmap image, string filename)
		{
			byte[] source;
			using (var ms = new MemoryStream())
			{
				image.Save(ms, ImageFormat.Png);
				source = ms.ToArray();
			}
			using (var fs = new FileStream(filename, FileMode.Create))
			{
				// The first 8 bytes are the PNG signature, and the chunks start after it.
				fs.Write(source, 0, 8);//header
				var offset = 8;
				var lenData = new byte[4];
				int len = 0;
				var type = string.Empty;
				// Every chunk is a 4-byte length, a 4-byte type, the data and a 4-byte CRC, so it
				// spans 12 + len bytes.
				while (offset < source.Length - 12)
				{
					lenData[0] = source[offset];
					lenData[1] = source[offset + 1];
					lenData[2] = source[offset + 2];
					lenData[3] = source[offset + 3];
					// PNG chunk lengths are big-endian, so on little-endian machines the bytes are
					// reversed before BitConverter reads them.
					if (BitConverter.IsLittleEndian)
						Array.Reverse(lenData);

					len = BitConverter.ToInt32(lenData, 0);
					type = System.Text.Encoding.ASCII.GetString(source, offset + 4, 4);
					if (type != "gAMA")
					{
						if (type == "PLTE" || type == "IDAT")
						{
							fs.Write(source, offset, source.Length - offset);
							break;
						}
						else
						{
							fs.Write(source, offset, 12 + len);
							offset += 12 + len;
						}
					}
					else
					{
						offset += 12 + len;
						fs.Write(source, offset, source.Length - offset);
						break;
					}
				}
				fs.Close();
			}
		}


		/// <summary>
		/// Returns the first installed encoder whose MIME type matches exactly, or null when none
		/// does.
		/// </summary>
		public static ImageCodecInfo GetEncoderInfo(string MimeType)
		{
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();
			foreach (var item in encoders)
			{
				if (item.MimeType == MimeType)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// quality is a fraction scaled to the encoder's 0–100 scale, so 0.5 becomes 50. The input
		/// is copied with Duplicate, the copy is saved, and the copy is disposed afterwards.
		/// </summary>
		public static void SaveJpg(this Image image, string filename, double quality)
		{
			var encoder = GetEncoderInfo("image/jpeg");
			var parameters = new EncoderParameters(1);
			var parameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)(quality * 100));
			parameters.Param[0] = parameter;
			using (var bitmap = Duplicate(image))
			{
				bitmap.Save(filename, encoder, parameters);
			}
		}

		public static void SaveJpg(this Image image, Stream stream, double quality)
		{
			var encoder = GetEncoderInfo("image/jpeg");
			var parameters = new EncoderParameters(1);
			var parameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)(quality * 100));
			parameters.Param[0] = parameter;
			using (var bitmap = Duplicate(image))
			{
				bitmap.Save(stream, encoder, parameters);
			}
		}

		public static void SavePng(this Image image, string filename)
		{
			using (var bitmap = Duplicate(image))
			{
				bitmap.Save(filename, ImageFormat.Png);
			}
		}

		public static void SavePng(this Image image, Stream stream)
		{
			using (var bitmap = Duplicate(image))
			{
				bitmap.Save(stream, ImageFormat.Png);
			}
		}

		/// <summary>
		/// Returns false for coordinates outside the grid, so the neighbour tests below can look
		/// past the edges without bounds errors.
		/// </summary>
		static bool Check(bool[,] value, int width, int height, int x, int y)
		{
			if (x < 0 || x >= width)
			{
				return false;
			}
			if (y < 0 || y >= height)
			{
				return false;
			}
			return value[x, y];
		}

		/// <summary>
		/// True when any of the four diagonal neighbours is set in the grid. Orthogonal neighbours
		/// are not checked.
		/// </summary>
		static bool HasClearPixel(bool[,] value, int width, int height, int x, int y)
		{
			if (Check(value, width, height, x - 1, y - 1))
			{
				return true;
			}
			if (Check(value, width, height, x + 1, y - 1))
			{
				return true;
			}
			if (Check(value, width, height, x - 1, y + 1))
			{
				return true;
			}
			if (Check(value, width, height, x + 1, y + 1))
			{
				return true;
			}

			return false;
		}



		/// <summary>
		/// True when any diagonal neighbour is unset or lies outside the image.
		/// </summary>
		static bool HasBoarderPixel(bool[,] value, int width, int height, int x, int y)
		{
			if (!Check(value, width, height, x - 1, y - 1))
			{
				return true;
			}
			if (!Check(value, width, height, x + 1, y - 1))
			{
				return true;
			}
			if (!Check(value, width, height, x - 1, y + 1))
			{
				return true;
			}
			if (!Check(value, width, height, x + 1, y + 1))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Marks pixels with alpha above 128 as drawn. It then grows that area for Radius passes,
		/// painting each newly reached pixel with Color at a falling alpha.
		/// </summary>
		public static void Glow(this Bitmap bmp, Color Color, int Radius)
		{
			int width = bmp.Width;
			int height = bmp.Height;
			var isDraw = new bool[width, height];
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					isDraw[x, y] = bmp.GetPixel(x, y).A > 128;
				}
			}

			for (int i = 0; i < Radius; i++)
			{
				// Alpha falls from 150 on the first pass to 20 on the last. For example, Radius 3
				// gives 150, 85 and 20, and Radius 1 gives 20. Math.Max prevents division by zero
				// when Radius is 1.
				var color = Color.FromArgb(20 + 130 * (Radius - i - 1) / Math.Max(1, Radius - 1), Color);
				// Growth is written to a copy so pixels reached in this pass do not spread further
				// in the same pass. Each pass then extends the area by exactly one diagonal step.
				var next = (bool[,])isDraw.Clone();
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						if (!isDraw[x, y])
						{
							if (HasClearPixel(isDraw, width, height, x, y))
							{
								bmp.SetPixel(x, y, color);
								next[x, y] = true;
							}
						}
					}
				}
				isDraw = next;
			}
		}



		/// <summary>
		/// Replaces every pixel with the result of ColorUti.Multiply for the given factor.
		/// </summary>
		public static void Multiply(this Bitmap bmp, double value)
		{
			int width = bmp.Width;
			int height = bmp.Height;
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					var color = bmp.GetPixel(x, y);
					bmp.SetPixel(x, y, ColorUti.Multiply(color, value));
				}
			}
		}

		/// <summary>
		/// Only pixels whose alpha was above 128 before the loop are changed. Each is passed
		/// through ColorUti.ToGray and then ColorUti.Contrast with 0.3.
		/// </summary>
		public static void DisableEffect(this Bitmap bmp)
		{
			int width = bmp.Width;
			int height = bmp.Height;
			var isDraw = new bool[width, height];
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					isDraw[x, y] = bmp.GetPixel(x, y).A > 128;
				}
			}
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					if (isDraw[x, y])
					{
						var color = bmp.GetPixel(x, y);
						color = ColorUti.Contrast(ColorUti.ToGray(color), 0.3);
						bmp.SetPixel(x, y, color);
					}
				}
			}
		}

		public enum ImageResizeType
		{
			Stretch,
			Min,
			Max,
			FitMin
		}
		/// <summary>
		/// Works out a target size that keeps the aspect ratio. When only one dimension is given,
		/// the other is scaled; for example, 400×200 with height 100 gives 200×100. When
		/// Defs.IsNull holds for both width and height, it throws.
		/// </summary>
		public static Bitmap Resize(this Bitmap src, int width, int height, ImageResizeType type = ImageResizeType.Stretch)
		{
			bool autoExpandIfSmall = type == ImageResizeType.FitMin;
			bool isMin = type == ImageResizeType.Min || type == ImageResizeType.FitMin;
			bool isMax = type == ImageResizeType.Max;
			int w = src.Width, h = src.Height;
			if (Defs.IsNull(width) && Defs.IsNull(height))
				throw new InvalidOperationException("Width or height must be defined!");
			if (Defs.IsNull(width))
			{
				w = w * height / h;
				h = height;
			}
			else if (Defs.IsNull(height))
			{
				h = h * width / w;
				w = width;
			}
			else
			{
				var dw = (double)w / width;
				var dh = (double)h / height;
				// Min fits the whole image inside the box and Max fills the box. For example,
				// 400×200 into 100×100 has dw 4 and dh 2: Min gives 100×50 and Max gives 200×100.
				// Stretch follows the Min branch here because only isMax changes the test.
				if ((dw < dh) == isMax)
				{
					w = width;
					h = (int)(h / dw);
				}
				else
				{
					w = (int)(w / dh);
					h = height;
				}
			}
			if (isMin || isMax || w > 80 || h > 80) //Image.GetThumbnail don't work for little images
			{
				// FitMin and Max draw onto a canvas of exactly width×height on a transparent
				// background, centred horizontally. For Max, the 200-wide image on a 100-wide
				// canvas starts at x = −50, so the overflow is cropped. Vertical centring is
				// applied only for FitMin.
				var res = new Bitmap((autoExpandIfSmall || isMax) ? width : w, (autoExpandIfSmall || isMax) ? height : h, PixelFormat.Format32bppArgb);
				using (Graphics g = Graphics.FromImage(res))
				{
					g.Clear(System.Drawing.Color.Transparent);
					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					g.DrawImage(src, (autoExpandIfSmall || isMax) ? (width - w) / 2 : 0, autoExpandIfSmall ? (height - h) / 2 : 0, w, h);
				}
				return res;
			}
			else
				return new Bitmap(src.GetThumbnailImage(w, h, null, System.IntPtr.Zero));
		}

		public static Bitmap Clip(this Bitmap src, int x, int y, int w, int h)
		{
			return src.Clip(new Rectangle(x, y, w, h));
		}
		/// <summary>
		/// Copies the bounds region of the source to the top-left of a new transparent bitmap, so
		/// any part of the bounds outside the source stays transparent.
		/// </summary>
		public static Bitmap Clip(this Bitmap src, Rectangle bounds)
		{
			var dest = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(dest))
			{
				g.Clear(System.Drawing.Color.Transparent);
				g.DrawImage(src, 0, 0, bounds, GraphicsUnit.Pixel);
			}
			return dest;
		}

		/// <summary>
		/// Checks only five samples, the four corners and the centre, and reports true if any of
		/// them has alpha 0. A null or empty bitmap gives false.
		/// </summary>
		public static bool IsTransparent(this Bitmap bmp)
		{
			if (bmp == null || bmp.Width == 0 || bmp.Height == 0)
			{
				return false;
			}
			if (bmp.GetPixel(0, 0).A == 0)
			{
				return true;
			}
			if (bmp.GetPixel(bmp.Width - 1, 0).A == 0)
			{
				return true;
			}
			if (bmp.GetPixel(bmp.Width - 1, bmp.Height - 1).A == 0)
			{
				return true;
			}
			if (bmp.GetPixel(0, bmp.Height - 1).A == 0)
			{
				return true;
			}
			if (bmp.GetPixel(bmp.Width / 2, bmp.Height / 2).A == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Looks up an encoder by the image's raw format GUID. When no encoder matches, it falls
		/// back to "image/jpeg".
		/// </summary>
		public static String MimeType(this Image img)
		{
			ImageCodecInfo info = ImageCodecInfo.GetImageEncoders().FirstOrDefault(v => v.FormatID == img.RawFormat.Guid);
			if (info == null)
			{
				return "image/jpeg";
			}
			return info.MimeType;
		}

		public static string EncodeBase64(this Image img)
		{
			// Keeps JPEG or PNG raw formats as they are. Any other format is written as PNG when
			// the pixels are 32bpp ARGB and as JPEG otherwise.
			return img.EncodeBase64(!img.RawFormat.Equals(ImageFormat.Jpeg) && !img.RawFormat.Equals(ImageFormat.Png) ? (img.PixelFormat == PixelFormat.Format32bppArgb ? ImageFormat.Png : ImageFormat.Jpeg) : img.RawFormat);
		}

		public static string EncodeBase64(this Image img, ImageFormat format, double quality = 0.95)
		{
			using (var ms = new MemoryStream())
			{
				// JPEG goes through SaveJpg so the quality setting applies. Other formats save a
				// clone of the image.
				if (format.Equals(ImageFormat.Jpeg))
				{
					img.SaveJpg(ms, quality);
				}
				else
				{
					using (var clone = img.Clone() as Image)
					{
						clone.Save(ms, format);
					}
				}
				return ms.ToArray().EncodeBase64();
			}
		}

		public static Bitmap BitmapFromBase64(this string imageText)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				var data = Convert.FromBase64String(imageText);
				ms.Write(data, 0, data.Length);
				ms.Seek(0, SeekOrigin.Begin);
				// GDI+ needs the source stream to stay open for the life of an image loaded from
				// it, so a copy is returned before the stream is disposed.
				return Image.FromStream(ms).Duplicate();
			}
		}

		public static Bitmap BitmapFromBytes(this byte[] bytes)
		{
			// A null array returns null instead of throwing.
			if (bytes == null)
			{
				return null;
			}
			using (MemoryStream ms = new MemoryStream(bytes))
			{
				ms.Position = 0;
				using (var bitmap = new Bitmap(ms))
				{
					// The bitmap read from the stream is disposed, and only its copy escapes the
					// using blocks.
					return bitmap.Duplicate();
				}
			}
		}

		public static bool IsImageIndexed(Image image)
		{
			PixelFormat curr = image.PixelFormat;
			// Only these four pixel formats count as indexed.
			if (curr == PixelFormat.Indexed || curr == PixelFormat.Format1bppIndexed
			    || curr == PixelFormat.Format4bppIndexed || curr == PixelFormat.Format8bppIndexed)
			{
				return true;
			}
			return false;
		}

		public static Image GetImageFromStream(Stream stream)
		{
			try
			{
				// Any failure while decoding or copying returns null instead of propagating.
				using (var image = Image.FromStream(stream))
				{
					return image.Duplicate();
				}
			}
			catch
			{
				return null;
			}
		}

		public static Image GetImageFromUrl(string url)
		{
			// A url for which IsNull holds returns null without a request. Download or decode
			// errors are swallowed and also give null.
			if (url.IsNull())
			{
				return null;
			}
			try
			{
				WebClient client = new WebClient();
				using (MemoryStream ms = new MemoryStream(client.DownloadData(url)))
				{
					return Image.FromStream(ms).Duplicate();
				}
			}
			catch
			{
				return null;
			}
		}

		public static Bitmap Duplicate(this Image image)
		{
			return new Bitmap(image);
		}

		/// <summary>
		/// The colour matrix multiplies R, G and B by contrast, and its last row adds brightness −
		/// 1 to each channel on a 0..1 scale. Brightness 1.2 adds 0.2, about 51 out of 255. Gamma
		/// is applied as its reciprocal.
		/// </summary>
		public static Bitmap Adjust(this Image image, float contrast = 1, float brightness = 1, float gamma = 1)
		{
			float adjustedBrightness = brightness - 1.0f;
			float[][] colorMatrixElements = {
				new float[] {contrast,  0,  0,  0, 0},
				new float[] {0, contrast,  0,  0, 0},
				new float[] {0,  0, contrast,  0, 0},
				new float[] {0,  0,  0,  1, 0},
				new float[] {adjustedBrightness, adjustedBrightness, adjustedBrightness, 0, 1}
			};

			var imageAttributes = new ImageAttributes();
			imageAttributes.ClearColorMatrix();
			imageAttributes.SetColorMatrix(new ColorMatrix(colorMatrixElements), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			imageAttributes.SetGamma(1 / gamma, ColorAdjustType.Bitmap);

			// The result starts as a copy of the image and is then overdrawn with the adjusted
			// pixels at the same size.
			Bitmap adjustedImage = new Bitmap(image);


			Graphics graphics = Graphics.FromImage(adjustedImage);
			try
			{
				graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height),
								   0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
			}
			finally
			{
				graphics.Dispose();
			}
			return adjustedImage;
		}

		public static Bitmap Gamma(this Image image, float value)
		{
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.ClearColorMatrix();
			imageAttributes.SetGamma(value, ColorAdjustType.Bitmap);

			// The three points are the destination's top-left, top-right and bottom-left corners,
			// so the image is drawn unscaled into a new bitmap of the same size.
			var points = new Point[] { new Point(0, 0), new Point(image.Width, 0), new Point(0, image.Height) };
			var rect = new Rectangle(0, 0, image.Width, image.Height);

			Bitmap adjustedImage = new Bitmap(image.Width, image.Height);
			using (Graphics graphics = Graphics.FromImage(adjustedImage))
			{
				graphics.DrawImage(image, points, rect, GraphicsUnit.Pixel, imageAttributes);
			}

			return adjustedImage;
		}
	}
}
