/// <summary>
/// Two axis modes, with Absolute valued zero and Relative valued one.
/// </summary>
internal enum AxisMode
{
	Absolute,
	Relative
}
