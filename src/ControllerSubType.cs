/// <summary>
/// Byte-backed subtype codes running 1 to 8, then jumping to 11 and 19.
/// </summary>
internal enum ControllerSubType : byte
{
	Gamepad = 1,
	Wheel,
	ArcadeStick,
	FlightStick,
	DancePad,
	Guitar,
	GuitarAlternate,
	DrumKit,
	GuitarBass = 11,
	ArcadePad = 19
}
