/// <summary>
/// Raw message record holding kind, timestamp, flags and device state; Kind is internal.
/// </summary>
internal struct RawMessageData
{
	internal int Kind;

	public int Timestamp;

	public int Flags;

	public DeviceState Data;
}
