/*
 * Two ints, X and Y, packed without padding into exactly eight bytes.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8, Pack = 1)]
internal struct Int32Pair
{
	public int X;

	public int Y;
}
