/*
 * Device type codes start at 17 and rise by one up to Supplemental at 28.
 */
namespace Rewired.Libraries.SharpDX.DirectInput
{
	internal enum DeviceType
	{
		Device = 17,
		Mouse,
		Keyboard,
		Joystick,
		Gamepad,
		Driving,
		Flight,
		FirstPerson,
		ControlDevice,
		ScreenPointer,
		Remote,
		Supplemental
	}
}
