/*
 * Tests small interop helpers. `ChannelBase` indexing, describing and buffer reset are checked
 * through a subclass, a `LayoutBlock` is read straight from unmanaged memory, and a keyboard event
 * is read from its native layout.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

public class SmallPartsTests
{
	private class TestChannel : ChannelBase
	{
		public TestChannel(SessionHeader header) : base(header, 7, DeviceState.Active)
		{
		}

		public string Run(IntPtr first, IntPtr second, ref RawMessageData data)
		{
			// Entries are numbered in dispatch order from `baseIndex`: the first pointer gets 10
			// and the second gets 11.
			Dispatch(first, 5);
			Dispatch(second, new Int32Pair { X = 1, Y = 2 });
			ResetBuffer<Int32Pair>(ref data);
			// The expected result is 11, then 11 + 3 = 14, then -1 for an unknown pointer. An
			// unknown entry is described by its hex address, 99 = 0x63.
			return ComputeIndex(second) + ";" + ComputeIndex(second, 3) + ";" + ComputeIndex(new IntPtr(99)) + ";"
				+ DescribeEntry(second) + ";" + FormatMessage(first, 9) + ";" + DescribeEntry(new IntPtr(99));
		}
	}

	[Fact]
	public void ChannelDispatchesDescribesAndResets()
	{
		var header = new SessionHeader { baseIndex = 10 };
		var data = new RawMessageData { Timestamp = 123 };
		string result = new TestChannel(header).Run(new IntPtr(0x20), new IntPtr(0x30), ref data);
		Assert.Equal("11;14;-1;entry 11 (0x30): 1, 2;[channel 7, Active] entry 10 (0x20): 5, 0 <- 9;entry 0x63: none", result);
		Assert.Equal(7, data.Kind);
		Assert.Equal(0, data.Timestamp);
		// `ResetBuffer` clears `Timestamp` and writes the channel id 7 into `Kind` and the device
		// state into `Data`.
		Assert.Equal(8, data.Flags);
		Assert.Equal(DeviceState.Active, data.Data);
	}

	[Fact]
	public void LayoutBlockReadFromNativeMemory()
	{
		// Sixteen bytes hold the four 4-byte ints, which map in order to `Capacity`, `Length`,
		// `Offset` and `Stride`.
		IntPtr memory = Marshal.AllocHGlobal(16);
		try
		{
			Marshal.Copy(new[] { 64, 48, 8, 12 }, 0, memory, 4);
			IDataLayout block = Marshal.PtrToStructure<LayoutBlock>(memory);
			Assert.Equal(new[] { 64, 48, 8, 12 }, new[] { block.Capacity, block.Length, block.Offset, block.Stride });
			// The default descriptor takes its `Offset` from the block's own offset of 8.
			Assert.Equal(4, block.DefaultDescriptor.Count);
			Assert.Equal(8, block.DefaultDescriptor.Offset);
			Assert.Equal("block at 8: 48 of 64 bytes, stride 12", block.ReadLabel());
		}
		finally
		{
			Marshal.FreeHGlobal(memory);
		}
	}

	[Fact]
	public void KeyboardEventReadsVirtualKeyFromNativeLayout()
	{
		IntPtr memory = Marshal.AllocHGlobal(Marshal.SizeOf<RawInputData2>());
		try
		{
			// RAWKEYBOARD: MakeCode, Flags, Reserved, VKey (ushort each), Message, ExtraInformation.
			Marshal.Copy(new short[] { 0x1E, 0, 0, 0x41, 0x100, 0, 0, 0 }, 0, memory, 8);
			// The keyboard fields are written at the start of the buffer, so `KeyboardData` sits
			// at offset zero. Message 0x100 is `WM_KEYDOWN`, which gives `KeyDown`.
			RawKeyboardData key = Marshal.PtrToStructure<RawInputData2>(memory).KeyboardData;
			Assert.Equal(0x41, key.VirtualKey);
			Assert.Equal(Rewired.Libraries.SharpDX.RawInput.KeyState.KeyDown, key.State);
		}
		finally
		{
			Marshal.FreeHGlobal(memory);
		}
	}
}
