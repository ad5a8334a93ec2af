/*
 * Tests a joystick input manager against a simulated device list. Each test attaches
 * `DeviceRecord`s to the static `DeviceEnumerator` before calling `Start`. `Start` builds the
 * manager and records its connect and disconnect events in lists. `Read` pulls one controller's
 * values out through the manager's update delegate. Changes to a record, and system plug notices,
 * are seen only after `Update(UpdateLoopType.Update)`. The `map` and `nextId` fields are shared by
 * every device in one test.
 */
using System;
using System.Collections.Generic;
using Rewired;
using Rewired.Config;
using Rewired.Data.Mapping;
using Rewired.Platforms;
using Xunit;
using MapPlatform = Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput;

public class JoystickInputManagerTests : IDisposable
{
	/// <summary>
	/// `DeviceEnumerator` is reached only through static calls, so `Dispose` detaches every record
	/// here; otherwise a device would stay visible to later tests.
	/// </summary>
	private readonly List<DeviceRecord> attached = new List<DeviceRecord>();

	private readonly List<BridgedController> connected = new List<BridgedController>();

	private readonly List<ControllerDisconnectedEventArgs> disconnected = new List<ControllerDisconnectedEventArgs>();

	/// <summary>
	/// Stays null unless a test sets it, and the lambda in `Start` hands this same map to every
	/// device.
	/// </summary>
	private HardwareJoystickMap_InputManager map;

	/// <summary>
	/// Post-incremented by the id generator in `Start`, so ids run 0, 1, 2 and are never handed out
	/// twice in one test.
	/// </summary>
	private int nextId;

	public void Dispose()
	{
		foreach (DeviceRecord record in attached) DeviceEnumerator.Detach(record);
	}

	private DeviceRecord Attach(string name, Guid product, int axes = 2, int buttons = 2, int hats = 1, bool forceFeedback = false, int vendorId = 0x1234)
	{
		var record = new DeviceRecord
		{
			ProductGuid = product,
			ProductName = name,
			DevicePath = @"\\?\hid#" + name,
			VendorId = vendorId,
			ProductId = 0x0001,
			HasForceFeedback = forceFeedback,
			Axes = new float[axes],
			Buttons = new bool[buttons],
			Hats = new int[hats]
		};
		// Hat values follow the DirectInput POV convention: -1 is centred and angles are in
		// hundredths of a degree, so 9000 is right.
		for (int i = 0; i < hats; i++) record.Hats[i] = -1;
		DeviceEnumerator.Attach(record);
		attached.Add(record);
		return record;
	}

	private JoystickInputManager Start(IDeviceMatcher matcher = null)
	{
		var manager = new JoystickInputManager(UpdateLoopSetting.Update, matcher, IntPtr.Zero, info => map, () => nextId++);
		// Handlers are added before `Initialize` because devices already attached are reported
		// during `Initialize` itself.
		manager.DeviceConnectedEvent += connected.Add;
		manager.DeviceDisconnectedEvent += disconnected.Add;
		manager.Initialize();
		return manager;
	}

	private static ControllerDataUpdater Read(JoystickInputManager manager, BridgedController controller)
	{
		var data = new ControllerDataUpdater(controller);
		// The delegate finds the device by `inputManagerId` and fills the updater with its latest
		// values.
		manager.GetInputDataUpdateDelegate()(controller.inputManagerId, data);
		return data;
	}

	[Fact]
	public void DevicesComeAndGoAndKeepTheirIds()
	{
		DeviceRecord first = Attach("First", Guid.NewGuid());
		DeviceRecord second = Attach("Second", Guid.NewGuid());
		JoystickInputManager manager = Start();
		Assert.Equal(new[] { "First", "Second" }, connected.ConvertAll(c => c.name));
		Assert.NotEqual(connected[0].inputManagerId, connected[1].inputManagerId);
		Assert.Equal(2, manager.deviceCount);
		int secondId = connected[1].inputManagerId;

		DeviceEnumerator.Detach(first);
		// The notice only marks the list as changed; the disconnect event is raised on the next
		// `Update`.
		manager.SystemDeviceDisconnected();
		Assert.Empty(disconnected);
		manager.Update(UpdateLoopType.Update);
		Assert.Single(disconnected);
		Assert.Equal(connected[0].inputManagerId, disconnected[0].inputManagerId);
		Assert.Equal(1, manager.deviceCount);

		second.Axes[0] = 0.5f;
		manager.Update(UpdateLoopType.Update);
		// The remaining device keeps updating normally after the other device is removed.
		Assert.Equal(0.5f, Read(manager, connected[1]).axisValues[0]);

		DeviceEnumerator.Attach(first);
		manager.SystemDeviceConnected();
		manager.Update(UpdateLoopType.Update);
		Assert.Equal(3, connected.Count);
		Assert.Equal("First", connected[2].name);
		// A device that comes back is treated as new and gets a fresh id from `nextId`, while the
		// second device's id is unchanged.
		Assert.DoesNotContain(connected[2].inputManagerId, new[] { connected[0].inputManagerId, secondId });
		Assert.Single(disconnected);
		Assert.Equal(2, manager.deviceCount);

		// After `OnDestroy` the manager holds no devices and ignores later notices, so no further
		// disconnect is raised.
		manager.OnDestroy();
		Assert.Equal(0, manager.deviceCount);
		DeviceEnumerator.Detach(second);
		manager.SystemDeviceDisconnected();
		manager.Update(UpdateLoopType.Update);
		Assert.Single(disconnected);
	}

	[Fact]
	public void ReplugUnderANewInstanceKeepsTheId()
	{
		Guid product = Guid.NewGuid();
		DeviceRecord record = Attach("Wheel", product, axes: 3);
		JoystickInputManager manager = Start();
		record.Axes[2] = -0.25f;
		manager.Update(UpdateLoopType.Update);

		DeviceEnumerator.Detach(record);
		// Same product GUID but a new instance GUID, as a replug would give.
		record.InstanceGuid = Guid.NewGuid();
		DeviceEnumerator.Attach(record);
		manager.SystemDeviceConnected();
		manager.Update(UpdateLoopType.Update);

		// The manager matches the device again without raising a new connect event or a
		// disconnect, and it keeps the same controller.
		Assert.Single(connected);
		Assert.Empty(disconnected);
		Assert.Equal(-0.25f, Read(manager, connected[0]).axisValues[2]);
		manager.OnDestroy();
	}

	[Fact]
	public void DeviceThatTheMatcherTakesIsLeftOut()
	{
		// It has the same vendor id as the gamepad registered below, which lets
		// `GamepadDeviceMatcher` claim it.
		Attach("Pad", Guid.NewGuid(), vendorId: 0x045E);
		Attach("Stick", Guid.NewGuid());
		GamepadHandle pad = GamepadNative.Attach(new GamepadNative.Description { VendorId = 0x045E, ProductId = 0x0001, UsagePage = 1, UsageId = 5, Name = "Pad" });
		try
		{
			JoystickInputManager manager = Start(new GamepadDeviceMatcher());
			Assert.Equal(new[] { "Stick" }, connected.ConvertAll(c => c.name));
			manager.OnDestroy();
		}
		finally
		{
			GamepadNative.Detach(pad);
		}
	}

	[Fact]
	public void ValuesReachTheProgramOneToOne()
	{
		DeviceRecord record = Attach("Stick", Guid.NewGuid(), axes: 3, buttons: 2, hats: 1);
		JoystickInputManager manager = Start();
		record.Axes[0] = 0.75f;
		record.Axes[2] = -1f;
		record.Buttons[1] = true;
		record.Hats[0] = 9000;
		// With `UpdateLoopSetting.Update` a `FixedUpdate` pass doesn't refresh values, so all axes
		// still read zero.
		manager.Update(UpdateLoopType.FixedUpdate);
		ControllerDataUpdater data = Read(manager, connected[0]);
		Assert.Equal(new[] { 0f, 0f, 0f }, data.axisValues);

		manager.Update(UpdateLoopType.Update);
		data = Read(manager, connected[0]);
		Assert.Equal(new[] { 0.75f, 0f, -1f }, data.axisValues);
		Assert.Equal(new[] { false, true }, data.buttonValues);
		Assert.Equal(9000, data.hats[0].value);
		manager.OnDestroy();
	}

	[Fact]
	public void MapTakesAxesAndButtonsFromOtherElements()
	{
		map = new HardwareJoystickMap_InputManager
		{
			map = new MapPlatform
			{
				axes = new[]
				{
					new MapPlatform.Axis_Base { sourceType = MapPlatform.SourceType.Hat, sourceHat = 0, sourceHatAxis = AxisDirection.Horizontal },
					new MapPlatform.Axis_Base { sourceType = MapPlatform.SourceType.Axis, sourceAxis = DirectInputAxis.Y, invert = true },
					new MapPlatform.Axis_Base { sourceType = MapPlatform.SourceType.Custom, customSource = new MapPlatform.CustomCalculationSourceData { axes = new[] { DirectInputAxis.X, DirectInputAxis.Y } } }
				},
				buttons = new[]
				{
					new MapPlatform.Button_Base { sourceType = MapPlatform.SourceType.Axis, sourceAxis = DirectInputAxis.X, sourceAxisNegative = true },
					new MapPlatform.Button_Base { sourceType = MapPlatform.SourceType.Hat, sourceHat = 0, sourceHatDirection = 1, hatType = HatType.FourWay },
					new MapPlatform.Button_Base { sourceType = MapPlatform.SourceType.Hat, sourceHat = 0, sourceHatDirection = 1, hatType = HatType.EightWay },
					new MapPlatform.Button_Base { sourceType = MapPlatform.SourceType.Custom, customSource = new MapPlatform.CustomCalculationSourceData { buttons = new[] { 0, 1 } } }
				}
			}
		};
		DeviceRecord record = Attach("Mapped", Guid.NewGuid(), axes: 2, buttons: 2, hats: 1);
		JoystickInputManager manager = Start();
		// With a map, the hats are folded into mapped elements, and the axis count comes from the
		// map's three entries rather than the device's two.
		Assert.Null(connected[0].hats);
		Assert.Equal(3, connected[0].axisCount);
		record.Axes[0] = -0.8f;
		record.Axes[1] = 0.6f;
		record.Buttons[1] = true;
		record.Hats[0] = 9000;
		manager.Update(UpdateLoopType.Update);
		ControllerDataUpdater data = Read(manager, connected[0]);
		// Axis 0 takes the hat's horizontal part, where 9000 gives 1. Axis 1 is Y inverted, 0.6 to
		// -0.6. Axis 2 is the custom sum of X and Y, -0.8 + 0.6 = -0.2.
		Assert.Equal(new[] { 1f, -0.6f, -0.2f }, data.axisValues, new FloatComparer());
		// Button 0 is true because X is -0.8, which is negative. Direction 1 matches 9000 on a
		// four-way hat but not on an eight-way one. The custom button is true because button 1 is
		// pressed.
		Assert.Equal(new[] { true, true, false, true }, data.buttonValues);
		manager.OnDestroy();
	}

	[Fact]
	public void VibrationReachesTheDeviceAndStops()
	{
		DeviceRecord record = Attach("Rumble", Guid.NewGuid(), forceFeedback: true);
		DeviceRecord plain = Attach("Plain", Guid.NewGuid());
		JoystickInputManager manager = Start();
		connected[0].joystick.SetVibration(0.7f, 1);
		connected[1].joystick.SetVibration(0.7f, 1);
		// `SetVibration(0.7f, 1)` drives motor 1 only, and the device without force feedback
		// receives nothing.
		Assert.Equal(new[] { 0f, 0.7f }, record.Forces);
		Assert.Equal(new[] { 0f, 0f }, plain.Forces);
		connected[0].joystick.StopVibration();
		Assert.Equal(new[] { 0f, 0f }, record.Forces);
		manager.OnDestroy();
	}

	private class FloatComparer : IEqualityComparer<float>
	{
		public bool Equals(float x, float y) => Math.Abs(x - y) < 1e-5f;

		/// <summary>
		/// A constant hash keeps the tolerance-based `Equals` consistent, because values that count
		/// as equal must also hash the same.
		/// </summary>
		public int GetHashCode(float value) => 0;
	}
}
