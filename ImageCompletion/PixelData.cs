/*
 * Wraps one pixel's channel bytes, exposed by index or as the whole array.
 */
namespace ImageCompletion
{
	public class PixelData
	{
		private byte[] mData;

		public PixelData(byte[] inDataArr)
		{
			mData=inDataArr;
		}
		public byte this[int index]
		{
			get {return mData[index];}
			set {mData[index]=value;}
		}
		public byte[] Data {get{return mData;}}

		/// <summary>
		/// Compares only the first three channels with the configured hole colour.
		/// </summary>
		public bool isHoleValue()
		{
			return ( this[0]==ANNParameters.HoleValueR && this[1]==ANNParameters.HoleValueG &&
				this[2]==ANNParameters.HoleValueB);
		}
	}
}
