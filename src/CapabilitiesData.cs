/// <summary>
/// Six int fields kept in declaration order, each known only by its position.
/// </summary>
internal struct CapabilitiesData
{
	public int FirstValue;

	public int SecondValue;

	public int ThirdValue;

	public int FourthValue;

	public int FifthValue;

	public int SixthValue;
}
