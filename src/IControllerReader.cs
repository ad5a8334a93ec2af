/*
 * Read-only input view of a controller, with device id, counts, source, enabled state and indexed
 * button, axis and POV reads.
 */
using System;
using Rewired;
using global::Rewired.Platforms.Microsoft.WindowsGamingInput;

internal interface IControllerReader : IDisposable, IControllerInstance
{
	int DeviceId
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

	InputSource Source
	{
		get;
	}

	bool IsEnabled
	{
		get;
	}

	float GetAxisValue(int p0);

	bool GetButton(int p0);

	int GetPovAngle(int p0);
}
