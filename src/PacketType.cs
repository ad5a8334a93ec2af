/// <summary>
/// Packet kinds, each given a fixed integer code.
/// </summary>
internal enum PacketType
{
	Input = 268435459,
	Header = 268435461
}
