/*
 * Runs the completion coarse to fine over a pyramid of levels. StartRun builds the coarsest level,
 * indexes its neighbourhood table in a kd-tree and repeats FixPixels for the configured number of
 * rounds. For each finer level it carries the matches down with CopyGuess, builds a new tree and
 * runs the rounds again. FixPixels finds the nearest table row for each query pixel, derives the
 * shared sigma from the distances and lets CalculateAndSetPixels blend matched values into nearby
 * hole pixels. Progress, completion and failure are reported only through events.
 */
using System;
using System.Collections;
namespace ImageCompletion
{
	public class ANNManager
	{
		#region Events...
		public delegate void ErrorOccured(object sender,string error);
		public delegate void FinishedANNAlgorithm(object sender,EventArgs e);
		public delegate void MovedToNewLevel(object sender,RoundLevelEventArgs e);
		public class RoundLevelEventArgs : EventArgs
		{
			private PyramidLevel mPyramidLevel;
			private int mRound;
			public RoundLevelEventArgs(PyramidLevel inLevel, int inRound)
			{
				mPyramidLevel = inLevel;
				mRound = inRound;
			}
			public PyramidLevel PyramidLevel
			{
				get{ return mPyramidLevel;}
			}
			public int Round
			{
				get{return mRound;}
			}
		}
		public event ErrorOccured OnErrorOccured;
		public event MovedToNewLevel OnMovedToNewLevel;
		public event FinishedANNAlgorithm OnFinishedANNAlgorithm;
		/// <summary>
		/// Each Fire method raises its event only when a handler is attached.
		/// </summary>
		protected void FireOnFinishedANNAlgorithm()
		{
			if (OnFinishedANNAlgorithm != null)
			{
				OnFinishedANNAlgorithm(this,EventArgs.Empty);
			}
		}
		protected void FireOnErrorOccured(string error)
		{
			if (OnErrorOccured != null)
			{
				OnErrorOccured(this,error);
			}
		}
		protected void FireOnMovedToNewLevel(RoundLevelEventArgs e)
		{
			if (OnMovedToNewLevel != null)
			{
				OnMovedToNewLevel(this,e);
			}
		}
		#endregion

		#region Fields
		int mNumOfANNRounds;
		int mNumberOfLevels;
		ANNDataSet mOriginalDataSet;
		Picture mOriginalSource;
		PyramidLevel mCurrPyramidLevel;
		#endregion

		#region Constructors
		public ANNManager(ANNDataSet inOriginalDataSet,Picture inOriginalSource, 
							int inNumberOfLevels, int inNumberOfRounds)
		{
			mOriginalDataSet = inOriginalDataSet;
			mOriginalSource = inOriginalSource;
			mNumberOfLevels = inNumberOfLevels;
			mNumOfANNRounds = inNumberOfRounds;
		}	
		#endregion

		#region Public Properties
		public ANNDataSet OriginalDataSet
		{
			get { return mOriginalDataSet; }			
		}
		public Picture OriginalSource
		{
			get { return mOriginalSource; }
		}
		public PyramidLevel CurrPyramidLevel
		{
			get { return mCurrPyramidLevel; }
		}
		public int NumberOfLevels
		{
			get { return mNumberOfLevels; }
		}
		#endregion

		/// <summary>
		/// Aborting the running thread ends the run silently, with no event. Any other exception
		/// raises OnErrorOccured with a fixed message, and mCurrPyramidLevel is then left unset.
		/// </summary>
		public void StartRun()
		{
			try
			{												
				PyramidLevel currLevel = PyramidLevel.CreateLevel(mOriginalDataSet,
																	mOriginalSource,
																	mNumberOfLevels);
				
				GC.Collect();
				PyramidLevel newLevel;
				// The table is passed by reference to its first element, which for a rectangular
				// array reaches all rows in memory, together with the row count and a dimension of
				// 3 × 9 = 27 values.
				ANNkdTreeWrapper kdTree = new ANNkdTreeWrapper(ref currLevel.DataSet.Neighbourhoods[0, 0],
																currLevel.DataSet.Neighbourhoods.GetLength(0),
																ANNParameters.PixelDimention * ANNParameters.NeighbourhoodSize);

				//Performing of ANN rounds
				for (int roundIndex = 1; roundIndex <= mNumOfANNRounds; roundIndex++)
				{
					this.FixPixels(currLevel,kdTree);
					PictureProcessingUtils.CreateBitmap(currLevel.Pic);
					FireOnMovedToNewLevel(new RoundLevelEventArgs(currLevel,roundIndex));
				}

				//From the level before the last to the first one
				for (int levelIndex = mNumberOfLevels-1; levelIndex >= ANNParameters.FirstLevel; levelIndex--)
				{
					newLevel = PyramidLevel.CreateLevel(mOriginalDataSet,mOriginalSource, levelIndex);					
					
					// Matches are carried over before the new tree and its rounds, so the finer
					// picture starts from the coarser result.
					CopyGuess(currLevel,newLevel);
					
					kdTree = new ANNkdTreeWrapper(ref newLevel.DataSet.Neighbourhoods[0, 0],
													newLevel.DataSet.Neighbourhoods.GetLength(0),
													ANNParameters.PixelDimention * ANNParameters.NeighbourhoodSize);
					//Performing of ANN rounds					
					for (int roundIndex = 1; roundIndex <= mNumOfANNRounds; roundIndex++)
					{
						FixPixels(newLevel,kdTree);
						PictureProcessingUtils.CreateBitmap(newLevel.Pic);
						FireOnMovedToNewLevel(new RoundLevelEventArgs(newLevel,roundIndex));
					}
					currLevel = newLevel;
				}
				mCurrPyramidLevel = currLevel;
				FireOnFinishedANNAlgorithm();
			}
			catch(System.Threading.ThreadAbortException)
			{
			}
			catch(Exception)
			{
				FireOnErrorOccured("Application stoped as a results of one of the following:\n1.Too many levels\n2.Radius is too big");			
			}
		}

		public void FixPixels(PyramidLevel inPLevel,ANNkdTreeWrapper kdTree)
		{
			// With no queries nothing runs. The search also needs at least one row, since it is
			// given a reference to element [0,0].
			if (inPLevel.Pic.Queries.Count != 0)
			{
				byte[,] queries = inPLevel.Pic.GetQueriesNeighbourhoods();
				
				int[] queryKNNIndex = new int[queries.GetLength(0)];
				double[] queryKNNDist = new double[queries.GetLength(0)];
				
				// One nearest match per query row. The loop below assumes row i of the query table
				// belongs to query i.
				kdTree.ANNSearch(ref queries[0,0],
								queries.GetLength(0),
								ref queryKNNIndex[0],
								ref queryKNNDist[0]);
								
				double sigma = CalculateSigma(queryKNNDist);
				// Sigma is stored before the records are created, because assigning a record
				// through the pixel setter computes its weight from it.
				ANNInfo.msSigma = sigma;
				inPLevel.Pic.ResetANNInfo();
				
				for (int i = 0; i < inPLevel.Pic.Queries.Count; i++)
				{
					ANNInfo ANNinfo = new ANNInfo(queryKNNIndex[i],queryKNNDist[i]);
					inPLevel.Pic.SetQueryANNInfo(i,ANNinfo);
				}

				CalculateAndSetPixels(inPLevel);			
			}		
		}
		
		/// <summary>
		/// Returns the sorted distance at position floor(0.75 × n); for 8 distances that is index
		/// 6, the seventh smallest. At least one distance is required.
		/// </summary>
		double CalculateSigma(double[] dists)
		{
			ArrayList distsArr = new ArrayList(dists.Length);

			for (int i = 0; i < dists.Length; i++)
			{
				distsArr.Add(dists[i]);
			}

			distsArr.Sort();

			double sigma = (double)distsArr[(int)(0.75 * dists.Length)];

			return sigma;			
		}
	
		/// <summary>
		/// Each matched query votes into the hole pixels of its window. The window is walked
		/// row-major, like the neighbourhood vector, so window cell k takes values from offset k ×
		/// PixelDimention of the matched table row. Votes are summed per hole, and ApplyANNInfo
		/// runs only after every query has voted.
		/// </summary>
		private void CalculateAndSetPixels(PyramidLevel inPLevel)
		{
			//The amount that was added to weight is calculated 
			//according to the distance from the boundaries
			double weight;
			for (int i = 0; i < inPLevel.Pic.Queries.Count; i++)
			{
				Pixel currPixel = inPLevel.Pic.GetQuery(i);
				if (currPixel.HasANNInfo && currPixel.ANNInfo.GuessIndex != ANNParameters.DefaultGuessedIndex)
				{					
					int numberOfElinNeighbourHood = 0;
					for (int row = currPixel.Row - ANNParameters.NeighbourhoodRadius;
						row <= currPixel.Row + ANNParameters.NeighbourhoodRadius;
						row++)
					{
						for (int col = currPixel.Col - ANNParameters.NeighbourhoodRadius;
							col <= currPixel.Col + ANNParameters.NeighbourhoodRadius;
							col++)
						{							
							if (row >= 0 && row < inPLevel.Pic.PictureDimentions.Height &&
								col >= 0 && col < inPLevel.Pic.PictureDimentions.Width &&
								inPLevel.Pic[row,col] is HolePixel)
							{
								double[] newInfo = new double[ANNParameters.PixelDimention];
								weight = currPixel.ANNInfo.Weight;
								if (weight > 0)
								{
									// Votes shrink with the query's distance from the boundaries:
									// weight 0.5 at distance 2 becomes 0.5 × e^-2 ≈ 0.068.
									weight *= 1.0/Math.Pow(Math.E,currPixel.DistanceFromBoundaries);
									for (int indexInInfo = 0; indexInInfo < ANNParameters.PixelDimention; indexInInfo++)
									{
										newInfo[indexInInfo] = inPLevel.DataSet.Neighbourhoods[currPixel.ANNInfo.GuessIndex,
											numberOfElinNeighbourHood + indexInInfo];
									}
									
									inPLevel.Pic[row,col].AddANNInfo(newInfo,weight);	
								}
							}

							// Advances for every window cell, including cells outside the picture
							// or not holes, so the offset stays aligned with the vector.
							numberOfElinNeighbourHood += ANNParameters.PixelDimention;
						}
					}
				}
			}			
			inPLevel.Pic.ApplyANNInfo();
		}
		
		/// <summary>
		/// Each coarse query passes its match to the finer pixel at ResizeFactor times its
		/// position. The matched coarse pixel is mapped to a finer table row through GetPixelIndex,
		/// giving -1 when it lacks a complete neighbourhood. Every query must already hold a
		/// record.
		/// </summary>
		private void CopyGuess(PyramidLevel inSource, PyramidLevel inTarget)
		{
			int row,col;	
			Pixel pixToSet, indexPix;
			int targetIndex;
			ANNInfo info;
			foreach(Pixel currPixel in inSource.Pic.Queries)
			{
				row = currPixel.Row;
				col = currPixel.Col;

				pixToSet = inTarget.Pic[row*ANNParameters.ResizeFactor,col*ANNParameters.ResizeFactor];
				indexPix = (Pixel)inSource.DataSet.IndicesToPixels[currPixel.ANNInfo.GuessIndex];
				targetIndex = inTarget.DataSet.GetPixelIndex(indexPix);
				info = new ANNInfo(targetIndex,currPixel.ANNInfo.GuessDist);
				// The assignment below runs ComputeWeight, which replaces this copied weight when
				// the index is defined and the sigma left from the last FixPixels is above zero.
				info.Weight = currPixel.ANNInfo.Weight;
				pixToSet.ANNInfo = info;
			}
			
			CalculateAndSetPixels(inTarget);				
		}
	}
}
