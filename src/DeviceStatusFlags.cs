/*
 * Combinable bit flags in three bands: 0x1 to 0x8 for status, 0x100 to 0x8000 for force-feedback
 * traits, and 0x10000 to 0x40000 for further markers, leaving 0x10 to 0x80 unused.
 */
using System;

[Flags]
internal enum DeviceStatusFlags
{
	Attached = 0x1,
	PolledDevice = 0x2,
	Emulated = 0x4,
	PolledDataFormat = 0x8,
	ForceFeedback = 0x100,
	ForwardFeedbackAttack = 0x200,
	ForceFeedbackDate = 0x400,
	Saturation = 0x800,
	PositiveNegativeCoeeficients = 0x1000,
	PositiveNegativeSaturation = 0x2000,
	DeadBand = 0x4000,
	StartDelay = 0x8000,
	Alias = 0x10000,
	Phantom = 0x20000,
	Hidden = 0x40000
}
