/// <summary>
/// Raw input record holding kind, timestamp, reserved slot, device-code payload and modifier flags.
/// </summary>
internal struct RawInputData
{
	public int Kind;

	public int Timestamp;

	public int Reserved;

	public DeviceCode Payload;

	public DeviceFlags Modifiers;
}
