/*
 * A pixel kind whose ApplyANNInfo does nothing, so summed votes never change its data. It starts
 * at distance BorderDistance with an unmatched record, or takes a given record and distance, set
 * directly without ComputeWeight.
 */
namespace ImageCompletion
{
	public class BorderPixel : Pixel
	{				
		public BorderPixel(PixelData inData, int inRow, int inCol, bool inIsCompleteNeighbourhood)
			:base(inData,inRow,inCol,inIsCompleteNeighbourhood)
		{
			mANNInfo = new ANNInfo(ANNParameters.DefaultGuessedIndex,ANNParameters.DefaultDistance);
			mDistanceFromBoundaries = ANNParameters.BorderDistance;
		}
		public BorderPixel(PixelData inData,int inRow,int inCol,
						ANNInfo inInfo, double inDistanceFromBoundaries, bool inIsCompleteNeighbourhood) 
							: base(inData,inRow,inCol,inIsCompleteNeighbourhood)
		{							
			mANNInfo = inInfo;
			mDistanceFromBoundaries = inDistanceFromBoundaries;
		}

		public override void ApplyANNInfo()
		{}		
	}
}
