/// <summary>
/// Four controller categories, Joystick, Gamepad, Mouse and Keyboard, numbered zero to three.
/// </summary>
internal enum ControllerKind
{
	Joystick,
	Gamepad,
	Mouse,
	Keyboard
}
