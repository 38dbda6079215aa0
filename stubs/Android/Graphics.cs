// Stand-in for Android.Graphics, Android.Hardware (the camera) and Android.Text: colours, typefaces, bitmaps, the camera and HTML text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Android.Graphics
{
	public enum Format { Rgb565 = 4 }

	public struct Color
	{
		public Color (int r, int g, int b, int a = 255) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }

		public byte A, R, G, B;

		public static Color Argb (int a, int r, int g, int b) { return new Color (r, g, b, a); }

		public int ToArgb () { return A << 24 | R << 16 | G << 8 | B; }

		public override string ToString () { return string.Format ("#{0:X2}{1:X2}{2:X2}", R, G, B); }

		public static Color White { get { return new Color (255, 255, 255); } }

		public static Color Black { get { return new Color (0, 0, 0); } }

		public static Color Red { get { return new Color (255, 0, 0); } }

		public static Color Yellow { get { return new Color (255, 255, 0); } }

		public static Color Wheat { get { return new Color (245, 222, 179); } }

		public static Color Transparent { get { return new Color (0, 0, 0, 0); } }
	}

	public class Typeface : Java.Lang.Object
	{
		/// <summary>Fails when the asset file is missing, as a phone does.</summary>
		public static Typeface CreateFromAsset (Android.Content.Res.AssetManager mgr, string path)
		{
			if (!File.Exists (System.IO.Path.Combine (mgr.Folder, path)))
				throw new Exception ("native typeface cannot be made");
			return new Typeface ();
		}
	}

	public class Bitmap : Java.Lang.Object
	{
		internal Bitmap (int width, int height) { Width = width; Height = height; }

		public int Width { get; private set; }

		public int Height { get; private set; }

		public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			// Gives a blank bitmap of the requested size, swapped for quarter turns, ignoring the
			// source's pixels, the offsets and the filter, where Android copies and transforms the
			// pixels.
			return m.Degrees % 180 == 0 ? new Bitmap (width, height) : new Bitmap (height, width);
		}

		public enum Config { Rgb565, Argb8888 }
	}

	public static class BitmapFactory
	{
		/// <summary>Decodes an uncompressed BMP's size, scaled down by InSampleSize.</summary>
		public static Bitmap DecodeByteArray (byte[] data, int offset, int length, Options opts)
		{
			int sample = Math.Max (1, opts.InSampleSize);
			// Reads only the width and height fields of a BMP header; other image data gives wrong
			// sizes or throws, where Android decodes common formats and returns null for data it
			// cannot decode.
			return new Bitmap (BitConverter.ToInt32 (data, offset + 18) / sample, Math.Abs (BitConverter.ToInt32 (data, offset + 22)) / sample);
		}

		public class Options
		{
			public Bitmap.Config InPreferredConfig { get; set; }

			public int InSampleSize { get; set; }

			public bool InPurgeable { get; set; }

			public bool InInputShareable { get; set; }
		}
	}

	public class Matrix
	{
		internal float Degrees;

		public bool PostRotate (float degrees) { Degrees += degrees; return true; }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object { }

	public class ColorDrawable : Drawable
	{
		public ColorDrawable (Color color) { }
	}
}

namespace Android.Hardware
{
	/// <summary>The phone's camera: a preview of a few supported sizes and pictures as uncompressed BMPs of the preview size.</summary>
	public class Camera : Java.Lang.Object
	{
		Parameters parameters = new Parameters ();

		public static Camera Open () { return new Camera (); }

		public void SetPreviewDisplay (Android.Views.ISurfaceHolder holder) { }

		public void SetDisplayOrientation (int degrees) { }

		public Parameters GetParameters () { return parameters; }

		public void SetParameters (Parameters p) { parameters = p; }

		public void StartPreview () { }

		public void StopPreview () { }

		public void Release () { }

		public void TakePicture (IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
		{
			int w = parameters.PreviewSize.Width, h = parameters.PreviewSize.Height, row = (w * 3 + 3) / 4 * 4;
			var bmp = new MemoryStream ();
			var writer = new BinaryWriter (bmp);
			writer.Write ((short)0x4D42);
			writer.Write (54 + row * h);
			writer.Write (0);
			writer.Write (54);
			writer.Write (40);
			writer.Write (w);
			writer.Write (h);
			writer.Write ((short)1);
			writer.Write ((short)24);
			writer.Write (new byte[24 + row * h]);
			// The jpeg callback receives an uncompressed BMP, not a JPEG, and the shutter and raw
			// callbacks are never called.
			jpeg.OnPictureTaken (bmp.ToArray (), this);
		}

		public class Size
		{
			public Size (int width, int height) { Width = width; Height = height; }

			public int Width { get; private set; }

			public int Height { get; private set; }
		}

		public class Parameters
		{
			internal Size PreviewSize = new Size (640, 480);

			public IList<Size> SupportedPreviewSizes { get { return new [] { new Size (640, 480), new Size (320, 240), new Size (176, 144) }; } }

			public void SetPreviewSize (int width, int height) { PreviewSize = new Size (width, height); }
		}

		public interface IShutterCallback { }

		public interface IPictureCallback
		{
			void OnPictureTaken (byte[] data, Camera camera);
		}
	}
}

namespace Android.Text
{
	public interface ISpanned : Java.Lang.ICharSequence { }

	public static class Html
	{
		class Spanned : ISpanned
		{
			public string Text;

			public override string ToString () { return Text; }
		}

		/// <summary>The text of the HTML, its tags left out.</summary>
		public static ISpanned FromHtml (string source) { return new Spanned { Text = Regex.Replace (source, "<[^>]*>", "") }; }
	}
}

namespace Android.Text.Method
{
	public interface IMovementMethod { }

	public class LinkMovementMethod : IMovementMethod
	{
		public static IMovementMethod Instance { get { return new LinkMovementMethod (); } }
	}
}
