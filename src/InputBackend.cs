/// <summary>
/// None is zero, so an unset backend field reads as None.
/// </summary>
internal enum InputBackend
{
	None,
	RawInput,
	DirectInput,
	XInput,
	ManualHID
}
