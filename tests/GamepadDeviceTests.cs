using System;
using System.Collections.Generic;
using Rewired.Platforms.Microsoft.WindowsGamingInput;
using Xunit;

public class GamepadDeviceTests : IDisposable
{
	private readonly List<GamepadHandle> attached = new List<GamepadHandle>();

	private GamepadHandle Attach(ushort vendorId, ushort productId, ushort usageId = 5)
	{
		GamepadHandle handle = GamepadNative.Attach(new GamepadNative.Description { VendorId = vendorId, ProductId = productId, UsagePage = 1, UsageId = usageId, Name = "Pad", Serial = "S1" });
		attached.Add(handle);
		return handle;
	}

	public void Dispose()
	{
		foreach (GamepadHandle handle in attached)
		{
			if (GamepadNative.IsConnected(handle)) GamepadNative.Detach(handle);
		}
		GamepadDevice.ResetState();
	}

	[Fact]
	public void GamepadsComeGoAndReport()
	{
		var connected = new List<GamepadDevice>();
		var disconnected = new List<GamepadDevice>();
		Action<GamepadDevice> onConnected = connected.Add;
		Action<GamepadDevice> onDisconnected = disconnected.Add;
		GamepadDevice.Connected += onConnected;
		GamepadDevice.Disconnected += onDisconnected;
		try
		{
			GamepadHandle first = Attach(0x045E, 0x02FF);
			GamepadNative.SetReading(first, new GamepadState { Buttons = GamepadButtons.A, LeftStickX = 0.5 });
			GamepadDevice.ScanForDevices();
			GamepadDevice.ScanForDevices();
			Assert.Single(connected);
			GamepadHandle second = Attach(0x054C, 0x09CC);
			Assert.Equal(2, connected.Count);

			GamepadState reading = connected[0].ReadState();
			Assert.Equal(GamepadButtons.A, reading.Buttons);
			Assert.Equal(0.5, reading.LeftStickX);
			Assert.Contains("LeftStick: (0.5, 0)", reading.ToString());
			connected[1].CurrentAxes = new AxisValues { Axis1 = 1, Axis3 = 0.25 };
			Assert.Equal(0.25, GamepadNative.GetVibration(second).Axis3);
			Assert.Equal("Axis1: 1, Axis2: 0, Axis3: 0.25, Axis4: 0", GamepadNative.GetVibration(second).ToString());

			ControllerInfo info = ControllerInfo.Wrap(connected[1]);
			Assert.True(info.IsConnected);
			Assert.Equal(0x054C, info.VendorId);
			Assert.Equal("S1", info.SerialNumber);

			GamepadNative.Detach(first);
			Assert.Single(disconnected);
			Assert.True(disconnected[0] == connected[0]);
			var devices = new List<GamepadDevice>();
			GamepadDevice.UpdateDeviceList(devices);
			Assert.Equal(new[] { connected[1] }, devices);
		}
		finally
		{
			GamepadDevice.Connected -= onConnected;
			GamepadDevice.Disconnected -= onDisconnected;
		}
	}

	[Fact]
	public void MatchesOnlyAttachedGamepadsOfThisApi()
	{
		GamepadHandle pad = Attach(0x045E, 0x02FF);
		Attach(0x1234, 0x0001, usageId: 0x08);
		Assert.True(GamepadDevice.IsDeviceMatch(0x045E, 0x02FF));
		Assert.False(GamepadDevice.IsDeviceMatch(0x045E, 0x0001));
		Assert.False(GamepadDevice.IsDeviceMatch(0x1234, 0x0001));
		Assert.True(new GamepadDeviceMatcher().Matches("Pad", "", "", new Rewired.PidVid(0x045E, 0x02FF)));
		GamepadNative.Detach(pad);
		Assert.False(GamepadDevice.IsDeviceMatch(0x045E, 0x02FF));
	}

	[Fact]
	public void EqualityFollowsTheNativeDeviceUntilDisposed()
	{
		GamepadHandle handle = Attach(0x045E, 0x02FF);
		var device = new GamepadDevice(new DeviceId(handle.Value));
		var same = new GamepadDevice(new DeviceId(handle.Value));
		var other = new GamepadDevice(new DeviceId(Attach(0x045E, 0x02FF).Value));
		Assert.True(device == same);
		Assert.Equal(device.GetHashCode(), same.GetHashCode());
		Assert.True(device != other);
		Assert.False(device == null);
		Assert.True(device.IsReady);

		device.Dispose();
		device.Dispose();
		Assert.False(device.IsReady);
		Assert.Equal(IntPtr.Zero, device.NativeHandle);
		Assert.False(device.Equals(same));
		Assert.True(same.IsReady);
	}
}
