/// <summary>
/// Five filter categories, with All at zero followed by Device, Pointer, Keyboard and GameControl.
/// </summary>
internal enum InputFilterKind
{
	All,
	Device,
	Pointer,
	Keyboard,
	GameControl
}
