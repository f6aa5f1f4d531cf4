using System;
namespace ImageCompletion
{
	public abstract class Pixel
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

		/// <summary>
		/// Assigning runs ComputeWeight at once, so ANNInfo.msSigma must already hold the current
		/// sigma.
		/// </summary>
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
			double[] yiq = ConvertRGB2YIQ();
			for (int i = 1; i <= 2; i++)
			{
				mData[i] = (byte)((yiq[i] + 151.98) / Math.Ceiling(303.96/ANNParameters.RGBRange));
			}	
		}

		public void ConvertFromNormalizedYIQToRGB()
		{									
			double[] yiq = new double[3];
			for (int i = 1; i <= 2; i++)
			{
				yiq[i] = (mData[i] * Math.Ceiling(303.96/ANNParameters.RGBRange)) - 151.98;
			}
			ConvertYIQ2RGB(yiq);			
							
		}
		public abstract void ApplyANNInfo();

		/// <summary>
		/// Creates an unmatched record on first use, bypassing the setter so no weight is computed.
		/// Then it adds the weighted values, the weight, and one to the contribution count.
		/// </summary>
		public void AddANNInfo(double[] info, double weight)
		{
			if (mANNInfo == null)
			{
				mANNInfo = new ANNInfo(ANNParameters.DefaultGuessedIndex,ANNParameters.DefaultDistance);
			}
			for (int k = 0; k < ANNParameters.PixelDimention; k++)
			{
				mANNInfo.GuessData[k] += info[k] * weight;
			}
			mANNInfo.SumOfWeights += weight;
			mANNInfo.mVectorSize++;
		}

		//the bytes of a bitmap pixel are B,G,R; Y is stored in byte 0,
		//Y,I,Q are returned for the normalization to store I and Q in bytes 1,2
		private double[] ConvertRGB2YIQ()
		{
			// R, G and B are read into locals before byte 0 is overwritten with Y.
			double r = mData[2], g = mData[1], b = mData[0];
			mData[0] = ToByte(0.299*r + 0.587*g + 0.114*b);
			return new double[] { mData[0], 0.596*r - 0.274*g - 0.322*b, 0.211*r - 0.523*g + 0.312*b };
		}

		//Y from byte 0, I and Q as the normalization has restored them
		private void ConvertYIQ2RGB(double[] inYIQ)
		{
			double y = mData[0], i = inYIQ[1], q = inYIQ[2];
			mData[2] = ToByte(y + 0.956*i + 0.621*q);
			mData[1] = ToByte(y - 0.272*i - 0.647*q);
			mData[0] = ToByte(y - 1.106*i + 1.703*q);
		}

		private static byte ToByte(double inValue)
		{
			// Rounds and clamps to 0..255, so 300.4 gives 255 and −3 gives 0.
			return (byte)Math.Max(0, Math.Min(ANNParameters.RGBRange-1, Math.Round(inValue)));
		}
	}
}
