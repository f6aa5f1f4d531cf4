namespace ImageCompletion
{
	// represents a pixel of the hole, to be filled by the ANN guesses
	public class HolePixel : Pixel
	{
		public HolePixel(PixelData inData, int inRow, int inCol):base(inData,inRow,inCol,false)
		{
		}

		// the weighted average of the guesses that were added to this pixel
		public override void ApplyANNInfo()
		{
			// Without guesses, or with a zero sum of weights, the pixel keeps its data.
			if (HasANNInfo && mANNInfo.SumOfWeights > 0)
			{
				for (int k = 0; k < ANNParameters.PixelDimention; k++)
				{
					// The cast truncates, so 250.7 becomes 250.
					mData[k] = (byte)(mANNInfo.GuessData[k] / mANNInfo.SumOfWeights);
				}
			}
		}
	}
}
