/// <summary>
/// Axis kinds numbered from one, so AbsoluteAxis is 1, RelativeAxis is 2, and 0 names no member.
/// </summary>
internal enum AxisType
{
	AbsoluteAxis = 1,
	RelativeAxis
}
