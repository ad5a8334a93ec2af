using System;
using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout means field order sets the byte offsets. Four 8-byte doubles fill the fixed 32
/// bytes exactly.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8, Size = 32)]
struct AxisValues
{
    public Double Axis1;

    public Double Axis2;

    public Double Axis3;

    public Double Axis4;

    public override string ToString()
    {
        return null;
    }
}

/// <summary>
/// Six doubles and the ulong take 56 of the fixed 64 bytes, so Buttons and its padding fill the
/// first 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8, Size = 64)]
struct GamepadState
{
    public Rewired.Platforms.Microsoft.WindowsGamingInput.GamepadButtons Buttons;

    public Double LeftStickX;

    public Double LeftStickY;

    public Double RightStickX;

    public Double RightStickY;

    public Double LeftTrigger;

    public Double RightTrigger;

    public ulong Timestamp;

    public override string ToString()
    {
        return null;
    }
}

abstract class DisposableBase : IDisposable, IDeviceStatus
{
    protected DeviceId deviceOptions;
    bool ready;

    public bool IsReady { get => false; }
    public IntPtr NativeHandle => IntPtr.Zero;

    public virtual void Refresh() { }

    public virtual void Dispose() { }

    protected virtual void ReleaseResources() { }

    protected virtual void SetDisposing(bool disposing)
    {
    }

    protected DisposableBase(DeviceId deviceId)
    {
    }
}
