using System;
using System.Collections.Generic;
using Rewired.Utils.Classes;

/// <summary>
/// Marks a member whose name must survive obfuscation because code outside calls it by name.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
internal sealed class CustomObfuscationAttribute : Attribute
{
    public bool rename = true;
}

/// <summary>
/// The native handle of one device of the gamepad API.
/// </summary>
internal struct DeviceId
{
    public readonly IntPtr Handle;

    public DeviceId(IntPtr handle)
    {
        Handle = handle;
    }
}

/// <summary>
/// One timed sample of an element's value.
/// </summary>
internal class ModelData
{
    public float value;

    public double timestamp;
}

/// <summary>
/// Input events handed from the thread that reads a device to the thread that applies them.
/// </summary>
internal class DualThreadLowLevelInputEventQueue
{
    private readonly Queue<LowLevelInputEvent> queue = new Queue<LowLevelInputEvent>();

    public void Enqueue(LowLevelInputEvent inputEvent)
    {
        lock (queue) queue.Enqueue(inputEvent);
    }

    public bool TryDequeue(out LowLevelInputEvent inputEvent)
    {
        lock (queue) return queue.TryDequeue(out inputEvent);
    }

    public void Clear()
    {
        lock (queue) queue.Clear();
    }
}

/// <summary>
/// Entries of a session keyed by their native handle, in the order they were first dispatched to,
/// with the last value each one got. Entry n has the index baseIndex + n.
/// </summary>
internal class SessionHeader
{
    public int baseIndex;

    public readonly List<IntPtr> handles = new List<IntPtr>();

    public readonly Dictionary<IntPtr, Int32Pair> values = new Dictionary<IntPtr, Int32Pair>();
}

internal enum DeviceState
{
    Inactive,
    Active
}

/// <summary>
/// A block of memory laid out as equal elements; what LayoutBlock offers.
/// </summary>
internal interface IDataLayout
{
    int Capacity { get; }

    int Length { get; }

    int Offset { get; }

    int Stride { get; }

    LayoutDescriptor DefaultDescriptor { get; }

    string ReadLabel();
}

internal static class NativeInterop
{
    internal struct NativeHandle
    {
        public IntPtr Value;
    }

    internal struct DeviceInfoBlock
    {
        public int ReportSize;
    }
}

internal class ButtonLoopSet
{
}

internal enum ReportSource
{
    Input,
    Feature
}

internal enum Identifier
{
    None
}

internal enum DeviceCode
{
    None
}

[Flags]
internal enum DeviceFlags
{
    None = 0
}

internal struct HidUsage
{
}

internal struct RawHidData
{
}

internal struct RawMouseData
{
}

internal struct JoystickSnapshot
{
}

internal struct PackedHeader
{
}

internal struct DeviceInfo
{
}

internal struct ResourceLayout
{
}

internal class OutputReport
{
}
