// Stand-in for the native gamepad API behind GamepadDevice: it holds the gamepads that a test or
// the example attaches, each with its ids, usage, name, serial, reading and motors. It calls the
// connection callback it was given when a gamepad comes, and the state callback when one goes or
// its reading changes.
using System;
using System.Collections.Generic;
using System.Linq;

internal struct GamepadHandle
{
	public IntPtr Value;
}

internal static class GamepadNative
{
	public delegate void GamepadStateCallback(GamepadHandle handle);

	public delegate void GamepadConnectionCallback(GamepadHandle handle);

	public struct Description
	{
		public ushort VendorId;

		public ushort ProductId;

		public ushort UsagePage;

		public ushort UsageId;

		public string Name;

		public string Serial;
	}

	private class Pad
	{
		public Description description;

		public GamepadState reading;

		public AxisValues vibration;

		public bool connected;
	}

	private static readonly Dictionary<IntPtr, Pad> pads = new Dictionary<IntPtr, Pad>();

	private static long nextHandle;

	private static GamepadConnectionCallback connectionCallback;

	private static GamepadStateCallback stateCallback;

	public static void SetCallbacks(GamepadConnectionCallback connection, GamepadStateCallback state)
	{
		connectionCallback = connection;
		stateCallback = state;
	}

	public static GamepadHandle[] GetGamepads()
	{
		return pads.Where(p => p.Value.connected).Select(p => new GamepadHandle { Value = p.Key }).ToArray();
	}

	public static bool IsConnected(GamepadHandle handle)
	{
		Pad pad;
		return pads.TryGetValue(handle.Value, out pad) && pad.connected;
	}

	public static bool GetDescription(GamepadHandle handle, out Description description)
	{
		Pad pad;
		bool found = pads.TryGetValue(handle.Value, out pad);
		description = found ? pad.description : default(Description);
		return found;
	}

	public static GamepadState GetReading(GamepadHandle handle)
	{
		Pad pad;
		return pads.TryGetValue(handle.Value, out pad) ? pad.reading : default(GamepadState);
	}

	public static void SetVibration(GamepadHandle handle, AxisValues vibration)
	{
		Pad pad;
		if (pads.TryGetValue(handle.Value, out pad)) pad.vibration = vibration;
	}

	// What a test or the example does to the gamepads:

	public static GamepadHandle Attach(Description description)
	{
		var handle = new GamepadHandle { Value = new IntPtr(++nextHandle) };
		pads[handle.Value] = new Pad { description = description, connected = true };
		if (connectionCallback != null) connectionCallback(handle);
		return handle;
	}

	public static void Detach(GamepadHandle handle)
	{
		pads[handle.Value].connected = false;
		if (stateCallback != null) stateCallback(handle);
		pads.Remove(handle.Value);
	}

	public static void SetReading(GamepadHandle handle, GamepadState reading)
	{
		pads[handle.Value].reading = reading;
		if (stateCallback != null) stateCallback(handle);
	}

	public static AxisValues GetVibration(GamepadHandle handle)
	{
		return pads[handle.Value].vibration;
	}
}
