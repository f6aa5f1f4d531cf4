using System;
using System.IO;
namespace ImageCompletion
{
	/// <summary>
	/// This class holds all the important parameter that are used in the program.
	/// All values are from the old version of ANNate.
	/// </summary>
	public class ANNParameters
	{
		public static int PixelDimention = 3;//DIMENSION
		public static int NumOfRounds = 5;//MUL_ROUND
		public static int NumOfLevels = 4;//LEVEL_NUM
		/// <summary>
		/// Nine equals (2*NeighbourhoodRadius+1) squared, a 3x3 window.
		/// </summary>
		public static int NeighbourhoodSize = 9;
		public static int NeighbourhoodRadius = 1;
		/// <summary>
		/// ANNDataSet multiplies a target row and column by this to address data set pixels.
		/// </summary>
		public static int ResizeFactor = 2;//FACTOR
		public static byte OutsideBoundsValue = 255;
		/// <summary>
		/// Marks an undefined guess; GetPixelIndex returns it and ComputeWeight skips it.
		/// </summary>
		public static int DefaultGuessedIndex = -1;//UNDEF
		public static double DefaultDistance = -1.0;//MINUS_ONE
		public static int BoundaryStartDistance = 10;//DEFAULT_DIST
		public static double BorderDistance = 0.0;//ZERO
		public static double RGBRange = 256.0;//NEW256LEVEL
		public static int FirstLevel = 1;
		public static int HoleValueR = 0;//HOLE_VALUE
		public static int HoleValueG = 0;//HOLE_VALUE
		public static int HoleValueB = 0;//HOLE_VALUE
		public static string TargetFolder = Path.Combine(Environment.CurrentDirectory,"Results");//DEST_FOLDER
		public static bool SaveRounds = false;//NO_ROUNDS
	}
}
