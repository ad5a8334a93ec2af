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
		get { return null; }
        set { }
	}

    private int ChannelId
    {
		get { return 0; }
        set { }
	}

    private DeviceState State
    {
		get
        {
            DeviceState state;
            state = default(DeviceState);
            return state;
        }
        set { }
	}

    internal ChannelBase(SessionHeader header, int channelId, DeviceState state)
    {
    }

    protected int ComputeIndex(IntPtr handle)
    {
        return 0;
    }

    protected int ComputeIndex(IntPtr handle, int value)
    {
        return 0;
    }

    protected void Dispatch(IntPtr handle, int value)
    {
    }

    protected string DescribeEntry(IntPtr handle)
    {
        return null;
    }

    protected string FormatMessage(IntPtr handle)
    {
        return null;
    }

    protected string FormatMessage(IntPtr handle, int value)
    {
        return null;
    }

    protected void Dispatch(IntPtr handle, Int32Pair value)
    {
    }

    /// <summary>
    /// The struct constraint limits T to non-nullable value types.
    /// </summary>
    internal void ResetBuffer<T>(ref RawMessageData data) where T : struct
    {
    }
}
