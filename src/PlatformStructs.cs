/*
 * Defines fixed-layout structs passed to and from the native gamepad layer for motor levels and
 * gamepad readings. It also defines a base class that holds a device id, records whether the
 * native side reports that device as connected, and clears the id on disposal.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The sequential layout with Size 32 holds exactly the four 8-byte doubles in declaration order,
/// with no room left over.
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
        return string.Format("Axis1: {0}, Axis2: {1}, Axis3: {2}, Axis4: {3}", Axis1, Axis2, Axis3, Axis4);
    }
}

/// <summary>
/// Fields sit in declaration order and the whole struct is pinned at 64 bytes, so changing a
/// field's type or order changes what each native reading maps onto.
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
        return string.Format("Buttons: {0}, LeftStick: ({1}, {2}), RightStick: ({3}, {4}), LeftTrigger: {5}, RightTrigger: {6}, Timestamp: {7}",
            Buttons, LeftStickX, LeftStickY, RightStickX, RightStickY, LeftTrigger, RightTrigger, Timestamp);
    }
}

abstract class DisposableBase : IDisposable, IDeviceStatus
{
    protected DeviceId deviceId;
    bool ready;

    public bool IsReady { get => ready; }
    public IntPtr NativeHandle => deviceId.Handle;

    public virtual void Refresh() { ready = GamepadNative.IsConnected(new GamepadHandle { Value = deviceId.Handle }); }

    public virtual void Dispose()
    {
        // A zero handle means there is nothing to release, so disposal is skipped.
        if (deviceId.Handle == IntPtr.Zero) return;
        SetDisposing(true);
        ReleaseResources();
    }

    protected virtual void ReleaseResources() { deviceId = default(DeviceId); }

    protected virtual void SetDisposing(bool disposing)
    {
        ready = !disposing;
    }

    protected DisposableBase(DeviceId deviceId)
    {
        this.deviceId = deviceId;
        // Refresh is virtual, so an override runs here before the derived constructor's body does.
        Refresh();
    }
}
