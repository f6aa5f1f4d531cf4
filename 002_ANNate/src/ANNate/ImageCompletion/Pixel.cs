using System;
namespace ImageCompletion
{
	public abstract partial class Pixel
	{
		protected PixelData mData;
		protected int mRow;
		protected int mCol;
		protected bool mIsCompleteNeighbourhood;
		protected int mFromPicture;
		protected double mDistanceFromBoundaries;
		
		protected ANNInfo mANNInfo=null;
		
		protected Pixel(PixelData inData, int inRow, int inCol, bool inIsCompleteNeighbourhood)
		{
			mData = inData;
			mRow = inRow;
			mCol = inCol;
			mIsCompleteNeighbourhood = inIsCompleteNeighbourhood;

			mDistanceFromBoundaries = ANNParameters.DefaultDistance;
		}
		
		public int FromPicture
		{
			get{ return mFromPicture;}
			set{ mFromPicture = value;}
		}
		
		public double DistanceFromBoundaries
		{
			get{ return mDistanceFromBoundaries;}
			set{ mDistanceFromBoundaries = value;}
		}

		public bool HasANNInfo
		{
			get { return (mANNInfo != null);}
		}		

		public ANNInfo ANNInfo
		{
			get{ return mANNInfo;}
			set	
			{ 
				mANNInfo = value;
				mANNInfo.ComputeWeight();
			}
		}

		public bool IsCompleteNeighbourhood
		{
			get { return mIsCompleteNeighbourhood; }
			set { mIsCompleteNeighbourhood = value; }
		}

		public int Col
		{
			get { return mCol; }
			set { mCol = value; }
		}

		public int Row
		{
			get { return mRow; }
			set { mRow = value; }
		}

		public PixelData Data
		{
			get { return mData; }			
		}

		public void ResetANNInfo()
		{
			mANNInfo = null;
		}

		public void ConvertFromRGBToNormalizedYIQ()
		{
			ConvertRGB2YIQ();
			for (int i = 1; i <= 2; i++)
			{
				mData[i] = (byte)((mData[i] + 151.98) / Math.Ceiling(303.96/ANNParameters.RGBRange));
			}	
		}

		public void ConvertFromNormalizedYIQToRGB()
		{									
			for (int i = 1; i <= 2; i++)
			{
				mData[i] = (byte)((mData[i] * Math.Ceiling(303.96/ANNParameters.RGBRange)) - 151.98);
			}
			ConvertYIQ2RGB();			
							
		}
		public abstract void ApplyANNInfo();
	}
}
