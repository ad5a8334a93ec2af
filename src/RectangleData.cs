/*
 * Four int edges, Left, Top, Right and Bottom, packed into exactly sixteen unpadded bytes.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16, Pack = 1)]
internal struct RectangleData
{
	public int Left;

	public int Top;

	public int Right;

	public int Bottom;
}
