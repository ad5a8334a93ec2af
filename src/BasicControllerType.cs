/// <summary>
/// Two controller categories, with Joystick valued zero and Gamepad valued one.
/// </summary>
internal enum BasicControllerType
{
	Joystick,
	Gamepad
}
