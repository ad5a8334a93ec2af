/*
 * Window positioning flags, where MoveRelative is zero and so sets no bits.
 */
using System;

[Flags]
internal enum WindowPositionFlags
{
	MoveRelative = 0,
	MoveAbsolute = 1,
	VirtualDesktop = 2,
	AttributesChanged = 4,
	MoveNoCoalesce = 8
}
