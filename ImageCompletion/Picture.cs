using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace ImageCompletion
{
	public class Picture
	{
		#region types

		public enum Format
		{			
			RGB,		
		}

		#endregion
		#region members

		private Size mPictureRectSize;
		private Format mPixelFormat;
		private Pixel[,] mPixels;
		private ArrayList mHoles; // list of Pixels
		private ArrayList mQueries; // list of Pixels
		private ArrayList mBorderPixels; // list of Pixels
		private string mFileName;

		//number of pixels in the picture that its neighbourhoods involves pixels only from the original picture and not from holes
		private int mNumOfCompleteNeighbourhoods;
		    
        //part of the picture to be handled first
		private Queue mBoundaryHoles;

		//max distance from the boundaries
		private double mMaxDistance;

		#endregion
		#region c'tor

		public Picture(string inFileName, Pixel[,] inPixels, ArrayList inHoles, Format inPicFormat, Size inSize)
		{
			mFileName = inFileName;
			mPixels = inPixels;
			mPixelFormat = inPicFormat;
			mPictureRectSize = inSize;
			mHoles = inHoles;
			// This constructor takes prebuilt pixels and holes. The queries and border pixels come
			// from Init.
			Init();
		}

		public Picture(string inFileName, byte[,] inRawData, bool[,] inMask, Format inPicFormat, Size inSize)
		{
			mPictureRectSize = inSize;
			mFileName = inFileName;
			mPixelFormat = inPicFormat;
			mHoles = new ArrayList(10);
			mQueries = new ArrayList(10);
			mBorderPixels = new ArrayList(10);
			Init(inRawData,inMask);
		}

        #endregion
		#region properties

		public Pixel this[int row, int col]
		{
			get { return mPixels[row,col]; }
			set { mPixels[row,col]=value; }
		}

		public ArrayList Holes { get{return mHoles;} }

		public ArrayList Queries { get{return mQueries;} }

		public Pixel[,] PixelsData
		{
			get {return mPixels;}
			set {mPixels=value;}
		}

		public Size PictureDimentions
		{
			get {return mPictureRectSize;}
			set {mPictureRectSize=value;}
		}

		public string FileName
		{
			get {return mFileName;}
		}

		public int NumOfCompleteNeighbourhoods {get{return mNumOfCompleteNeighbourhoods;}}

		public double MaxDistance {get{return mMaxDistance;}}

		/// <summary>
		/// A copy is returned, so callers can dequeue from it without emptying the stored queue.
		/// </summary>
		public Queue BoundaryHoles {get{return (Queue)mBoundaryHoles.Clone();}}
		#endregion
		#region public methods

		public void CreateAndSaveNeighboursFile(int level)
		{
			//create a file that prints number of neighbours in each pixel of the picture
			StreamWriter sw=new StreamWriter("Mask_Level_"+level.ToString()+".txt");
			for (int i=0;i<mPictureRectSize.Height;i++)
			{
				for (int k=0;k<mPictureRectSize.Width;k++)
				{
					if (mPixels[i,k].HasANNInfo)
						sw.Write(mPixels[i,k].ANNInfo.mVectorSize+" ");
					else
						sw.Write(0+" ");
				}
				sw.WriteLine();
			}

			sw.WriteLine();
			sw.Close();
		}

		public Pixel GetQuery(int queryIndex)
		{
			return (Pixel)mQueries[queryIndex];
		}

		public void SetQueryANNInfo(int queryIndex, ANNInfo info)
		{
			Pixel p = this.GetQuery(queryIndex);
			p.ANNInfo = info;
		}

		public void ApplyANNInfo()
		{
			foreach(Pixel p in mQueries)
				p.ApplyANNInfo();
		}
		public void ResetANNInfo()
		{
			foreach(Pixel p in mQueries)
				p.ResetANNInfo();
		}
		#endregion
		#region private methods
		private void Init()
		{
            // The order matters. SetHoleBoundariesDistances builds mBoundaryHoles, which
            // ComputeBorderPixels reads. ComputeQueries needs both the holes and the border
            // pixels.
            SetEachPixelByCheckingIfSurroundedByHoles();
			SetHoleBoundariesDistances();
			ComputeBorderPixels(); //border pixels between holes and pixels
			ComputeQueries();
		}

		private void Init(byte[,] inRawData, bool[,] inMask)
		{
			mPixels=new Pixel[mPictureRectSize.Height,mPictureRectSize.Width];
		
			for (int i=0;i<mPictureRectSize.Height;i++)
			{
				for (int j=0;j<mPictureRectSize.Width;j++)
				{
					byte[] data = new byte[ANNParameters.PixelDimention];

					for (int k=0;k<ANNParameters.PixelDimention;k++)
					{
						// Row i holds Width*PixelDimention bytes. With PixelDimention 3, pixel j=2
						// reads columns 6, 7 and 8.
						data[k]=inRawData[i,j*ANNParameters.PixelDimention+k];
					}

					PixelData pdata = new PixelData(data);

					// A true mask entry makes the pixel a hole. Only holes are listed in mHoles.
					if (inMask[i,j])
					{
						mPixels[i,j] = new HolePixel(pdata,i,j);
						mHoles.Add(mPixels[i,j]);
					}
					else
					{
						mPixels[i,j] = new RealPixel(pdata,i,j,true); 
					}
				}
			}
			Init();
		}

		//creates complete neighbourhood for every pixel and saves the information
		//if a pixel has a hole inside its neighbourhood than it will be considered
		//as a pixel without a complete neighbourhood (for its neighbourhood will not 
		//be used in the ANN search DataSet). 
		private void SetEachPixelByCheckingIfSurroundedByHoles()
		{
			// Holes start without a complete neighbourhood, so the count starts at the non-hole
			// pixels.
			mNumOfCompleteNeighbourhoods=mPixels.Length-mHoles.Count;
			foreach (HolePixel currHolePixel in mHoles)
			{
				// go over possible neighbours of currPixels
				for (int y=currHolePixel.Row-ANNParameters.NeighbourhoodRadius; y<=currHolePixel.Row+ANNParameters.NeighbourhoodRadius; y++)
				{
					for (int x=currHolePixel.Col-ANNParameters.NeighbourhoodRadius; x<=currHolePixel.Col+ANNParameters.NeighbourhoodRadius; x++)
					{
						// The flag check means each pixel is decremented only once, however many
						// holes reach it.
						if ( y>=0&&y<mPictureRectSize.Height  && x>=0&&x<mPictureRectSize.Width
							&& mPixels[y,x].IsCompleteNeighbourhood)
						{
							mPixels[y,x].IsCompleteNeighbourhood=false;
							mNumOfCompleteNeighbourhoods--;
						}
					}
				}
				SetEachPixelByCheckingIfSurroundedByBorders();
			}
		}

        //creates complete neighbourhood for every pixel and saves the information
		//if a pixel has a border pixel inside its neighbourhood than it will be considered
		//as a pixel without a complete neighbourhood (for its neighbourhood will not 
		//be used in the ANN search DataSet). 
		private void SetEachPixelByCheckingIfSurroundedByBorders()
		{
			//header pixels are not real pixel for their neighbourhood is incomplete
			for (int y=0;y<ANNParameters.NeighbourhoodRadius;y++)
			{
				for (int x=0;x<mPictureRectSize.Width; x++)
				{
					// The check also keeps pixels in two strips, such as corners, from being
					// counted twice.
					if ( mPixels[y,x].IsCompleteNeighbourhood)
					{
						mPixels[y,x].IsCompleteNeighbourhood=false;
						mNumOfCompleteNeighbourhoods--;
					}	
					
				}
			}

			//footer pixels are not real pixels for their neighbourhood is incomplete
			for (int y=mPictureRectSize.Height-1;y>=mPictureRectSize.Height-1-ANNParameters.NeighbourhoodRadius;y--)
			{
				for (int x=0;x<mPictureRectSize.Width; x++)
				{
					if ( mPixels[y,x].IsCompleteNeighbourhood)
					{
						mPixels[y,x].IsCompleteNeighbourhood=false;
						mNumOfCompleteNeighbourhoods--;
					}	
					
				}
			}

			//left pixels are not real pixels for their neighbourhood is incomplete
			for (int y=ANNParameters.NeighbourhoodRadius;y<mPictureRectSize.Height-1-ANNParameters.NeighbourhoodRadius;y++)
			{
				for (int x=0;x<ANNParameters.NeighbourhoodRadius; x++)
				{
					if ( mPixels[y,x].IsCompleteNeighbourhood)
					{
						mPixels[y,x].IsCompleteNeighbourhood=false;
						mNumOfCompleteNeighbourhoods--;
					}							
				}
			}

			//right pixels are not real pixels for their neighbourhood is incomplete
			for (int y=ANNParameters.NeighbourhoodRadius;y<mPictureRectSize.Height-1-ANNParameters.NeighbourhoodRadius;y++)
			{
				for (int x=mPictureRectSize.Width-1;x>mPictureRectSize.Width-1-ANNParameters.NeighbourhoodRadius; x--)
				{
					if ( mPixels[y,x].IsCompleteNeighbourhood)
					{
						mPixels[y,x].IsCompleteNeighbourhood=false;
						mNumOfCompleteNeighbourhoods--;
					}							
				}
			}
		}

		//buffer constains NeighbourhoodSize*PixelDimenstion columns and #ofNonHoles+currBufferStartPos rows
		//the method fills the buffer with the values of picture pixels from currIndex until all pixels are added
		//every pixel is added with its neighbourhood
		//from currBufferStartPos and on - holes are not added
		//initializes indiceToPixel Hashtable with the indices of the pixels in the given buffer
		//initializes PixelToIndex Hashtable with the same data
		public void GetNonHoleNeighbourhoods(byte[,] outBuffer, int bufferStartPos, Hashtable indicesToPixels, Hashtable pixelsToIndices, int pictureNumber)
		{
			int col=0;
            
			//goes over all the pixels in the picture
			foreach (Pixel pix in mPixels)
			{
				if (pix.IsCompleteNeighbourhood)
				{
					pix.FromPicture = pictureNumber;
					GetNeighbourhood(pix,bufferStartPos+col,outBuffer);
					indicesToPixels[bufferStartPos+col]=pix;
					// Both tables hold the same pairs, one keyed by row and one by pixel.
					pixelsToIndices[pix]=bufferStartPos+col;
					col++;
				}
			}

			// The caller sizes the buffer from NumOfCompleteNeighbourhoods, so a different count
			// means the flags and the counter disagree.
			if (col!=mNumOfCompleteNeighbourhoods)
			{
				throw new Exception("Error in number of real neighbouhood");
			}
		}

		//go over all holes of the picture and extracts their neighbourhoods
		//puts them into a buffer, returns the buffer
		public byte[,] GetHoleNeighbourhoods()
		{
			byte[,] buffer = new byte[mHoles.Count,ANNParameters.NeighbourhoodSize*ANNParameters.PixelDimention];
			int currRow=0;
			foreach (Pixel pix in mHoles)
			{
				GetNeighbourhood(pix,currRow,buffer);
				currRow++;
			}
			return buffer;
		}

		public byte[,] GetQueriesNeighbourhoods()
		{
			// Row i is the neighbourhood of mQueries[i], which callers rely on. With no queries
			// the buffer has zero rows.
			byte[,] buffer = new byte[mQueries.Count,ANNParameters.NeighbourhoodSize*ANNParameters.PixelDimention];
			int currRow=0;
			foreach (Pixel pix in mQueries)
			{
				GetNeighbourhood(pix,currRow,buffer);
				currRow++;
			}
			return buffer;
		}
        
		//inputs: inPixel to extract its neighbourhood
		//        outNeighbourBuf to contain the neighbourhood
		//        currRow to indicate what row to start put information in outNeighbourBuf
		//       
		//pre-con: outNeighbourBuff is defined as checked
		//         inPixel is within the specified picture, that means not a header or
		//         a footer pixel (the center pixel ideally)
		private void GetNeighbourhood(Pixel inPixel, int currRow, byte[,] outNeighbourBuf)
		{
			int inRow = inPixel.Row;
			int inCol = inPixel.Col;
			int ind=0;

			// The window has (2R+1)² cells, row-major, each PixelDimention values long. With R=1
			// and 3 values per pixel that is 27 values, and the centre sits at 12..14.
			// NeighbourhoodSize must cover that many cells.
			for (int y=inRow-ANNParameters.NeighbourhoodRadius;y<=inRow+ANNParameters.NeighbourhoodRadius;y++)
			{
				for (int x=inCol-ANNParameters.NeighbourhoodRadius;x<=inCol+ANNParameters.NeighbourhoodRadius;x++)
				{
					if (y>=0 && y< this.PictureDimentions.Height && x>=0 && x < this.PictureDimentions.Width)
					{
						for (int dim=0;dim<ANNParameters.PixelDimention;dim++)
						{
							outNeighbourBuf[currRow,ind]=mPixels[y,x].Data[dim];
							ind++;
						}
					}
					else // this is to handle boundaries
					{
						for (int dim=0;dim<ANNParameters.PixelDimention;dim++)
						{
							// Cells outside the picture are filled with OutsideBoundsValue. Every
							// row keeps the same length and layout.
							outNeighbourBuf[currRow,ind]=ANNParameters.OutsideBoundsValue;
							ind++;
						}
					}
				}
			}
		}

        //extracts neighbourhood of inPixel and returns a double arrays with  NeighbourhoodSize*PixelDimention element
		public double[] GetNeighbourhood(Pixel inPixel)
		{
			double[] neighbour = new double[ANNParameters.PixelDimention*ANNParameters.NeighbourhoodSize];
			int inRow = inPixel.Row;
			int inCol = inPixel.Col;
			int ind=0;

			for (int y=inRow-ANNParameters.NeighbourhoodRadius;y<=inRow+ANNParameters.NeighbourhoodRadius;y++)
			{
				for (int x=inCol-ANNParameters.NeighbourhoodRadius;x<=inCol+ANNParameters.NeighbourhoodRadius;x++)
				{
					if (y>=0 && y<PictureDimentions.Height && x>=0 && x< PictureDimentions.Width)
					{
						for (int dim=0;dim<ANNParameters.PixelDimention;dim++)
						{
							neighbour[ind]=mPixels[y,x].Data[dim];
							ind++;
						}
					}
					else // this is to handle boundaries
					{
						for (int dim=0;dim<ANNParameters.PixelDimention;dim++)
						{
							neighbour[ind]=ANNParameters.OutsideBoundsValue;
							ind++;
						}
					}
				}
			}
			return neighbour;
		}

        //marks every pixel with the distance from the closest boundary
		public void SetHoleBoundariesDistances()
		{
			// The maximum starts at 1 even when there are no holes.
			mMaxDistance=1;
			
			//find the boundaries of the hole
			ComputeBoundaryHoles();
            
			//will traverse over the boundaries and mark the distance of every pixel from boundary
			Queue tmpQue = (Queue)mBoundaryHoles.Clone();
			// This is a breadth-first walk from the boundary holes. Each step reaches every hole
			// within the radius window, so one step can cover up to NeighbourhoodRadius pixels.
			while(tmpQue.Count!=0)
			{
				HolePixel currPixel = (HolePixel)tmpQue.Dequeue();
				for (int y=currPixel.Row-ANNParameters.NeighbourhoodRadius; y<=currPixel.Row+ANNParameters.NeighbourhoodRadius; y++)
				{
					for (int x=currPixel.Col-ANNParameters.NeighbourhoodRadius; x<=currPixel.Col+ANNParameters.NeighbourhoodRadius; x++)
					{
						if (y>=0 && y< this.PictureDimentions.Height && x>=0 && x < this.PictureDimentions.Width)
						{
							//not border pixel nor real pixel
							if (mPixels[y,x] is HolePixel && mPixels[y,x].DistanceFromBoundaries == ANNParameters.DefaultDistance)
							{
								mPixels[y,x].DistanceFromBoundaries = currPixel.DistanceFromBoundaries+1;
							
								if (mPixels[y,x].DistanceFromBoundaries > mMaxDistance)
								{
									mMaxDistance = mPixels[y,x].DistanceFromBoundaries;
								}
								tmpQue.Enqueue(mPixels[y,x]);
							}
						}
					}
				}    
			}
		}

        //query contains holes and boundary pixels (first holes than border pixels)
		private void ComputeQueries()
		{
			// Holes come first, so indices below Holes.Count are holes and the rest are border
			// pixels.
			mQueries = new ArrayList(mHoles.Count+mBorderPixels.Count);
			for (int i=0;i<mHoles.Count;i++)
			{
				mQueries.Add(mHoles[i]);
			}
			for (int i=0;i<mBorderPixels.Count;i++)
			{
				mQueries.Add(mBorderPixels[i]);
			}
			
		}

		//border pixels are pixels of the picture that are border pixels (contain holes in its neighbourhood)
		private void ComputeBorderPixels()
		{
			mBorderPixels = new ArrayList(mHoles.Count);
			
			Queue temp = (Queue)mBoundaryHoles.Clone();
			while(temp.Count!=0)
			{
				HolePixel currPixel=(HolePixel)temp.Dequeue();
				for (int y=currPixel.Row-ANNParameters.NeighbourhoodRadius; y<=currPixel.Row+ANNParameters.NeighbourhoodRadius; y++)
				{
					for (int x=currPixel.Col-ANNParameters.NeighbourhoodRadius; x<=currPixel.Col+ANNParameters.NeighbourhoodRadius; x++)
					{
						if (y>=0 && y< this.PictureDimentions.Height && x>=0 && x < this.PictureDimentions.Width)
						{
							// border between picture and hole
							if (mPixels[y,x] is RealPixel)
							{
								BorderPixel bPix = new BorderPixel(mPixels[y,x].Data,mPixels[y,x].Row,mPixels[y,x].Col,mPixels[y,x].IsCompleteNeighbourhood);
								mBorderPixels.Add(bPix); 
								// The BorderPixel keeps the data, position and complete flag, and
								// replaces the real pixel in the grid. It is no longer a
								// RealPixel, so a later boundary hole does not add it again.
								mPixels[y,x]= bPix;
							}
						}
					}
				}
			}
		}

		// paints every pixel which its neighbourhood contains only real pixels (do not containing the hole)
		public void PaintCompleteNeighbourhoods()
		{
			for (int i=0;i<mPictureRectSize.Height; i++)
			{
				for (int j=0;j<mPictureRectSize.Width;j++)
				{
					if (this.mPixels[i,j].IsCompleteNeighbourhood) 
					{
						for (int k=0;k<ANNParameters.PixelDimention;k++)
						{
							mPixels[i,j].Data[k]=255;
						}
					}
				}
			}

		}

        //arranges pixel hole grey level according to the distance from the boundaries
		public void SetPixelHolesGreyLevelByDistances()
		{
			// When the range reaches RGBRange, distances are divided so they fit in a byte. If
			// maxDistance is 600 and RGBRange is 256, the divisor is ceil(600/256) = 3.
			double maxDistance = mMaxDistance-ANNParameters.BoundaryStartDistance+1;
			for (int i=0;i<mPictureRectSize.Height;i++)
			{
				for (int j=0;j<mPictureRectSize.Width;j++)
				{
					if (!mHoles.Contains(this.mPixels[i,j]))
					{
						for (int k=0;k<ANNParameters.PixelDimention;k++)
						{
							mPixels[i,j].Data[k] =(byte)(ANNParameters.RGBRange-1);
						}
					}
					else
					{
						if (maxDistance < ANNParameters.RGBRange)
						{
							for (int k=0;k<ANNParameters.PixelDimention;k++)
							{
								mPixels[i,j].Data[k]=(byte)mPixels[i,j].DistanceFromBoundaries;
							}
						}
						else
						{
							for (int k=0;k<ANNParameters.PixelDimention;k++)
							{
								mPixels[i,j].Data[k]=(byte)(mPixels[i,j].DistanceFromBoundaries/Math.Ceiling(maxDistance/ANNParameters.RGBRange));
							}
						}
					}
				}
			}
		}

         //computes the boudaries and saves them in a queue
		private void ComputeBoundaryHoles()
		{
			mBoundaryHoles = new Queue(mHoles.Count);
			foreach (HolePixel currHolePixel in mHoles)
			{
				bool isBoundary = false;// weather this pixel is a boundary
				// A hole is a boundary when a RealPixel is among its 8 neighbours. This uses a 3x3
				// window whatever the radius is. The !isBoundary test stops at the first match, so
				// each hole is enqueued once.
				for (int y=currHolePixel.Row-1; y<=currHolePixel.Row+1 && !isBoundary; y++)
				{
					for (int x=currHolePixel.Col-1; x<=currHolePixel.Col+1 && !isBoundary; x++)
					{
						if (y>=0 && y< this.PictureDimentions.Height && x>=0 && x < this.PictureDimentions.Width)
						{
							if (mPixels[y,x] is RealPixel)
							{
								isBoundary = true;
								currHolePixel.DistanceFromBoundaries=ANNParameters.BoundaryStartDistance;
								mBoundaryHoles.Enqueue(currHolePixel);
							}
						}
					}	
				}	
			}
		}

		public void PaintBoundaryPixels()
		{
			IEnumerator bi =  mBoundaryHoles.GetEnumerator();
			
			while(bi.MoveNext())
			{
				HolePixel p=(HolePixel)bi.Current;
				for (int k=0;k<ANNParameters.PixelDimention; k++)
				{
					// Channel 1 is set to 255 and every other channel to 0.
					if (k==1) {
						p.Data[k]=255;
					} else {
						p.Data[k]=0;
					}
				}
			}
		}

		public void PaintBorderPixels()
		{
			for (int i=0;i<mBorderPixels.Count;i++)
			{
				for (int j=0;j<ANNParameters.PixelDimention;j++)
				{
					((Pixel)mBorderPixels[i]).Data[j]=0;
				}
			}
		}

		public void PaintQueries()
		{
			for (int i=0;i<mQueries.Count;i++)
			{
				for (int j=0;j<ANNParameters.PixelDimention;j++)
				{
					((Pixel)mQueries[i]).Data[j]=0;
				}
			}
		}

		public void PaintHoles()
		{
			for (int i=0;i<mHoles.Count;i++)
			{
				for (int j=0;j<ANNParameters.PixelDimention;j++)
				{
					((Pixel)mHoles[i]).Data[j]=255;
				}
			}
		}

		public void ConvertPixelsFromRGBToNormalizedYIQ()
		{
			for (int i=0;i<this.PictureDimentions.Height;i++)
			{
				for (int j=0;j<this.PictureDimentions.Width;j++)
				{
					this[i,j].ConvertFromRGBToNormalizedYIQ();
				}
			}
		}

		//used after extracting  the image
		public void ConvertPixelsFromNormalizedYIQToRGB()
		{
			for (int i=0;i<this.PictureDimentions.Height;i++)
			{
				for (int j=0;j<this.PictureDimentions.Width;j++)
				{
					this[i,j].ConvertFromNormalizedYIQToRGB();
				}
			}
		}

		#endregion
	}
}
