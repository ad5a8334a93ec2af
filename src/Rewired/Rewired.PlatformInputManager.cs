using System;
using Rewired.Interfaces;

namespace Rewired
{
	/// <summary>
	/// Base of a platform's input manager: the input system calls these members, and hears of the
	/// devices that come and go through the two events.
	/// </summary>
	internal abstract class PlatformInputManager : IInputSource
	{
		public event Action<BridgedController> DeviceConnectedEvent;

		public event Action<ControllerDisconnectedEventArgs> DeviceDisconnectedEvent;

		public abstract int deviceCount { get; }

		public abstract PlatformInputManager primaryInputManager { get; }

		public abstract IInputSource inputSource { get; }

		public abstract InputSource inputSourceType { get; }

		public abstract void Initialize();

		public abstract void Update(UpdateLoopType updateLoop);

		public abstract void OnDestroy();

		public abstract Action<int, ControllerDataUpdater> GetInputDataUpdateDelegate();

		public abstract void UpdateControllerData(int inputManagerId, ControllerDataUpdater data);

		public abstract void SystemDeviceConnected();

		public abstract void SystemDeviceDisconnected();

		public abstract void SetUnityJoystickId(int joystickId, int unityJoystickId);

		public abstract IUnifiedMouseSource GetUnifiedMouseSource();

		public abstract IUnifiedKeyboardSource GetUnifiedKeyboardSource();

		protected void DeviceConnected(BridgedController controller)
		{
			if (DeviceConnectedEvent != null) DeviceConnectedEvent(controller);
		}

		protected void DeviceDisconnected(ControllerDisconnectedEventArgs args)
		{
			if (DeviceDisconnectedEvent != null) DeviceDisconnectedEvent(args);
		}
	}
}
