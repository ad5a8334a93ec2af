namespace Rewired.Platforms.Windows.RawInput
{
	internal enum DeviceType
	{
		Mouse,
		Keyboard,
		HID
	}
}
