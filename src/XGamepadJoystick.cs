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
    static bool s_initialized;
    static Rewired.PidVid[] s_vendorsAccepted;

    public static event Action<GamepadDevice> Connected;
    public static event Action<GamepadDevice> Disconnected;

    public static void ScanForDevices()
    {
    }

    public static void ResetState()
    {
    }

    public static void UpdateDeviceList(List<GamepadDevice> devices)
    {
    }

    public static bool IsDeviceMatch(UInt16 vendorId, UInt16 productId)
    {
        return false;
    }

    static bool MatchesController(UInt16 vendorId, UInt16 productId, ControllerInfo controller)
    {
        return false;
    }

    static bool IsKnownDevice(UInt16 vendorId, UInt16 productId, UInt16 usagePage, UInt16 usageId)
    {
        return false;
    }

    /// <summary>
    /// Native code calls these methods back. Under AOT builds, this attribute is what lets a static
    /// method be passed to native code, so keep both the attribute and the static modifier.
    /// </summary>
    [MonoPInvokeCallback(typeof(GamepadNative.GamepadStateCallback))]
    static void OnGamepadState(GamepadHandle handle)
    {
    }

    [MonoPInvokeCallback(typeof(GamepadNative.GamepadConnectionCallback))]
    static void OnGamepadConnection(GamepadHandle handle)
    {
    }

    public GamepadDevice(DeviceId deviceId) : base(deviceId)
    {
    }

    public AxisValues CurrentAxes
    {
        set
        {
        }
    }

    public GamepadState ReadState()
    {
        return default(GamepadState);
    }

    /// <summary>
    /// Equals and GetHashCode must agree: devices that compare equal need equal hash codes.
    /// </summary>
    public override Boolean Equals(Object obj)
    {
        return false;
    }

    public override Int32 GetHashCode()
    {
        return 0;
    }

    public bool Equals(GamepadDevice other)
    {
        return false;
    }

    /// <summary>
    /// == is overloaded, so null checks inside these operators and Equals need ReferenceEquals to
    /// avoid calling back into the operator.
    /// </summary>
    public static bool operator ==(GamepadDevice d1, GamepadDevice d2)
    {
        return false;
    }

    public static bool operator !=(GamepadDevice d1, GamepadDevice d2)
    {
        return false;
    }
}

class ControllerInfo : InputDeviceBase, IConnectable
{
    public static ControllerInfo Wrap(InputDeviceBase device)
    {
        return null;
    }

    public ControllerInfo(DeviceId deviceId) : base(deviceId)
    {
    }

    public bool IsConnected { get { return false; } }

    public Int32 VendorId { get { return 0; } }

    public Int32 ProductId { get { return 0; } }

    public UInt16 UsagePage { get { return 0; } }

    public UInt16 UsageId { get { return 0; } }

    public Int32 InstanceId { get { return 0; } }

    public String ProductName { get { return null; } }

    public String SerialNumber { get { return null; } }

    public bool TryGetDeviceIds(out Rewired.PidVid ids)
    {
        // C# requires the out value to be set on every path, so it gets the default before
        // returning false.
        ids = default(Rewired.PidVid);
        return false;
    }
}
