/*
 * Holds a set of pictures, the neighbourhood table that CreateNeighbourhoods builds from them, and
 * the two maps between table rows and pixels. GetPixelIndex turns a pixel from a coarser level
 * into a row of this table.
 */
using System.Collections;
namespace ImageCompletion
{
	public class ANNDataSet
	{
		byte[,] mNeighbourHoods;
		Hashtable mIndicesToPixels;
		Hashtable mPixelsToIndices;
		Picture[] mDsPictures;

		public ANNDataSet(Picture[] InDsPictures)
		{
			mDsPictures = InDsPictures;
			
			PictureProcessingUtils.CreateNeighbourhoods(mDsPictures,out mNeighbourHoods,
																out mIndicesToPixels,
																out mPixelsToIndices);			
		}

		/// <summary>
		/// Scales the pixel's position by ResizeFactor within picture FromPicture, so row 3, col 5
		/// with factor 2 reads row 6, col 10. Returns -1 unless that pixel has a complete
		/// neighbourhood.
		/// </summary>
		public int GetPixelIndex(Pixel targetPixel)
		{
			int pixelIndex = ANNParameters.DefaultGuessedIndex;
			Pixel pixel = mDsPictures[targetPixel.FromPicture][targetPixel.Row*ANNParameters.ResizeFactor,
																targetPixel.Col*ANNParameters.ResizeFactor];
			if (pixel.IsCompleteNeighbourhood)
			{
				pixelIndex = (int)mPixelsToIndices[pixel];
			}
			return pixelIndex;
		}
		public byte[,] Neighbourhoods
		{
			get { return mNeighbourHoods; }
		}
		public Hashtable IndicesToPixels
		{
			get { return mIndicesToPixels; }
		}
		public Picture[] DsPictures
		{
			get { return mDsPictures; }
		}
	}
}
