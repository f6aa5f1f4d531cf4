using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

// static ANNParameters, the ANN library's globals and the windows are shared: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImageCompletion.Tests
{
	// pictures that the tests make in a temp folder
	static class Pictures
	{
		/// <summary>
		/// A fresh folder per call, so tests never see each other's files.
		/// </summary>
		public static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(),"annate-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		public static string Save(string folder, string name, int width, int height, Func<int,int,Color> colourAt)
		{
			string fileName = Path.Combine(folder,name);
			// PNG is lossless, so the colours read back are exactly those set. SetPixel takes the
			// column first.
			using (Bitmap bitmap = new Bitmap(width,height,PixelFormat.Format24bppRgb))
			{
				for (int row = 0; row < height; row++)
					for (int col = 0; col < width; col++)
						bitmap.SetPixel(col,row,colourAt(row,col));
				bitmap.Save(fileName,ImageFormat.Png);
			}
			return fileName;
		}

		public static readonly Color Band = Color.FromArgb(30,160,60);

		// red, green and blue bands with a black square in the middle one
		public static Color BandsWithHole(int row, int col)
		{
			// The black rows 18 to 23 lie inside the green rows 14 to 27, so the hole is
			// surrounded only by Band.
			if (row >= 18 && row < 24 && col >= 16 && col < 24) return Color.Black;
			return row < 14 ? Color.FromArgb(200,30,30) : row < 28 ? Band : Color.FromArgb(40,40,200);
		}

		// loaded as the program loads it
		public static Picture Load(string fileName)
		{
			return PictureProcessingUtils.PictureFromFile(fileName,
				PictureProcessingUtils.MaskFromFile(PictureProcessingUtils.MaskFromPicFile(fileName)));
		}

		// a picture of one colour (bytes B,G,R) with a black square hole
		public static Picture Uniform(int size, int holeFrom, int holeTo, byte b, byte g, byte r)
		{
			byte[,] raw = new byte[size,size*3];
			bool[,] mask = new bool[size,size];
			for (int row = 0; row < size; row++)
				for (int col = 0; col < size; col++)
				{
					mask[row,col] = row >= holeFrom && row <= holeTo && col >= holeFrom && col <= holeTo;
					// Bytes are B,G,R. Hole pixels keep zeros, which is black. Both hole bounds
					// are inclusive.
					if (!mask[row,col]) { raw[row,col*3] = b; raw[row,col*3+1] = g; raw[row,col*3+2] = r; }
				}
			return new Picture("uniform",raw,mask,Picture.Format.RGB,new Size(size,size));
		}

		public static void AssertColour(Color expected, Pixel pixel, int tolerance)
		{
			// Data holds B,G,R, so byte 2 is red.
			Assert.InRange(pixel.Data[2],expected.R-tolerance,expected.R+tolerance);
			Assert.InRange(pixel.Data[1],expected.G-tolerance,expected.G+tolerance);
			Assert.InRange(pixel.Data[0],expected.B-tolerance,expected.B+tolerance);
		}
	}
}
