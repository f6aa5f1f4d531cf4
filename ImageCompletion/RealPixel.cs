namespace ImageCompletion
{
	// represents a correct pixel, inside boundaries
	public class RealPixel : Pixel
	{
		/// <summary>
		/// There are no results to apply, so ApplyANNInfo does nothing.
		/// </summary>
		public RealPixel(PixelData inData, int inRow, int inCol, bool inIsCompleteNeighbourhood ):base(inData,inRow,inCol,inIsCompleteNeighbourhood)
		{
		}

		// no results for this point
		public override void ApplyANNInfo()
		{
		}
	}
}
