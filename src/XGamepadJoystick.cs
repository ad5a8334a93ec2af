/*
 * Finds gamepads through the native gamepad layer, tracks them as they come and go, and describes
 * each one. ScanForDevices registers the native callbacks once, lists the attached gamepads and
 * raises Connected for each; the callbacks then raise Connected and Disconnected until ResetState
 * clears them. UpdateDeviceList rebuilds the shared array of accepted id pairs that
 * MatchesController checks, so IsDeviceMatch rebuilds it before testing. Devices are light
 * wrappers compared by native handle, and ControllerInfo queries the native description on each
 * read.
 */
using System;
using System.Collections.Generic;
using Rewired.Utils.Attributes;

abstract class InputDeviceBase : DisposableBase
{
    protected InputDeviceBase(DeviceId deviceId) : base(deviceId)
    {
    }
}

class GamepadDevice : InputDeviceBase
{
    /// <summary>
    /// Set once the callbacks are registered, so repeated ScanForDevices calls neither register
    /// again nor announce the gamepads twice.
    /// </summary>
    static bool s_initialized;
    /// <summary>
    /// Holds the id pairs that passed IsKnownDevice on the last UpdateDeviceList; it is null before
    /// the first call and after ResetState.
    /// </summary>
    static Rewired.PidVid[] s_vendorsAccepted;

    public static event Action<GamepadDevice> Connected;
    public static event Action<GamepadDevice> Disconnected;

    /// <summary>
    /// Registers the callbacks and reports the gamepads attached, once; from then on the callbacks
    /// report the gamepads that come and go, until ResetState.
    /// </summary>
    public static void ScanForDevices()
    {
        if (s_initialized) return;
        GamepadNative.SetCallbacks(OnGamepadConnection, OnGamepadState);
        s_initialized = true;
        var devices = new List<GamepadDevice>();
        UpdateDeviceList(devices);
        foreach (GamepadDevice device in devices)
        {
            Connected?.Invoke(device);
        }
    }

    public static void ResetState()
    {
        // Clears the callbacks and the flag, so the next ScanForDevices registers again and
        // reports every attached gamepad anew.
        GamepadNative.SetCallbacks(null, null);
        s_initialized = false;
        s_vendorsAccepted = null;
    }

    /// <summary>
    /// Fills devices with the gamepads attached, and remembers the ids of those this API handles.
    /// </summary>
    public static void UpdateDeviceList(List<GamepadDevice> devices)
    {
        // The caller's list is emptied and refilled, and the accepted array is replaced as a
        // whole, so gamepads gone since the last call drop out of it.
        devices.Clear();
        var accepted = new List<Rewired.PidVid>();
        foreach (GamepadHandle handle in GamepadNative.GetGamepads())
        {
            var device = new GamepadDevice(new DeviceId(handle.Value));
            devices.Add(device);
            ControllerInfo info = ControllerInfo.Wrap(device);
            Rewired.PidVid ids;
            // Every gamepad is added to devices, but its id pair is accepted only with nonzero ids
            // and a joystick or gamepad usage.
            if (info.TryGetDeviceIds(out ids) && IsKnownDevice(ids.vendorId, ids.productId, info.UsagePage, info.UsageId))
            {
                accepted.Add(ids);
            }
        }
        s_vendorsAccepted = accepted.ToArray();
    }

    public static bool IsDeviceMatch(UInt16 vendorId, UInt16 productId)
    {
        var devices = new List<GamepadDevice>();
        UpdateDeviceList(devices);
        foreach (GamepadDevice device in devices)
        {
            if (MatchesController(vendorId, productId, ControllerInfo.Wrap(device))) return true;
        }
        return false;
    }

    static bool MatchesController(UInt16 vendorId, UInt16 productId, ControllerInfo controller)
    {
        // The ids must match and the pair must be in the accepted array; a connected vendor
        // 0x1234, product 0x0001 device on usage page 0x0C matches its own ids but fails the array
        // check.
        return controller.IsConnected && controller.VendorId == vendorId && controller.ProductId == productId
            && Array.IndexOf(s_vendorsAccepted, new Rewired.PidVid(vendorId, productId)) >= 0;
    }

    /// <summary>
    /// A device with both ids whose top-level usage is a joystick or a gamepad (Generic Desktop
    /// page 0x01, usage 0x04 or 0x05).
    /// </summary>
    static bool IsKnownDevice(UInt16 vendorId, UInt16 productId, UInt16 usagePage, UInt16 usageId)
    {
        return vendorId != 0 && productId != 0 && usagePage == 0x01 && (usageId == 0x04 || usageId == 0x05);
    }

    [MonoPInvokeCallback(typeof(GamepadNative.GamepadStateCallback))]
    static void OnGamepadState(GamepadHandle handle)
    {
        // A state callback raises only Disconnected, and only once the handle no longer reports
        // connected.
        if (!GamepadNative.IsConnected(handle))
        {
            Disconnected?.Invoke(new GamepadDevice(new DeviceId(handle.Value)));
        }
    }

    [MonoPInvokeCallback(typeof(GamepadNative.GamepadConnectionCallback))]
    static void OnGamepadConnection(GamepadHandle handle)
    {
        // Each event carries a new wrapper, but equality by handle lets subscribers match it to
        // devices they already hold.
        Connected?.Invoke(new GamepadDevice(new DeviceId(handle.Value)));
    }

    public GamepadDevice(DeviceId deviceId) : base(deviceId)
    {
    }

    /// <summary>
    /// The motors' levels, from 0 to 1.
    /// </summary>
    public AxisValues CurrentAxes
    {
        set
        {
            // Write-only: each assignment goes straight to the native layer and nothing is stored.
            GamepadNative.SetVibration(new GamepadHandle { Value = NativeHandle }, value);
        }
    }

    public GamepadState ReadState()
    {
        return GamepadNative.GetReading(new GamepadHandle { Value = NativeHandle });
    }

    public override Boolean Equals(Object obj)
    {
        return Equals(obj as GamepadDevice);
    }

    public override Int32 GetHashCode()
    {
        // Hash and equality use only the native handle, so wrappers of one gamepad collapse to a
        // single key in sets and dictionaries.
        return NativeHandle.GetHashCode();
    }

    public bool Equals(GamepadDevice other)
    {
        return !ReferenceEquals(other, null) && NativeHandle == other.NativeHandle;
    }

    public static bool operator ==(GamepadDevice d1, GamepadDevice d2)
    {
        // Two nulls are equal by reference, and a null left side with a non-null right is unequal
        // without calling Equals.
        return ReferenceEquals(d1, d2) || (!ReferenceEquals(d1, null) && d1.Equals(d2));
    }

    public static bool operator !=(GamepadDevice d1, GamepadDevice d2)
    {
        return !(d1 == d2);
    }
}

class ControllerInfo : InputDeviceBase, IConnectable
{
    public static ControllerInfo Wrap(InputDeviceBase device)
    {
        return new ControllerInfo(new DeviceId(device.NativeHandle));
    }

    public ControllerInfo(DeviceId deviceId) : base(deviceId)
    {
    }

    GamepadHandle Handle { get { return new GamepadHandle { Value = NativeHandle }; } }

    GamepadNative.Description Description
    {
        get
        {
            GamepadNative.Description description;
            // Each property read below runs this query again; TryGetDeviceIds copies the result
            // once so both ids come from one query.
            GamepadNative.GetDescription(Handle, out description);
            return description;
        }
    }

    public bool IsConnected { get { return GamepadNative.IsConnected(Handle); } }

    public Int32 VendorId { get { return Description.VendorId; } }

    public Int32 ProductId { get { return Description.ProductId; } }

    public UInt16 UsagePage { get { return Description.UsagePage; } }

    public UInt16 UsageId { get { return Description.UsageId; } }

    public Int32 InstanceId { get { return (Int32)NativeHandle; } }

    public String ProductName { get { return Description.Name; } }

    public String SerialNumber { get { return Description.Serial; } }

    public bool TryGetDeviceIds(out Rewired.PidVid ids)
    {
        GamepadNative.Description description = Description;
        // Both ids must be nonzero for true; otherwise ids is left at its default and false is
        // returned.
        if (description.VendorId != 0 && description.ProductId != 0)
        {
            ids = new Rewired.PidVid(description.VendorId, description.ProductId);
            return true;
        }
        ids = default(Rewired.PidVid);
        return false;
    }
}
