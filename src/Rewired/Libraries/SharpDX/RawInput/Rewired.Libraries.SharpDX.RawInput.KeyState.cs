namespace Rewired.Libraries.SharpDX.RawInput
{
	internal enum KeyState
	{
		KeyDown = 0x100,
		KeyUp = 0x101
	}
}
