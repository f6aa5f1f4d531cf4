namespace ImageCompletion
{
	public class PyramidLevel
	{
		private Picture mCurrPicture;
		private ANNDataSet mCurrDataSet;
		private int mLevelNumber;

		public PyramidLevel(Picture inPicture, ANNDataSet inDataSet, int inLevel)
		{
			mCurrPicture=inPicture;
			mCurrDataSet = inDataSet;
			mLevelNumber=inLevel;
		}

		public int LevelNumber {get{return mLevelNumber;}}

		public ANNDataSet DataSet { get{return mCurrDataSet;}}

		public Picture Pic{ get{return mCurrPicture;}}

		//creates current level of the pyramid: original pictures and data set
		//creates those files according to the original files
		public static PyramidLevel CreateLevel(ANNDataSet inOriginalDataSet,Picture inOriginalSourcePic, int inLevel)
		{
			// Level 0 uses the original picture and data set as they are, with no smoothing or
			// resizing.
			if (inLevel==0)
			{
				return new PyramidLevel(inOriginalSourcePic,inOriginalDataSet,inLevel);
			}
		
			Picture[] pictures = new Picture[inOriginalDataSet.DsPictures.Length];
			//smoothing kernal
			double[,] kernel={	{0.0039,0.0156,0.0234,0.0156,0.0039},
								{0.0156,0.0625,0.0938,0.0625,0.0156},
								{0.0234,0.0938,0.1406,0.0938,0.0234},
								{0.0156,0.0625,0.0938,0.0625,0.0156},
								{0.0039,0.0156,0.0234,0.0156,0.0039}};

			Picture currPicture = inOriginalSourcePic;

			// smooth the picture several times
			Picture tmp;
			// Each pass blurs with the 5x5 kernel, then shrinks by ResizeFactor. The kernel
			// weights sum to about 1, so brightness holds. Blurring before shrinking limits
			// aliasing. Level n runs n minus FirstLevel passes.
			for (int i=ANNParameters.FirstLevel; i<inLevel; i++)
			{
				PictureProcessingUtils.Conv(currPicture,kernel,ANNParameters.PixelDimention,out tmp);

				PictureProcessingUtils.Resize(tmp,ANNParameters.ResizeFactor,out tmp); // resize picture

				currPicture = tmp;
			}

			// smooth every picture in the source data set fo image completion several times
			Picture temp;
			// Each data set picture gets the same passes as the source picture, so all of them end
			// up at the same scale.
			for(int j=0;j<inOriginalDataSet.DsPictures.Length; j++)
			{
				temp=inOriginalDataSet.DsPictures[j];
				for (int i=ANNParameters.FirstLevel; i<inLevel; i++)
				{
					PictureProcessingUtils.Conv(temp,kernel,ANNParameters.PixelDimention,out tmp);

					PictureProcessingUtils.Resize(tmp,ANNParameters.ResizeFactor,out tmp);

					temp = tmp;
				}
				pictures[j]=temp;
			}
			return new PyramidLevel(currPicture,new ANNDataSet(pictures),inLevel);
		}
	}
}
