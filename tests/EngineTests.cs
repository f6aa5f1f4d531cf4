/*
 * Tests the completion engine without the window, calling ANNManager.StartRun on the test thread
 * so all its events have fired when it returns. The inputs are small generated pictures. Beyond a
 * full completion and the error for too many levels, it checks mask loading, the kd-tree wrapper's
 * nearest-neighbour search, pyramid level creation, the YIQ round trip and the painting views of
 * Picture.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace ImageCompletion.Tests
{
	public class EngineTests
	{
		[Fact]
		public void CompletionFillsTheHoleWithTheColourAroundIt()
		{
			string fileName = Pictures.Save(Pictures.NewFolder(),"bands.png",40,40,Pictures.BandsWithHole);
			Picture picture = Pictures.Load(fileName);
			// Two levels of two rounds each; the level/round event is expected once per round of
			// each level, so 2 × 2 = 4.
			ANNManager manager = new ANNManager(new ANNDataSet(new Picture[] { picture }),picture,2,2);
			string error = null;
			int rounds = 0;
			bool finished = false;
			manager.OnErrorOccured += delegate(object sender, string e) { error = e; };
			manager.OnMovedToNewLevel += delegate(object sender, ANNManager.RoundLevelEventArgs e) { rounds++; };
			manager.OnFinishedANNAlgorithm += delegate(object sender, EventArgs e) { finished = true; };

			manager.StartRun();

			Assert.Null(error);
			Assert.True(finished);
			Assert.Equal(4,rounds);
			// BandsWithHole paints rows 18–23 and columns 16–23 black: 6 × 8 = 48 hole pixels.
			Assert.Equal(48,picture.Holes.Count);
			// The hole lies wholly inside the green band (rows 14–27), so every filled pixel must
			// come out within 3 of Band in the full-size level.
			foreach (Pixel hole in picture.Holes)
				Pictures.AssertColour(Pictures.Band,manager.CurrPyramidLevel.Pic[hole.Row,hole.Col],3);
		}

		[Fact]
		public void TooManyLevelsForThePictureReportsTheError()
		{
			string fileName = Pictures.Save(Pictures.NewFolder(),"small.png",8,8,
				delegate(int row, int col) { return row == 4 && col == 4 ? Color.Black : Color.White; });
			Picture picture = Pictures.Load(fileName);
			// An 8×8 picture asked for 4 levels; the manager reports this through OnErrorOccured
			// instead of throwing, and never raises the finish event.
			ANNManager manager = new ANNManager(new ANNDataSet(new Picture[] { picture }),picture,4,2);
			string error = null;
			bool finished = false;
			manager.OnErrorOccured += delegate(object sender, string e) { error = e; };
			manager.OnFinishedANNAlgorithm += delegate(object sender, EventArgs e) { finished = true; };

			manager.StartRun();

			Assert.False(finished);
			Assert.Contains("Too many levels",error);
		}

		[Fact]
		public void MaskMarksExactlyTheBlackPixelsAndMustFitThePicture()
		{
			string folder = Pictures.NewFolder();
			string fileName = Pictures.Save(folder,"bands.png",40,40,Pictures.BandsWithHole);

			bool[,] mask = PictureProcessingUtils.MaskFromFile(PictureProcessingUtils.MaskFromPicFile(fileName));

			Assert.Equal(40,mask.GetLength(0));
			Assert.Equal(40,mask.GetLength(1));
			for (int row = 0; row < 40; row++)
				for (int col = 0; col < 40; col++)
					Assert.Equal(Pictures.BandsWithHole(row,col).ToArgb() == Color.Black.ToArgb(),mask[row,col]);
			// Assert.Throws<Exception> matches only the exact Exception type, so the 40×39 mask
			// must raise a plain Exception with this message.
			Exception error = Assert.Throws<Exception>(() => PictureProcessingUtils.PictureFromFile(fileName,new bool[40,39]));
			Assert.Equal("Mask does not fit picture dimentions",error.Message);
		}

		[Fact]
		public void KdTreeFindsTheNearestRowAndItsSquaredDistance()
		{
			byte[,] data = { { 0, 0, 0 }, { 10, 10, 10 }, { 200, 0, 50 }, { 255, 255, 255 } };
			byte[,] queries = { { 9, 12, 10 }, { 250, 250, 250 }, { 190, 5, 50 } };
			int[] index = new int[3];
			double[] dist = new double[3];

			// Passing the first element by ref hands over the whole row-major buffer: 4 points of
			// 3 bytes each.
			ANNkdTreeWrapper tree = new ANNkdTreeWrapper(ref data[0,0],4,3);
			tree.ANNSearch(ref queries[0,0],3,ref index[0],ref dist[0]);
			tree.Dispose();

			Assert.Equal(new int[] { 1, 3, 2 },index);
			// Distances are squared: (9,12,10) to (10,10,10) is 1+4+0 = 5, (250,250,250) to white
			// is 3 × 25 = 75, (190,5,50) to (200,0,50) is 100+25 = 125.
			Assert.Equal(new double[] { 5, 75, 125 },dist);
		}

		[Fact]
		public void PyramidLevelHalvesThePictureAndKeepsItsHoles()
		{
			// 16×16 picture with a 4×4 hole at rows and columns 6–9, coloured B=30, G=60, R=120.
			Picture picture = Pictures.Uniform(16,6,9,30,60,120);

			// Level 2 halves both the picture and every data-set picture, so the 6–9 hole becomes
			// a 2×2 hole at rows and columns 3–4.
			PyramidLevel level = PyramidLevel.CreateLevel(new ANNDataSet(new Picture[] { picture }),picture,2);

			Assert.Equal(new Size(8,8),level.Pic.PictureDimentions);
			Assert.Equal(new Size(8,8),level.DataSet.DsPictures[0].PictureDimentions);
			Assert.Equal(4,level.Pic.Holes.Count);
			Picture quarter;
			PictureProcessingUtils.Resize(Pictures.Uniform(9,3,5,30,60,120),4,out quarter); // rows and columns 0, 4, 8
			Assert.Equal(new Size(3,3),quarter.PictureDimentions);
			for (int row = 0; row < 8; row++)
				for (int col = 0; col < 8; col++)
				{
					bool hole = row >= 3 && row <= 4 && col >= 3 && col <= 4;
					Assert.Equal(hole,level.Pic[row,col] is HolePixel);
					// FromArgb(120,60,30) is R=120, G=60, B=30, matching the bytes given to
					// Uniform; hole pixels stay black.
					Pictures.AssertColour(hole ? Color.Black : Color.FromArgb(120,60,30),level.Pic[row,col],0);
				}
		}

		[Fact]
		public void YIQRoundTripGivesBackTheColours()
		{
			Color[] colours = { Color.Blue, Color.Lime, Color.Red, Color.Cyan, Color.FromArgb(200,100,50), Color.White };
			string fileName = Pictures.Save(Pictures.NewFolder(),"colours.png",colours.Length,1,
				delegate(int row, int col) { return colours[col]; });
			Picture picture = Pictures.Load(fileName);

			// The conversion overwrites the pixel bytes in place; converting back must recover
			// each colour within 4, the rounding loss of the byte values.
			picture.ConvertPixelsFromRGBToNormalizedYIQ();
			Assert.Equal(29,picture[0,0].Data[0]); // luma of blue
			Assert.Equal(150,picture[0,1].Data[0]); // luma of green
			Assert.Equal(34,picture[0,0].Data[1]); // (I + 151.98) / 2 of blue
			Assert.Equal(115,picture[0,0].Data[2]); // (Q + 151.98) / 2 of blue
			picture.ConvertPixelsFromNormalizedYIQToRGB();

			for (int col = 0; col < colours.Length; col++)
				Pictures.AssertColour(colours[col],picture[0,col],4);
		}

		[Fact]
		public void PictureViewsPaintTheirPixels()
		{
			Picture picture = Pictures.Uniform(9,3,5,100,100,100);
			// Hole pixels (rows and columns 3–5) turn white while known pixels keep their colour.
			picture.PaintHoles();
			Pictures.AssertColour(Color.White,picture[4,4],0);
			Pictures.AssertColour(Color.FromArgb(100,100,100),picture[2,2],0);

			picture = Pictures.Uniform(9,3,5,100,100,100);
			picture.PaintBoundaryPixels();
			// The hole's edge pixel (3,3) is painted lime, while the centre (4,4) stays black.
			Pictures.AssertColour(Color.Lime,picture[3,3],0);
			Pictures.AssertColour(Color.Black,picture[4,4],0);

			picture = Pictures.Uniform(9,3,5,100,100,100);
			picture.PaintBorderPixels();
			Pictures.AssertColour(Color.Black,picture[2,2],0);
			Pictures.AssertColour(Color.FromArgb(100,100,100),picture[1,1],0);
			// Queries hold the 9 hole pixels plus the 16-pixel ring around them (rows and columns
			// 2–6, 25 − 9); only the ring is painted.
			Assert.Equal(9 + 16,picture.Queries.Count);

			picture = Pictures.Uniform(9,3,5,100,100,100);
			picture.PaintCompleteNeighbourhoods();
			// (1,1) is marked, but not the edge pixel (0,0) nor (2,2), which touches the hole
			// corner at (3,3).
			Pictures.AssertColour(Color.White,picture[1,1],0);
			Pictures.AssertColour(Color.FromArgb(100,100,100),picture[0,0],0);
			Pictures.AssertColour(Color.FromArgb(100,100,100),picture[2,2],0);

			picture = Pictures.Uniform(9,3,5,100,100,100);
			picture.SetPixelHolesGreyLevelByDistances();
			Pictures.AssertColour(Color.White,picture[2,2],0);
			Pictures.AssertColour(Color.FromArgb(10,10,10),picture[3,3],0);
			Pictures.AssertColour(Color.FromArgb(11,11,11),picture[4,4],0);
			// Known pixels turn white, hole pixels get grey levels from their distances, here 10
			// at the corner and 11 at the centre, which is also the MaxDistance.
			Assert.Equal(11,picture.MaxDistance);
		}
	}
}
