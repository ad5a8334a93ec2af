namespace Rewired.Platforms
{
	/// <summary>
	/// The operating system a set of native entry points is for.
	/// </summary>
	internal enum Platform
	{
		Windows,
		Linux
	}

	/// <summary>
	/// A joystick's position axes and sliders, in the order the device reports them.
	/// </summary>
	internal enum DirectInputAxis
	{
		X,
		Y,
		Z,
		RotationX,
		RotationY,
		RotationZ,
		Slider0,
		Slider1
	}
}
