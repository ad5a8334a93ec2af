/*
 * Header made of two shorts, an int device handle and a pointer-sized WParam.
 */
using System;

internal struct RawInputHeader
{
	public short Type;

	public short Size;

	public int DeviceHandle;

	public IntPtr WParam;
}
