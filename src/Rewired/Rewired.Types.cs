using System;
using Rewired.Interfaces;

namespace Rewired
{
	internal struct PidVid
	{
		public ushort vendorId;

		public ushort productId;

		public PidVid(ushort vendorId, ushort productId)
		{
			this.vendorId = vendorId;
			this.productId = productId;
		}
	}

	/// <summary>
	/// Each value n is bit n of UpdateLoopSetting.
	/// </summary>
	internal enum UpdateLoopType
	{
		Update,
		FixedUpdate,
		OnGUI
	}

	internal enum ControlDeviceType
	{
		Unknown,
		Joystick,
		Gamepad,
		Wheel,
		FlightStick
	}

	internal class Controller
	{
		/// <summary>
		/// What is particular to one device beyond its axes and buttons.
		/// </summary>
		internal class Extension
		{
			public readonly string identifier;

			public Extension(string identifier)
			{
				this.identifier = identifier;
			}
		}
	}

	/// <summary>
	/// What the host is told of a joystick to pick a hardware map for it.
	/// </summary>
	internal class BridgedControllerHWInfo
	{
		public string identifier;

		public string productName;

		public Guid productGuid;

		public int vendorId;

		public int productId;

		public int axisCount;

		public int buttonCount;

		public int hatCount;

		public InputSource inputSource;
	}

	/// <summary>
	/// A joystick as the host sees it once it is connected.
	/// </summary>
	internal class BridgedController
	{
		public IInputManagerJoystickPublic joystick;

		public int inputManagerId;

		public string name;

		public ControlDeviceType deviceType;

		public BridgedControllerHWInfo hardwareInfo;

		public int axisCount;

		public int buttonCount;

		/// <summary>
		/// The hats of a joystick with no hardware map; null when it has one.
		/// </summary>
		public UnknownControllerHat[] hats;

		public InputSource inputSource;
	}

	internal class ControllerDisconnectedEventArgs : EventArgs
	{
		public int inputManagerId;

		public string name;

		public InputSource inputSource;
	}

	/// <summary>
	/// A hat of a joystick with no hardware map: its position in hundredths of a degree clockwise
	/// from up, or -1 when centered.
	/// </summary>
	internal class UnknownControllerHat
	{
		public readonly int index;

		public int value = -1;

		public UnknownControllerHat(int index)
		{
			this.index = index;
		}
	}

	/// <summary>
	/// The host's buffer for one controller's values, sized from its BridgedController.
	/// </summary>
	internal class ControllerDataUpdater
	{
		public readonly float[] axisValues;

		public readonly bool[] buttonValues;

		public readonly UnknownControllerHat[] hats;

		public ControllerDataUpdater(BridgedController controller)
		{
			axisValues = new float[controller.axisCount];
			buttonValues = new bool[controller.buttonCount];
			hats = controller.hats;
		}
	}

	/// <summary>
	/// A hardware map as the host hands it to an input manager.
	/// </summary>
	internal class HardwareJoystickMap_InputManager
	{
		public Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput map;
	}
}
