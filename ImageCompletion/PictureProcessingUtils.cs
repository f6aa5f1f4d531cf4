/*
 * Static helpers move picture data between bitmap files, mask text files, raw byte buffers and
 * Picture objects, and build smoothed or smaller copies of a Picture. PictureBufferFromFile is the
 * shared reader: MaskFromPicFile turns its bytes into a 0/1 text grid that MaskFromFile reads back
 * as a bool array, and PictureFromFile pairs a buffer with such a mask to build a Picture. Conv
 * and Resize each build fresh pixels and a fresh hole list, so the Picture constructor recomputes
 * boundaries, border pixels and queries for the result. CreateNeighbourhoods stacks the complete
 * neighbourhoods of several pictures into one buffer with index maps both ways.
 */
using System.Drawing.Imaging;
using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace ImageCompletion
{
	public class PictureProcessingUtils
	{
		#region public

        //creates a mask file using the encoding 1 for a hole and 0 for not a hole
		public static string MaskFromPicFile(string inPicFileName)
		{
			byte[,] buff;
			int width,height;
			bool passDot=false;
			int index=0;
			
			//index of the last dot (.) in file name
			for (int i=inPicFileName.Length-1;i>=0 && !passDot;i--)
			{
				if (inPicFileName[i]=='.')
				{
					index=i;
					passDot=true;
				}
			}

			// Keeps everything before the last dot, so "a/pic.bmp" (dot at 5) gives
			// "a/pic_mask.txt"; with no dot, index stays 0 and the name is just "_mask.txt".
			string newFileName = inPicFileName.Substring(0,index)+"_mask.txt";
			PictureBufferFromFile(inPicFileName,out buff,out width,out height);
			

            // now we have all the data
			StreamWriter sw=new StreamWriter(newFileName);
			// Height and width go on their own lines first, the order MaskFromFile reads them
			// back.
			sw.WriteLine(height);
			sw.WriteLine(width);
			for (int i=0; i<height; i++)
			{
				for (int k=0; k<width; k++)// traverse over every pixel of the opened bitmap, scanning line by line
				{
					byte[] data = new byte[ANNParameters.PixelDimention];

					for (int l=0;l<ANNParameters.PixelDimention;l++)
					{
						// Each buffer row holds PixelDimention bytes per pixel side by side, so
						// pixel k starts at column k*PixelDimention.
						data[l]=buff[i,k*ANNParameters.PixelDimention+l];
					}
					PixelData pdata = new PixelData(data);

					if (pdata.isHoleValue())
					{
						sw.Write(1);
					}
					else
					{
						sw.Write(0);
					}
				}
				sw.WriteLine();
			}

			sw.WriteLine();
			sw.Close();
			return newFileName;
		}

	

		public static unsafe void PictureBufferFromFile(string inFileName,out byte[,] outBuffer, out int outWidth, out int outHeight)
		{
			
			// read image bitmap file
			Bitmap bmFile = (Bitmap) Bitmap.FromFile(inFileName);  
			// Locking as 24bpp RGB gives three bytes per pixel in the locked memory whatever the
			// file's own format.
			BitmapData bmFileData = bmFile.LockBits(new Rectangle(0,0,bmFile.Width,bmFile.Height),
				System.Drawing.Imaging.ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
			     
			int row             = bmFileData.Stride;
			IntPtr pScan0       = bmFileData.Scan0;

			// process buffer
			byte[,] buffer;
			int bufferWidth = bmFile.Width * ANNParameters.PixelDimention;
			outHeight   = bmFile.Height;
			buffer      = new byte[outHeight, bufferWidth];

			byte * fileData = (byte *)(void *)pScan0;	
        
			// Stride is padded to a multiple of four bytes, so after each row the pointer skips
			// the padding; width 5 gives 15 pixel bytes, stride 16, skip 1.
			int advanceToNextLine = row - bmFile.Width*ANNParameters.PixelDimention;

			for(int i=0; i<outHeight; i++)
			{
				for(int j=0; j<bufferWidth; j++)
				{
					buffer[i, j] = *fileData;
					fileData++;
				}
				fileData = fileData + advanceToNextLine;
			}
			outBuffer=buffer;  						
			outWidth    = bmFile.Width;

			bmFile.UnlockBits(bmFileData);
		}

		public static Picture PictureFromFile(string inFileName,bool[,] inMask)
		{
			byte[,] buff;
			int width,height;
			
			PictureBufferFromFile(inFileName,out buff,out width,out height);

			// The mask must have one row per picture row and one column per picture column.
			if (inMask.GetLength(0)!= height || inMask.GetLength(1)!=width)
				throw new Exception("Mask does not fit picture dimentions");
		
			Picture p = new Picture(inFileName,buff,inMask,Picture.Format.RGB,new Size(width,height));
			return p;
		}
        //resize image by averaging over kernels
		public static void Resize(Picture inPicture, int inResizeFactor, out Picture outPicture)
		{
			//new width and height resized picture
			int height = (int)Math.Ceiling((double)inPicture.PixelsData.GetLength(0)/(double)inResizeFactor);
			int width = (int)Math.Ceiling((double)inPicture.PixelsData.GetLength(1)/(double)inResizeFactor);

			// Ceiling of a positive size is at least 1, so this only fires for an empty input
			// picture.
			if (width==0 || height ==0 )
				throw new Exception("resize factor is too high");
			Pixel[,] newPixels=new Pixel[height,width];
			ArrayList holes = new ArrayList();
			//takes every inResize method and replaces it with appropriate pixel
			for (int i=0;i<inPicture.PixelsData.GetLength(0);i++)
			{
				for (int j=0;j<inPicture.PixelsData.GetLength(1);j++)
				{
					// Only the top-left pixel of each factor-by-factor block is kept: with factor
					// 3, source rows 0, 3, 6 and 9 become rows 0 to 3.
					if (i%inResizeFactor==0 && j%inResizeFactor==0)
					{
						if (inPicture[i,j] is HolePixel)
						{
							HolePixel hp = new HolePixel(inPicture[i,j].Data,i/inResizeFactor,j/inResizeFactor);
							newPixels[i/inResizeFactor,j/inResizeFactor] = hp;
							holes.Add(newPixels[i/inResizeFactor,j/inResizeFactor]);
							
						}
						else
						{
							RealPixel rp = new RealPixel(inPicture[i,j].Data,i/inResizeFactor,j/inResizeFactor,true);
							newPixels[i/inResizeFactor,j/inResizeFactor]=rp;
						}
					}
				}
			}

			// Passing the new hole list lets the Picture constructor recompute completeness,
			// boundaries and queries for the smaller grid.
			outPicture = new Picture(inPicture.FileName,newPixels,holes,Picture.Format.RGB,new Size(width,height));
		}

		//smooths every channel with the kernel centred on each pixel, leaving out the cells outside
		//the picture or on a hole and dividing by the weights used; a hole keeps its own values
		public static void Conv(Picture inPicture, double[,] kernel, int pixelDimention, out Picture outPicture)
		{
			int height = inPicture.PictureDimentions.Height;
			int width = inPicture.PictureDimentions.Width;
			// Integer halving gives the radius, so a 5x5 kernel has radius 2.
			int kernelRadiusY = kernel.GetLength(0)/2;
			int kernelRadiusX = kernel.GetLength(1)/2;
			Pixel[,] newPixels=new Pixel[height,width];
			ArrayList holes = new ArrayList();
			for (int i=0;i<height;i++)
			{
				for (int j=0;j<width;j++)
				{
					// The cloned bytes are written to instead of the source, so later pixels still
					// average the unsmoothed values.
					byte[] data = (byte[])inPicture[i,j].Data.Data.Clone();
					if (inPicture[i,j] is HolePixel)
					{
						newPixels[i,j] = new HolePixel(new PixelData(data),i,j);
						holes.Add(newPixels[i,j]);
						continue;
					}
					for (int k=0;k<pixelDimention;k++)
					{
						double sum=0, sumOfWeights=0;
						for (int y=i-kernelRadiusY;y<=i+kernelRadiusY;y++)
						{
							for (int x=j-kernelRadiusX;x<=j+kernelRadiusX;x++)
							{
								if (y>=0 && y<height && x>=0 && x<width && !(inPicture[y,x] is HolePixel))
								{
									// Offsetting by the radius maps y = i-radius to kernel row 0.
									double weight = kernel[y-i+kernelRadiusY,x-j+kernelRadiusX];
									sum += weight*inPicture[y,x].Data[k];
									sumOfWeights += weight;
								}
							}
						}
						// Dividing by the weights actually used renormalizes the kernel near edges
						// and holes: at a corner only the 3x3 quarter of a 5x5 kernel contributes.
						data[k] = (byte)Math.Round(sum/sumOfWeights);
					}
					// Every output non-hole starts as complete; the Picture constructor then
					// clears the flag near holes and edges.
					newPixels[i,j] = new RealPixel(new PixelData(data),i,j,true);
				}
			}
			outPicture = new Picture(inPicture.FileName,newPixels,holes,Picture.Format.RGB,new Size(width,height));
		}

		public static unsafe Bitmap CreateBitmap(Picture inPic)
		{
			Bitmap b = new Bitmap(inPic.PictureDimentions.Width,inPic.PictureDimentions.Height);
			 BitmapData bData = b.LockBits(new Rectangle(0,0,inPic.PictureDimentions.Width,inPic.PictureDimentions.Height),
				System.Drawing.Imaging.ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

			int row=bData.Stride;
			IntPtr pScan0=bData.Scan0;
			byte * bufP = (byte *)(void *)pScan0;	
        
			// Same row padding skip as the reader, so the written layout matches what
			// PictureBufferFromFile produced.
			int advanceToNextLine = row - b.Width*ANNParameters.PixelDimention;

			for (int i=0; i<b.Height; i++)
			{
				for (int j=0; j<b.Width; j++)
				{
					for (int k=0;k<ANNParameters.PixelDimention;k++)
					{
						bufP[k]=inPic[i,j].Data[k];
					}
					bufP=bufP+ANNParameters.PixelDimention;
				}
				bufP = bufP + advanceToNextLine;
			}
			b.UnlockBits(bData);
			return b;
		}

		public static void CreateNeighbourhoods(Picture[] inDataSetPictures, out byte[,] outNeighbourhoods, out Hashtable indicesToPixels, out Hashtable pixelsToIndices)
		{
			indicesToPixels = new Hashtable();
			pixelsToIndices = new Hashtable();

			// get info about number of points in data set
			long numOfNonHoles=0; // number of complite pixels
			foreach(Picture p in inDataSetPictures)
			{
				numOfNonHoles+=p.NumOfCompleteNeighbourhoods;
			}
			// An empty data set would leave nothing to search, so no complete neighbourhood at all
			// is rejected.
			if (numOfNonHoles == 0)
			{
				throw new Exception();
			}

			// One row per complete neighbourhood, each row holding NeighbourhoodSize pixels of
			// PixelDimention bytes.
			outNeighbourhoods = new byte[numOfNonHoles,ANNParameters.PixelDimention*ANNParameters.NeighbourhoodSize]; 
			int currRow=0;
			
			for (int i=0;i<inDataSetPictures.Length;i++)
			{
				// The picture's position i is stamped on each contributing pixel as FromPicture.
				inDataSetPictures[i].GetNonHoleNeighbourhoods(outNeighbourhoods, currRow, indicesToPixels, pixelsToIndices,i);
				// Each picture's rows start right after the previous picture's;
				// GetNonHoleNeighbourhoods throws if it writes a different count, keeping offsets
				// aligned.
				currRow+=inDataSetPictures[i].NumOfCompleteNeighbourhoods;
			}
		}

		public static bool[,] MaskFromFile(string inFileName)
		{

			StreamReader file = File.OpenText(inFileName);

			if (file == null)
				throw new Exception("error opening mask file for reading");

			try
			{
				// read mask size
				int height = int.Parse(file.ReadLine());
				int width = int.Parse(file.ReadLine());

				bool[,] mask	= new bool[height,width];

				for (int i = 0; i < height; ++i)
				{
					for (int j = 0; j < width; ++j)
					{
						// Each cell is one character: '0' is not a hole and any other character
						// counts as a hole.
						mask[i,j] = ((file.Read() == '0') ? false:true);
					}
					// ReadLine discards the rest of the line, including any characters beyond
					// width.
					file.ReadLine();
				}


				file.Close();

				// exit
				return mask;
			}
			catch(Exception)
			{
				// Any failure, such as a bad size line or a short file, is rethrown as one generic
				// exception without the original as inner exception.
				throw new Exception("Error while creating the mask");		
			}
		}
		#endregion
	}
}
