using System;
using Rewired.Utils;
using UnityEngine;

/// <summary>
/// Derived channels reach native entries only through these protected helpers, each keyed by the
/// entry handle.
/// </summary>
internal abstract class ChannelBase
{
    private SessionHeader _header;

    private int _channelId;

    private DeviceState _state;

    /// <summary>
    /// The setters here are private, so derived channels cannot replace the header, id or state.
    /// </summary>
    private SessionHeader Header
    {
		get { return _header; }
        set { _header = value; }
	}

    private int ChannelId
    {
		get { return _channelId; }
        set { _channelId = value; }
	}

    private DeviceState State
    {
		get { return _state; }
        set { _state = value; }
	}

    internal ChannelBase(SessionHeader header, int channelId, DeviceState state)
    {
        Header = header;
        ChannelId = channelId;
        State = state;
    }

    /// <summary>
    /// The entry's index in the session, or -1 when nothing was dispatched to the handle.
    /// </summary>
    protected int ComputeIndex(IntPtr handle)
    {
        int position = Header.handles.IndexOf(handle);
        return position < 0 ? -1 : Header.baseIndex + position;
    }

    /// <summary>
    /// The index of the element value places after the entry's first, or -1 for an unknown handle.
    /// </summary>
    protected int ComputeIndex(IntPtr handle, int value)
    {
        int index = ComputeIndex(handle);
        return index < 0 ? -1 : index + value;
    }

    protected void Dispatch(IntPtr handle, int value)
    {
        Dispatch(handle, new Int32Pair { X = value });
    }

    protected string DescribeEntry(IntPtr handle)
    {
        Int32Pair value;
        if (!Header.values.TryGetValue(handle, out value))
        {
            return "entry 0x" + handle.ToString("x") + ": none";
        }
        return "entry " + ComputeIndex(handle) + " (0x" + handle.ToString("x") + "): " + value.X + ", " + value.Y;
    }

    protected string FormatMessage(IntPtr handle)
    {
        return "[channel " + ChannelId + ", " + State + "] " + DescribeEntry(handle);
    }

    protected string FormatMessage(IntPtr handle, int value)
    {
        return FormatMessage(handle) + " <- " + value;
    }

    /// <summary>
    /// Adds the handle's entry on its first dispatch, then keeps the last value it was sent.
    /// </summary>
    protected void Dispatch(IntPtr handle, Int32Pair value)
    {
        if (!Header.values.ContainsKey(handle))
        {
            Header.handles.Add(handle);
        }
        Header.values[handle] = value;
    }

    /// <summary>
    /// The struct constraint limits T to non-nullable value types.
    /// </summary>
    internal void ResetBuffer<T>(ref RawMessageData data) where T : struct
    {
        data = new RawMessageData
        {
            Kind = ChannelId,
            Flags = System.Runtime.InteropServices.Marshal.SizeOf<T>(),
            Data = State
        };
    }
}
