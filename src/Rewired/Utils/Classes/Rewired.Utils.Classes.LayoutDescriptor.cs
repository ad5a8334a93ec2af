namespace Rewired.Utils.Classes
{
	/// <summary>
	/// Where a run of equal elements lies in a block: the first one's offset, the stride between
	/// them, and how many fit.
	/// </summary>
	internal struct LayoutDescriptor
	{
		public int Offset;

		public int Stride;

		public int Count;
	}
}
