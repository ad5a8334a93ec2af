namespace Rewired.HID.Drivers
{
	internal class HIDDeviceDriver
	{
	}
}
