/*
 * Contract for a controller device that covers identity, capability counts, connection state,
 * input reads by index, vibration, update-loop selection and refresh. Implementations must also be
 * disposable.
 */
using System;
using Rewired;

internal interface IController : IDisposable
{
	InputSource Source
	{
		get;
	}

	int DeviceId
	{
		get;
	}

	string Name
	{
		get;
	}

	Guid InstanceGuid
	{
		get;
	}

	PidVid VendorProductId
	{
		get;
	}

	ushort HatCount
	{
		get;
	}

	ushort ButtonCount
	{
		get;
	}

	Guid ProductGuid
	{
		get;
	}

	int AxisCount
	{
		get;
	}

	int PovCount
	{
		get;
	}

	int MotorCount
	{
		get;
	}

	int ProductVersion
	{
		get;
	}

	bool IsConnected
	{
		get;
	}

	/// <summary>
	/// DeviceType and ExtensionInfo use Rewired types, which ties implementations to that library.
	/// </summary>
	global::Rewired.Platforms.Microsoft.WindowsGamingInput.WGIDeviceType DeviceType
	{
		get;
	}

	bool SupportsVibration
	{
		get;
	}

	global::Rewired.Controller.Extension ExtensionInfo
	{
		get;
	}

	void SetVibration(int motorIndex, float amount, bool stopOtherMotors);

	void StopVibration();

	bool GetButton(int p0);

	float GetAxisValue(int p0);

	int GetPovAngle(int p0);

	void Assign(IController p0);

	void SetUpdateLoop(UpdateLoopType p0);

	void Refresh();
}
