/*
 * Disposable controller contract that exposes read-only identity data (display name, unique id,
 * device and slot indices, vendor and product pair, instance GUID), its kind, force-feedback
 * support, extension info, attachment and report rate, plus methods to prepare, run and finish
 * updates, apply output, poll status, set rumble and release it.
 */
using System;
using System.Runtime.InteropServices;
using Rewired;

internal interface IControllerInstance : IDisposable
{
	string DisplayName
	{
		get;
	}

	string UniqueId
	{
		get;
	}

	int DeviceIndex
	{
		get;
	}

	int SlotIndex
	{
		get;
	}

	PidVid VendorProductId
	{
		get;
	}

	Guid InstanceGuid
	{
		get;
	}

	ControllerKind Kind
	{
		get;
	}

	bool HasForceFeedback
	{
		get;
	}

	Controller.Extension ExtensionInfo
	{
		get;
	}

	bool IsAttached
	{
		get;
	}

	int ReportRate
	{
		get;
	}

	void Update(UpdateLoopType updateLoop);

	void UpdateFinished();

	void PrepareUpdate();

	void ApplyOutput();

	bool PollStatus();

	void SetRumble(int motorIndex, float intensity, bool stopOtherMotors);

	void Release();
}
