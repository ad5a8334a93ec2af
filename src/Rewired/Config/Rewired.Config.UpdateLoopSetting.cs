using System;

namespace Rewired.Config
{
	/// <summary>
	/// The update loops a device is polled in; bit n stands for UpdateLoopType n.
	/// </summary>
	[Flags]
	internal enum UpdateLoopSetting
	{
		None = 0,
		Update = 1,
		FixedUpdate = 2,
		OnGUI = 4
	}
}
