/*
 * Disposable contract over a low-level device that exposes its native handle, activity and polling
 * state, names and paths, and button and axis layouts and counts, along with methods to configure
 * access, reset, send output and feature reports, and read reports, text, lines and descriptors.
 */
using System;
using PacketHeader = NativeMethods2.PacketHeader;
using NativeHandle = NativeInterop.NativeHandle;

internal interface IRawDeviceSource : IDisposable
{
	nint DeviceHandle
	{
		get;
	}

	bool IsActive
	{
		get;
	}

	bool IsPolled
	{
		get;
	}

	PackedHeader Capabilities
	{
		get;
	}

	DeviceInfo State
	{
		get;
	}

	string DeviceName
	{
		get;
	}

	bool IsEnabled
	{
		// IsEnabled is the only property in this interface that callers can also set.
		get;
		set;
	}

	/// <summary>
	/// Read and write access, their overlapped modes and the sharing mode are passed together in
	/// one call, and the bool result tells whether configuration succeeded.
	/// </summary>
	bool TryConfigure(bool readAccess, OverlappedMode readMode, bool writeAccess, OverlappedMode writeMode, SharingMode sharingMode);

	void Reset();

	bool SendReport(OutputReport report, int length);

	/// <summary>
	/// reportId is 0 when omitted, and the bytes come back through the out parameter.
	/// </summary>
	bool TryReadReport(out byte[] data, int length, byte reportId = 0);

	/// <summary>
	/// Each reader comes in two forms: one returns a string, and the other fills a byte array and
	/// returns a bool.
	/// </summary>
	string ReadText();

	bool ReadText(out byte[] data);

	string ReadLine();

	bool ReadLine(out byte[] data);

	string ReadDescriptor();

	bool ReadDescriptor(out byte[] data);

	bool SendFeatureReport(NativeHandle handle, int length);

	PacketHeader[] Buttons
	{
		get;
	}

	ResourceLayout[] Axes
	{
		get;
	}

	string ProductName
	{
		get;
	}

	string InstancePath
	{
		get;
	}

	int ButtonCount
	{
		get;
	}

	int AxisCount
	{
		get;
	}

	bool HasForceFeedback
	{
		get;
	}

	string HardwarePath
	{
		get;
	}

	bool IsVirtual
	{
		get;
	}
}
