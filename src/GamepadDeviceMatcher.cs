/// <summary>
/// Tells the joystick manager which devices the gamepad API handles, so that it leaves them out.
/// </summary>
internal class GamepadDeviceMatcher : IDeviceMatcher
{
	public GamepadApi Api
	{
		get { return GamepadApi.WindowsGamingInput; }
	}

	public bool Matches(string productName, string devicePath, string instanceId, Rewired.PidVid pidVid)
	{
		return GamepadDevice.IsDeviceMatch(pidVid.vendorId, pidVid.productId);
	}
}
