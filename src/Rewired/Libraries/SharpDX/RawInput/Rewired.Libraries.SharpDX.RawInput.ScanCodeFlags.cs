/*
 * Short-backed flags in which Make is zero, meaning none of Break, E0 or E1 is set.
 */
using System;

namespace Rewired.Libraries.SharpDX.RawInput
{
	[Flags]
	internal enum ScanCodeFlags : short
	{
		Make = 0,
		Break = 0x1,
		E0 = 0x2,
		E1 = 0x4
	}
}
