/*
 * Gamepad button bitmask with one bit per button in a 16-bit short.
 */
using System;

[Flags]
internal enum GamepadButtons2 : short
{
	DPadUp = 1,
	DPadDown = 2,
	DPadLeft = 4,
	DPadRight = 8,
	Start = 0x10,
	Back = 0x20,
	LeftThumb = 0x40,
	RightThumb = 0x80,
	LeftShoulder = 0x100,
	RightShoulder = 0x200,
	Guide = 0x400,
	A = 0x1000,
	B = 0x2000,
	X = 0x4000,
	/// <summary>
	/// Bit 0x8000 appears as -32768 because short is signed.
	/// </summary>
	Y = -32768,
	None = 0
}
