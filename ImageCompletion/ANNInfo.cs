/*
 * Per-pixel match record: the matched table row, its distance, a weight derived from that
 * distance, and running weighted colour sums with their weight total and contribution count, which
 * Pixel.AddANNInfo fills.
 */
using System;
namespace ImageCompletion
{
	public class ANNInfo
	{
		public int mVectorSize;
		int mGuessedIndex;
		double[] mGuessedData;
		double mGuessedDist;
		double mWeight;
		double mSumOfWeights;
		/// <summary>
		/// Shared by every instance and read by ComputeWeight, so it must be set before match
		/// records are assigned.
		/// </summary>
		public static double msSigma = 0;

		public ANNInfo(int inGuessedIndex,double inGuessedDist)
		{
			mGuessedDist = inGuessedDist;
			mGuessedIndex = inGuessedIndex;

			mWeight = this.mSumOfWeights = 0.0;

			mGuessedData = new double[ANNParameters.PixelDimention];
			for (int i = 0; i < ANNParameters.PixelDimention; i++)
			{
				mGuessedData[i] = 0.0;
			}

			mVectorSize = 0;
		}

		public double GuessDist
		{
			get{ return mGuessedDist;}
			set{ mGuessedDist = value;}
		}

		public double Weight
		{
			get{ return mWeight;}
			set{ mWeight = value;}
		}

		public double[] GuessData
		{
			get{ return mGuessedData;}
		}

		public int GuessIndex
		{
			get{ return mGuessedIndex;}
			set{ mGuessedIndex = value;}
		}

		public double SumOfWeights
		{
			get{return mSumOfWeights;}
			set{mSumOfWeights = value;}
		}

		/// <summary>
		/// Weight is e^(-distance/sigma), so a distance equal to sigma gives about 0.368. With no
		/// match, or sigma not above zero, the previous weight stays, which is 0 for a new record.
		/// </summary>
		public void ComputeWeight()
		{
			if (mGuessedIndex != ANNParameters.DefaultGuessedIndex && msSigma > 0)
			{
				mWeight = 1.0/Math.Pow(Math.E,mGuessedDist/msSigma);
			}
		}

		/// <summary>
		/// Clears the sums and the match but leaves Weight and the contribution count as they are.
		/// </summary>
		public void Reset()
		{
			for (int i = 0; i < ANNParameters.PixelDimention; i++)
			{
				mGuessedData[i] = 0.0;
			}
			SumOfWeights = 0.0;
			mGuessedIndex = ANNParameters.DefaultGuessedIndex;
		}
	}
}
