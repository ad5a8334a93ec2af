// Stand-in for the operating system's game-controller API that JoystickInputManager enumerates,
// opens, polls, reads buffered events from and sends force feedback to. It holds the controllers
// that a test or the example attaches, each showing the axis, button and hat values set on it.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One element's change, as the device reports it: a button is 1 or 0, a hat its angle in
/// hundredths of a degree or -1.
/// </summary>
internal struct LowLevelInputEvent
{
	public JoystickElementType type;

	public int index;

	public float value;

	public double timestamp;
}

/// <summary>
/// An attached game controller as enumeration describes it, with the values it shows now.
/// </summary>
internal class DeviceRecord
{
	public Guid InstanceGuid;

	public Guid ProductGuid;

	public long SystemId;

	public string ProductName;

	public string HidProductString;

	public string DevicePath;

	public int VendorId;

	public int ProductId;

	public Rewired.Libraries.SharpDX.DirectInput.DeviceType Type = Rewired.Libraries.SharpDX.DirectInput.DeviceType.Joystick;

	public bool HasForceFeedback;

	public float[] Axes = new float[0];

	public bool[] Buttons = new bool[0];

	public int[] Hats = new int[0];

	/// <summary>
	/// The force last sent to each motor.
	/// </summary>
	public float[] Forces = new float[2];

	public bool IsAttached;
}

internal class DeviceEnumerator
{
	private static readonly List<DeviceRecord> attached = new List<DeviceRecord>();

	private static long nextSystemId;

	public static void Attach(DeviceRecord record)
	{
		if (record.InstanceGuid == Guid.Empty) record.InstanceGuid = Guid.NewGuid();
		record.SystemId = ++nextSystemId;
		record.IsAttached = true;
		attached.Add(record);
	}

	public static void Detach(DeviceRecord record)
	{
		record.IsAttached = false;
		attached.Remove(record);
	}

	public IList<DeviceRecord> GetDevices(DeviceEnumerationFlags flags)
	{
		return attached.Where(r => r.IsAttached || (flags & DeviceEnumerationFlags.AttachedOnly) == 0).ToList();
	}

	public ObjectStore Open(Guid instanceGuid)
	{
		DeviceRecord record = attached.Find(r => r.InstanceGuid == instanceGuid);
		return record == null ? null : new ObjectStore(record);
	}
}

/// <summary>
/// An opened controller. Its buffered data is every element that changed since the last read (all
/// of them on the first read).
/// </summary>
internal class ObjectStore
{
	public readonly DeviceRecord Info;

	private bool acquired;

	private float[] lastAxes;

	private bool[] lastButtons;

	private int[] lastHats;

	public ObjectStore(DeviceRecord info)
	{
		Info = info;
	}

	public void SetCooperativeLevel(IntPtr windowHandle, CooperativeLevel level)
	{
	}

	public void Acquire()
	{
		acquired = Info.IsAttached;
	}

	public void Unacquire()
	{
		acquired = false;
	}

	/// <summary>
	/// False when the device is not acquired or has gone.
	/// </summary>
	public bool Poll()
	{
		return acquired && Info.IsAttached;
	}

	public LowLevelInputEvent[] GetBufferedData()
	{
		var events = new List<LowLevelInputEvent>();
		if (!Poll()) return events.ToArray();
		for (int i = 0; i < Info.Axes.Length; i++)
			if (lastAxes == null || lastAxes[i] != Info.Axes[i]) events.Add(new LowLevelInputEvent { type = JoystickElementType.Axis, index = i, value = Info.Axes[i] });
		for (int i = 0; i < Info.Buttons.Length; i++)
			if (lastButtons == null || lastButtons[i] != Info.Buttons[i]) events.Add(new LowLevelInputEvent { type = JoystickElementType.Button, index = i, value = Info.Buttons[i] ? 1f : 0f });
		for (int i = 0; i < Info.Hats.Length; i++)
			if (lastHats == null || lastHats[i] != Info.Hats[i]) events.Add(new LowLevelInputEvent { type = JoystickElementType.Hat, index = i, value = Info.Hats[i] });
		lastAxes = (float[])Info.Axes.Clone();
		lastButtons = (bool[])Info.Buttons.Clone();
		lastHats = (int[])Info.Hats.Clone();
		return events.ToArray();
	}

	public void SendForceFeedback(int motorIndex, float amount)
	{
		if (acquired && Info.HasForceFeedback && motorIndex < Info.Forces.Length) Info.Forces[motorIndex] = amount;
	}

	public void StopForceFeedback()
	{
		if (acquired && Info.HasForceFeedback) Array.Clear(Info.Forces, 0, Info.Forces.Length);
	}
}

/// <summary>
/// The HID product string of a device path, which names a controller better than enumeration.
/// </summary>
internal class HidInputProvider
{
	public string GetProductString(string devicePath)
	{
		DeviceRecord record = new DeviceEnumerator().GetDevices(DeviceEnumerationFlags.AttachedOnly).FirstOrDefault(r => r.DevicePath == devicePath);
		return record == null ? null : record.HidProductString;
	}
}
