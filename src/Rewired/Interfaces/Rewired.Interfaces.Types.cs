using System;

namespace Rewired.Interfaces
{
	/// <summary>
	/// What the rest of the program may call on a joystick it was handed.
	/// </summary>
	internal interface IInputManagerJoystickPublic
	{
		string name { get; }

		long? systemId { get; }

		int unityId { get; }

		Controller.Extension extension { get; }

		Guid instanceGuid { get; }

		Guid persistentGuid { get; }

		void SetVibration(float amount, int motorIndex);

		void StopVibration();
	}

	/// <summary>
	/// What the input system itself calls on a joystick of a platform input manager.
	/// </summary>
	internal interface IInputManagerJoystick
	{
		int rewiredId { get; set; }

		int inputManagerId { get; set; }

		void Update();

		void FillData(ControllerDataUpdater dataUpdater);

		BridgedController ToBridgedController();

		ControllerDisconnectedEventArgs ToControllerDisconnectedEventArgs();
	}

	internal interface IInputSource
	{
		InputSource inputSourceType { get; }
	}

	internal interface IUnifiedMouseSource
	{
	}

	internal interface IUnifiedKeyboardSource
	{
	}
}
