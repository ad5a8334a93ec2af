using System;

namespace Rewired.Libraries.SharpDX.XInput
{
	internal enum DeviceType : byte
	{
		Gamepad = 1
	}

	[Flags]
	internal enum ControllerFeatures : short
	{
		None = 0
	}
}
