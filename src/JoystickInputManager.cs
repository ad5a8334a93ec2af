/*
 * Reads joysticks through a DirectInput device enumerator and passes their axes, buttons and hats
 * to the input system. Initialize builds the device list once. After that, Update checks the
 * attached devices again whenever a system connect or disconnect event has been counted or the
 * check timer has run out, and rebuilds the list only when the set of instance guids differs. A
 * rebuild opens each attached device that the gamepad matcher does not claim. It pairs the fresh
 * devices with the held ones, first by instance guid and then by product and element counts, so
 * that kept devices keep their ids and state; leftover held devices are released with a disconnect
 * event and new ones are announced. In each enabled update loop, every device drains its buffered
 * events into a raw state and maps that state into axis and button arrays, which
 * UpdateControllerData copies out by input-manager id.
 */
using System;
using System.Collections.Generic;
using Rewired;
using Rewired.Config;
using Rewired.Interfaces;
using Rewired.Utils.Classes.Utility;

internal class JoystickInputManager : PlatformInputManager, IDeviceHost
{
	/// <summary>
	/// How often the attached devices are compared with those held, besides the system's events.
	/// </summary>
	private const double DeviceCheckIntervalSeconds = 2.0;

	/// <summary>
	/// Native window handle given to each opened device when its cooperative level is set in
	/// EnumerateDevices.
	/// </summary>
	private IntPtr windowHandle;

	private DeviceEnumerator deviceEnumerator;

	/// <summary>
	/// Held devices, kept sorted by inputManagerId after each merge. A merge replaces this list as
	/// a whole, so no caller should keep a reference to an older list.
	/// </summary>
	private List<JoystickDevice> devices;

	private int deviceCounter;

	private DeviceMatcher deviceMatcher;

	private bool initialized;

	/// <summary>
	/// Claims the devices that a gamepad API handles. GetDeviceRecords skips whatever it matches,
	/// and LoadSettings drops it when its Api is None.
	/// </summary>
	private IDeviceMatcher matcher;

	private UpdateLoopSetting updateLoopSetting;

	/// <summary>
	/// Bound once in the constructor to UpdateControllerData, so every call to
	/// GetInputDataUpdateDelegate returns the same delegate instance.
	/// </summary>
	private Action<int, ControllerDataUpdater> inputDataUpdateDelegate;

	private PlatformInputManager fallbackInputManager;

	private TimerRealTime deviceCheckTimer;

	private LazyTask<bool> deviceChangeTask;

	private DeviceSession deviceSession;

	/// <summary>
	/// Counts system connect notifications since the last device check. Any nonzero value makes the
	/// next Update run CheckForDeviceChanges, which resets both counters.
	/// </summary>
	private int connectedEventCount;

	private int disconnectedEventCount;

	private LazyTask<List<JoystickRecord>> enumerationTask;

	private readonly object syncRoot;

	private Func<BridgedControllerHWInfo, HardwareJoystickMap_InputManager> getHardwareMap;

	/// <summary>
	/// Source of new input-manager ids. AssignDeviceIds keeps calling it until it yields an id that
	/// is not negative and not already held.
	/// </summary>
	private Func<int> getNextId;

	public IDeviceMatcher Matcher
	{
		get
		{
			return matcher;
		}
		set
		{
			matcher = value;
		}
	}

	/// <summary>
	/// Only stores its arguments and builds empty state. No device is opened until Initialize runs.
	/// </summary>
	public JoystickInputManager(UpdateLoopSetting updateLoopSetting, IDeviceMatcher matcher, IntPtr windowHandle, Func<BridgedControllerHWInfo, HardwareJoystickMap_InputManager> getHardwareMap, Func<int> getNextId)
	{
		this.updateLoopSetting = updateLoopSetting;
		this.matcher = matcher;
		this.windowHandle = windowHandle;
		this.getHardwareMap = getHardwareMap;
		this.getNextId = getNextId;
		devices = new List<JoystickDevice>();
		deviceMatcher = new DeviceMatcher();
		syncRoot = new object();
		inputDataUpdateDelegate = UpdateControllerData;
		deviceCheckTimer = new TimerRealTime();
		deviceSession = new DeviceSession();
		enumerationTask = new LazyTask<List<JoystickRecord>>(EnumerateDevices);
		// The change check enumerates the attached records afresh on every run, so it compares
		// against the devices present at that moment.
		deviceChangeTask = new LazyTask<bool>(() => HaveDevicesChanged(GetDeviceRecords()));
	}

	[CustomObfuscation(rename = false)]
	public override int deviceCount
	{
		get
		{
			return devices.Count;
		}
	}

	[CustomObfuscation(rename = false)]
	public override PlatformInputManager primaryInputManager
	{
		get
		{
			// Returns the fallback manager when one is set and this manager otherwise.
			return fallbackInputManager ?? this;
		}
	}

	[CustomObfuscation(rename = false)]
	public override IInputSource inputSource
	{
		get
		{
			return this;
		}
	}

	[CustomObfuscation(rename = false)]
	public override Rewired.InputSource inputSourceType
	{
		get
		{
			return Rewired.InputSource.DirectInput;
		}
	}

	[CustomObfuscation(rename = false)]
	public override void Initialize()
	{
		// initialized is set before RefreshDevices because CanEnumerate requires it; if the order
		// were swapped, the first enumeration would return at once and no device would be found
		// until the timer fired.
		lock (syncRoot)
		{
			if (initialized) return;
			LoadSettings();
			deviceEnumerator = new DeviceEnumerator();
			initialized = true;
			RefreshDevices();
			StartDeviceCheckTimer();
		}
	}

	[CustomObfuscation(rename = false)]
	public override void Update(UpdateLoopType updateLoop)
	{
		lock (syncRoot)
		{
			if (!initialized) return;
			// The device check runs on every Update call, even for update loops that are not
			// enabled, so connection changes are noticed on whichever loop comes first.
			if (connectedEventCount > 0 || disconnectedEventCount > 0 || deviceCheckTimer.Expired)
			{
				CheckForDeviceChanges();
			}
			// Each UpdateLoopType value selects one bit of the setting. For example, a loop whose
			// value is 2 needs bit 4 to be set, or devices are not polled during that loop.
			if ((updateLoopSetting & (UpdateLoopSetting)(1 << (int)updateLoop)) == 0) return;
			UpdateDevices();
		}
	}

	[CustomObfuscation(rename = false)]
	public override void OnDestroy()
	{
		lock (syncRoot)
		{
			// Cleared before the devices are released, so that any enumeration finishing later
			// releases its records in OnEnumerationComplete instead of adopting them.
			initialized = false;
			ClearDevices();
		}
	}

	[CustomObfuscation(rename = false)]
	public override Action<int, ControllerDataUpdater> GetInputDataUpdateDelegate()
	{
		return inputDataUpdateDelegate;
	}

	[CustomObfuscation(rename = false)]
	public override void UpdateControllerData(int inputManagerId, ControllerDataUpdater data)
	{
		lock (syncRoot)
		{
			// A device that has no matching id, for example one dropped by the last merge, leaves
			// the updater's data as it is.
			JoystickDevice device = devices.Find(d => d.inputManagerId == inputManagerId);
			if (device != null) device.FillData(data);
		}
	}

	[CustomObfuscation(rename = false)]
	public override void SystemDeviceConnected()
	{
		// Only counts the event. The work is done on the next Update, under the lock.
		connectedEventCount++;
	}

	[CustomObfuscation(rename = false)]
	public override void SystemDeviceDisconnected()
	{
		disconnectedEventCount++;
	}

	[CustomObfuscation(rename = false)]
	public override void SetUnityJoystickId(int joystickId, int unityJoystickId)
	{
		// Looks the device up by rewiredId, not by inputManagerId.
		JoystickDevice device = devices.Find(d => d.rewiredId == joystickId);
		if (device != null) device.unityJoystickId = unityJoystickId;
	}

	[CustomObfuscation(rename = false)]
	public override IUnifiedMouseSource GetUnifiedMouseSource()
	{
		// Joysticks only: this manager has no mouse to offer.
		return null;
	}

	[CustomObfuscation(rename = false)]
	public override IUnifiedKeyboardSource GetUnifiedKeyboardSource()
	{
		// Joysticks only: this manager has no keyboard to offer.
		return null;
	}

	private void LoadSettings()
	{
		// A matcher for no gamepad API hands no device to one, so none is left out.
		if (matcher != null && matcher.Api == GamepadApi.None) matcher = null;
		connectedEventCount = 0;
		disconnectedEventCount = 0;
	}

	/// <summary>
	/// Each attached record that opens becomes a JoystickRecord with its own device and poller.
	/// Records that fail to open are skipped, and nothing is announced here.
	/// </summary>
	private List<JoystickRecord> EnumerateDevices()
	{
		List<JoystickRecord> records = CreateRecordList();
		foreach (DeviceRecord info in GetDeviceRecords())
		{
			ObjectStore store = deviceEnumerator.Open(info.InstanceGuid);
			if (store == null) continue;
			// Non-exclusive background access lets the device be read while the window lacks
			// focus, without locking other applications out of it.
			store.SetCooperativeLevel(windowHandle, CooperativeLevel.NonExclusive | CooperativeLevel.Background);
			records.Add(new JoystickRecord(new JoystickDevice(new JoystickPoller(store, updateLoopSetting), getHardwareMap), info));
		}
		return records;
	}

	private void RefreshDevices()
	{
		if (!CanEnumerate()) return;
		// Reset is called before Result is read, so each refresh reads the enumeration for this
		// call.
		enumerationTask.Reset();
		OnEnumerationComplete(enumerationTask.Result);
	}

	/// <summary>
	/// Inactive records have their devices released straight away. Every active device gets a
	/// display name and is then merged against the held list.
	/// </summary>
	private void ProcessEnumeratedDevices(List<JoystickRecord> records)
	{
		HidInputProvider provider = new HidInputProvider();
		List<JoystickDevice> newDevices = new List<JoystickDevice>();
		foreach (JoystickRecord record in records)
		{
			if (!record.IsActive)
			{
				record.Device.ReleaseResources();
				continue;
			}
			GetDeviceName(record.Device, provider, out record.Device.displayName);
			newDevices.Add(record.Device);
		}
		MergeDeviceLists(devices.Count, newDevices.Count, devices, newDevices);
	}

	/// <summary>
	/// Falls back in order: the HID product string for the device path, then the enumerated product
	/// name, then the literal "Joystick".
	/// </summary>
	private void GetDeviceName(JoystickDevice device, HidInputProvider provider, out string name)
	{
		name = provider.GetProductString(device.devicePath);
		if (string.IsNullOrEmpty(name)) name = device.productName;
		if (string.IsNullOrEmpty(name)) name = "Joystick";
	}

	private void UpdateDevices()
	{
		foreach (JoystickDevice device in devices)
		{
			device.Update();
		}
	}

	private IList<DeviceRecord> GetDeviceRecords()
	{
		List<DeviceRecord> records = new List<DeviceRecord>();
		// Only attached devices are listed. The vendor and product ids are cut to 16 bits for the
		// matcher, so for example 0x1045E is passed on as 0x045E.
		foreach (DeviceRecord info in deviceEnumerator.GetDevices(DeviceEnumerationFlags.AttachedOnly))
		{
			// The devices that the gamepad API handles are left to it.
			if (matcher != null && matcher.Matches(info.ProductName, info.DevicePath, info.InstanceGuid.ToString(), new PidVid((ushort)info.VendorId, (ushort)info.ProductId))) continue;
			records.Add(info);
		}
		return records;
	}

	private void ClearDevices()
	{
		foreach (JoystickDevice device in devices)
		{
			device.ReleaseResources();
		}
		devices.Clear();
	}

	/// <summary>
	/// oldDevices is the held list itself. The exact pass moves held devices into newDevices in
	/// place of their duplicates and removes them from the held list; the approximate pass then
	/// matches whatever is still held. Held devices left over after both passes are reported
	/// disconnected and released. New devices still at id -1 get fresh ids and are announced only
	/// after the list has been swapped in and sorted, so handlers see the final list.
	/// </summary>
	private void MergeDeviceLists(int oldCount, int newCount, List<JoystickDevice> oldDevices, List<JoystickDevice> newDevices)
	{
		MatchDevices(oldCount, oldDevices, newCount, newDevices, DeviceMatcher.MatchQuality.Exact);
		MatchRemainingDevices(newCount, newDevices, DeviceMatcher.MatchQuality.Approximate);
		RemoveDisconnectedDevices(oldDevices, new List<JoystickDevice>(), true);
		// Matched devices already carry an id of zero or more, either as the old object itself or
		// through CopyFrom, so only unmatched devices are collected here.
		List<JoystickDevice> added = newDevices.FindAll(d => d.inputManagerId < 0);
		devices = newDevices;
		AssignDeviceIds(added);
		devices.Sort(JoystickDevice.CompareByIndex);
		foreach (JoystickDevice device in added)
		{
			SetDeviceConnected(device, true);
		}
	}

	private bool ContainsDeviceId(List<JoystickDevice> deviceList, int id)
	{
		return deviceList.Exists(d => d.inputManagerId == id);
	}

	/// <summary>
	/// Devices that already have an id are left alone. Ids are checked against the held list, which
	/// the caller has already set to the new list. The return value is the number of ids handed
	/// out.
	/// </summary>
	private int AssignDeviceIds(List<JoystickDevice> deviceList)
	{
		int assigned = 0;
		foreach (JoystickDevice device in deviceList)
		{
			if (device.inputManagerId >= 0) continue;
			int id = getNextId();
			while (IsIdInUse(devices, id)) id = getNextId();
			device.inputManagerId = id;
			assigned++;
		}
		return assigned;
	}

	private bool IsIdInUse(List<JoystickDevice> deviceList, int id)
	{
		// A negative id stands for none, so it is never handed out.
		return id < 0 || ContainsDeviceId(deviceList, id);
	}

	/// <summary>
	/// For each new device that has no id yet, the matching held device that is not already taken
	/// is chosen by highest GetDeviceRank, with ties going to the device with more axes, then
	/// buttons, then hats. For example, ranks 6 and 4 pick the first. Candidate indexes refer to
	/// positions in oldDevices, so matched devices are removed from it only after the loop.
	/// </summary>
	private void MatchDevices(int oldCount, List<JoystickDevice> oldDevices, int newCount, List<JoystickDevice> newDevices, DeviceMatcher.MatchQuality quality)
	{
		// Rebuilt on every call, so candidate indexes always match the current order of
		// oldDevices.
		deviceMatcher = new DeviceMatcher();
		for (int i = 0; i < oldCount; i++)
		{
			deviceMatcher.AddDevice(oldDevices[i]);
		}
		List<JoystickDevice> matched = new List<JoystickDevice>();
		for (int i = 0; i < newCount; i++)
		{
			JoystickDevice device = newDevices[i];
			if (device.inputManagerId >= 0) continue;
			JoystickDevice best = null;
			foreach (DeviceMatcher.MatchCandidate candidate in deviceMatcher.FindCandidates(device, quality))
			{
				JoystickDevice old = oldDevices[candidate.CandidateIndex];
				if (matched.Contains(old)) continue;
				if (best == null) { best = old; continue; }
				int rank = old.GetDeviceRank(device) - best.GetDeviceRank(device);
				if (rank > 0 || (rank == 0 && JoystickDevice.CompareByCapabilities(old, best) < 0)) best = old;
			}
			if (best == null) continue;
			matched.Add(best);
			if (quality == DeviceMatcher.MatchQuality.Exact)
			{
				// The same device instance: the old device stays, with its poller, id and state.
				device.ReleaseResources();
				newDevices[i] = best;
			}
			else
			{
				// An approximate match keeps the new device and its poller, but takes over the old
				// ids, map and values. The old device is then released.
				device.CopyFrom(best);
				best.ReleaseResources();
			}
		}
		// What stays in oldDevices afterwards is every held device that no new device claimed.
		oldDevices.RemoveAll(matched.Contains);
	}

	private void MatchRemainingDevices(int count, List<JoystickDevice> deviceList, DeviceMatcher.MatchQuality quality)
	{
		// The devices that are still held and no match has taken yet.
		MatchDevices(devices.Count, devices, count, deviceList, quality);
	}

	private void CheckForDeviceChanges()
	{
		// The counters are reset before enumerating, so events that arrive during the check are
		// counted toward the next one.
		connectedEventCount = 0;
		disconnectedEventCount = 0;
		if (CanEnumerate())
		{
			deviceChangeTask.Reset();
			if (deviceChangeTask.Result) RefreshDevices();
		}
		// The timer restarts even when enumeration is impossible, so the next timed check comes a
		// full interval later.
		StartDeviceCheckTimer();
	}

	private void StartDeviceCheckTimer()
	{
		deviceCheckTimer.Start(DeviceCheckIntervalSeconds);
	}

	private void OnEnumerationComplete(List<JoystickRecord> records)
	{
		if (initialized)
		{
			ProcessEnumeratedDevices(records);
			return;
		}
		foreach (JoystickRecord record in records)
		{
			record.Device.ReleaseResources();
		}
	}

	/// <summary>
	/// Returns true as soon as the counts differ, an attached guid is not held, or a held guid is
	/// not attached. For example, two held and two attached devices where one has been swapped for
	/// another fail the guid checks even though the counts agree.
	/// </summary>
	private bool HaveDevicesChanged(IList<DeviceRecord> records)
	{
		if (records.Count != devices.Count) return true;
		foreach (DeviceRecord record in records)
		{
			if (!IsDeviceConnected(record.InstanceGuid)) return true;
		}
		foreach (JoystickDevice device in devices)
		{
			if (!ContainsDevice(records, device.instanceGuid)) return true;
		}
		return false;
	}

	private bool IsDeviceConnected(Guid deviceGuid)
	{
		return devices.Exists(d => d.instanceGuid == deviceGuid);
	}

	private bool ContainsDevice(IList<DeviceRecord> records, Guid deviceGuid)
	{
		foreach (DeviceRecord record in records)
		{
			if (record.InstanceGuid == deviceGuid) return true;
		}
		return false;
	}

	/// <summary>
	/// Every device is reported disconnected before it is released, because the event arguments
	/// read its id and name. The source list is emptied at the end.
	/// </summary>
	private void RemoveDisconnectedDevices(List<JoystickDevice> source, List<JoystickDevice> removed, bool notify)
	{
		foreach (JoystickDevice device in source)
		{
			removed.Add(device);
			if (notify) SetDeviceConnected(device, false);
			device.ReleaseResources();
		}
		source.Clear();
	}

	/// <summary>
	/// Polling resumes before the connect event, so the device is acquired when listeners first see
	/// it. It pauses only after the disconnect event has been raised.
	/// </summary>
	private void SetDeviceConnected(JoystickDevice device, bool connected)
	{
		if (connected)
		{
			device.poller.ResumePolling();
			DeviceConnected(device.ToBridgedController());
		}
		else
		{
			DeviceDisconnected(device.ToControllerDisconnectedEventArgs());
			device.poller.PausePolling();
		}
	}

	private bool CanEnumerate()
	{
		return initialized && deviceEnumerator != null;
	}

	/// <summary>
	/// For each target device, copies the state of the source device with the same instance guid.
	/// Targets with no such source are left unchanged.
	/// </summary>
	private void CopyDeviceStates(List<JoystickDevice> source, List<JoystickDevice> target)
	{
		foreach (JoystickDevice device in target)
		{
			JoystickDevice same = source.Find(d => d.instanceGuid == device.instanceGuid);
			if (same != null) device.CopyFrom(same);
		}
	}

	private List<JoystickRecord> CreateRecordList()
	{
		return new List<JoystickRecord>();
	}

	/// <summary>
	/// One opened joystick. It holds identity read from the device info, the ids given by this
	/// manager and the engine, and axis and button arrays refreshed by Update. Once a hardware map
	/// is loaded, those arrays take the map's lengths.
	/// </summary>
	private class JoystickDevice : IInputManagerJoystick, IInputManagerJoystickPublic
	{
		private int rewiredIdValue;

		private int inputManagerIdValue;

		public Guid productGuid;

		public string devicePath;

		public readonly JoystickPoller poller;

		public DeviceRecord joystickInfo;

		public ControlDeviceCategory deviceCategory;

		public string displayName;

		public string productName;

		public int vendorId;

		public Guid hardwareGuid;

		public Guid systemGuid;

		public Guid persistentKey;

		public int productId;

		public bool isVirtual;

		public string interfacePath;

		public string serialNumber;

		public int axisCount;

		public int buttonCount;

		public int hatCount;

		public int ballCount;

		public int customCount;

		public bool hasForceFeedback;

		public Controller.Extension controllerExtension;

		private float[] axisValues;

		private bool[] buttonValues;

		private HardwareJoystickMap_InputManager hardwareMap;

		private Func<BridgedControllerHWInfo, HardwareJoystickMap_InputManager> getHardwareMap;

		private bool mapLoaded;

		private bool isConnected;

		/// <summary>
		/// Set once by ReleaseResources and never cleared. After that, the device reports itself as
		/// not connected and ignores vibration requests.
		/// </summary>
		private bool isReleased;

		/// <summary>
		/// The engine's own id for this joystick, or -1 while it has none.
		/// </summary>
		public int unityJoystickId = -1;

		[CustomObfuscation(rename = false)]
		public int rewiredId
		{
			get
			{
				return rewiredIdValue;
			}
			set
			{
				rewiredIdValue = value;
			}
		}

		[CustomObfuscation(rename = false)]
		public int inputManagerId
		{
			get
			{
				return inputManagerIdValue;
			}
			set
			{
				inputManagerIdValue = value;
			}
		}

		[CustomObfuscation(rename = false)]
		public string name
		{
			get
			{
				// An empty display name falls back to the product name.
				return string.IsNullOrEmpty(displayName) ? productName : displayName;
			}
		}

		[CustomObfuscation(rename = false)]
		public long? systemId
		{
			get
			{
				return joystickInfo != null ? joystickInfo.SystemId : default(long?);
			}
		}

		[CustomObfuscation(rename = false)]
		public int unityId
		{
			get
			{
				return unityJoystickId;
			}
		}

		[CustomObfuscation(rename = false)]
		public Controller.Extension extension
		{
			get
			{
				// The extension is built on first access from the identifier string and reused
				// afterwards.
				EnsureExtension();
				return controllerExtension;
			}
		}

		[CustomObfuscation(rename = false)]
		public Guid instanceGuid
		{
			get
			{
				return systemGuid;
			}
		}

		[CustomObfuscation(rename = false)]
		public Guid persistentGuid
		{
			get
			{
				return persistentKey;
			}
		}

		[CustomObfuscation(rename = false)]
		public void SetVibration(float amount, int motorIndex)
		{
			if (!hasForceFeedback || isReleased) return;
			poller.device.SendForceFeedback(motorIndex, amount);
		}

		[CustomObfuscation(rename = false)]
		public void StopVibration()
		{
			if (!hasForceFeedback || isReleased) return;
			poller.device.StopForceFeedback();
		}

		/// <summary>
		/// Reads everything from the info of the poller's device. Element counts come from its
		/// axis, button and hat lists, and the value arrays start at those counts until a hardware
		/// map resizes them.
		/// </summary>
		public JoystickDevice(JoystickPoller poller, Func<BridgedControllerHWInfo, HardwareJoystickMap_InputManager> getHardwareMap)
		{
			this.poller = poller;
			this.getHardwareMap = getHardwareMap;
			inputManagerIdValue = -1;
			joystickInfo = poller.device.Info;
			systemGuid = joystickInfo.InstanceGuid;
			productGuid = joystickInfo.ProductGuid;
			hardwareGuid = joystickInfo.ProductGuid;
			productName = joystickInfo.ProductName;
			devicePath = joystickInfo.DevicePath;
			interfacePath = joystickInfo.DevicePath;
			isVirtual = string.IsNullOrEmpty(devicePath);
			// The path stays the same while the device stays plugged into the same port.
			persistentKey = isVirtual ? systemGuid : new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(devicePath.ToLowerInvariant())));
			vendorId = joystickInfo.VendorId;
			productId = joystickInfo.ProductId;
			deviceCategory = (ControlDeviceCategory)joystickInfo.Type;
			axisCount = joystickInfo.Axes.Length;
			buttonCount = joystickInfo.Buttons.Length;
			hatCount = joystickInfo.Hats.Length;
			hasForceFeedback = joystickInfo.HasForceFeedback;
			axisValues = new float[axisCount];
			buttonValues = new bool[buttonCount];
			RefreshState();
		}

		public void RefreshState()
		{
			// Connected only while the device has not been released and its info still reports it
			// as attached.
			isConnected = !isReleased && joystickInfo.IsAttached;
		}

		/// <summary>
		/// Takes the other device's ids, extension, map and a copy of its value arrays, so the
		/// values are not shared, and copies the poller state. Identity fields such as the guids
		/// and the path are not copied.
		/// </summary>
		public void CopyFrom(JoystickDevice other)
		{
			rewiredIdValue = other.rewiredIdValue;
			inputManagerIdValue = other.inputManagerIdValue;
			unityJoystickId = other.unityJoystickId;
			controllerExtension = other.controllerExtension;
			hardwareMap = other.hardwareMap;
			mapLoaded = other.mapLoaded;
			axisValues = (float[])other.axisValues.Clone();
			buttonValues = (bool[])other.buttonValues.Clone();
			poller.CopyFrom(other.poller);
		}

		[CustomObfuscation(rename = false)]
		public void Update()
		{
			RefreshState();
			if (!isConnected) return;
			// The map is loaded on the first connected update. Loading it can resize axisValues
			// and buttonValues.
			if (!mapLoaded) GetHardwareInfo();
			// Does nothing unless the poller has been resumed and not disposed. In that case, the
			// values below are read from the state left by the last poll.
			poller.BeginPolling();
			ReadAxes(poller.ButtonStates, poller.RawState.HatValues);
			ReadButtons(poller.ButtonStates, poller.RawState.HatValues);
		}

		[CustomObfuscation(rename = false)]
		public void FillData(ControllerDataUpdater dataUpdater)
		{
			// Copies only as many values as both sides hold, so arrays of different lengths
			// neither throw nor overrun.
			Array.Copy(axisValues, dataUpdater.axisValues, Math.Min(axisValues.Length, dataUpdater.axisValues.Length));
			Array.Copy(buttonValues, dataUpdater.buttonValues, Math.Min(buttonValues.Length, dataUpdater.buttonValues.Length));
			// Hats are written only for unmapped devices, which publish raw hats. A hat index at
			// or beyond hatCount gets -1, the no-direction value.
			if (hardwareMap != null || dataUpdater.hats == null) return;
			int[] hatStates = poller.RawState.HatValues;
			foreach (UnknownControllerHat hat in dataUpdater.hats)
			{
				hat.value = hat.index < hatCount ? hatStates[hat.index] : -1;
			}
		}

		/// <summary>
		/// Weights are 4 for the same product guid, 2 for the same path and 1 for the same name.
		/// The product alone outranks path and name together: 4 beats 3.
		/// </summary>
		public int GetDeviceRank(JoystickDevice other)
		{
			int rank = 0;
			if (productGuid == other.productGuid) rank += 4;
			if (devicePath == other.devicePath) rank += 2;
			if (name == other.name) rank += 1;
			return rank;
		}

		private BridgedControllerHWInfo GetHardwareInfo()
		{
			BridgedControllerHWInfo hardwareInfo = new BridgedControllerHWInfo();
			Configure(hardwareInfo);
			if (!mapLoaded)
			{
				hardwareMap = getHardwareMap != null ? getHardwareMap(hardwareInfo) : null;
				// A returned map that has no map data counts as no map, so the raw element counts
				// are used.
				if (hardwareMap != null && hardwareMap.map == null) hardwareMap = null;
				// Arrays are replaced here, not resized, so values read before the map was loaded
				// are lost.
				axisValues = new float[hardwareMap != null ? hardwareMap.map.axes.Length : axisCount];
				buttonValues = new bool[hardwareMap != null ? hardwareMap.map.buttons.Length : buttonCount];
				mapLoaded = true;
			}
			return hardwareInfo;
		}

		[CustomObfuscation(rename = false)]
		public BridgedController ToBridgedController()
		{
			BridgedController controller = new BridgedController();
			Configure(controller);
			return controller;
		}

		[CustomObfuscation(rename = false)]
		public ControllerDisconnectedEventArgs ToControllerDisconnectedEventArgs()
		{
			return new ControllerDisconnectedEventArgs
			{
				inputManagerId = inputManagerIdValue,
				name = name,
				inputSource = Rewired.InputSource.DirectInput
			};
		}

		public bool CanBeDisabled()
		{
			// A virtual device has no port to come back on, so disabling it would lose it for good.
			return !isVirtual;
		}

		public void ClearCalibration()
		{
			// Forget the values read so far; the next Update reads every element anew.
			Array.Clear(axisValues, 0, axisValues.Length);
			Array.Clear(buttonValues, 0, buttonValues.Length);
		}

		private void ReadAxes(bool[] buttonStates, int[] hatStates)
		{
			if (hardwareMap == null)
			{
				// Without a map, axis i reads raw slot i. Indexes at or beyond axisCount read 0.
				for (int i = 0; i < axisValues.Length; i++)
				{
					axisValues[i] = GetAxisValue((Rewired.Platforms.DirectInputAxis)i);
				}
				return;
			}
			for (int i = 0; i < axisValues.Length; i++)
			{
				ProcessAxis(hardwareMap.map.axes[i], i, buttonStates, hatStates);
			}
		}

		private void ReadButtons(bool[] buttonStates, int[] hatStates)
		{
			if (hardwareMap == null)
			{
				Array.Copy(buttonStates, buttonValues, Math.Min(buttonStates.Length, buttonValues.Length));
				return;
			}
			for (int i = 0; i < buttonValues.Length; i++)
			{
				ProcessButton(hardwareMap.map.buttons[i], i, buttonStates, hatStates);
			}
		}

		private void ProcessAxis(Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.Axis_Base axis, int index, bool[] buttonStates, int[] hatStates)
		{
			axisValues[index] = axis != null ? GetAxisValue(axis, buttonStates, hatStates) : 0f;
		}

		private void ProcessButton(Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.Button_Base button, int index, bool[] buttonStates, int[] hatStates)
		{
			// A missing mapping entry reads as not pressed.
			buttonValues[index] = button != null && GetButtonValue(button, buttonStates, hatStates);
		}

		private float GetAxisValue(Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.Axis_Base axis, bool[] buttonStates, int[] hatStates)
		{
			float value;
			switch (axis.sourceType)
			{
				case Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.SourceType.Axis:
					value = GetAxisValue(axis.sourceAxis);
					break;
				case Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.SourceType.Button:
					// A button source index past the end of the button states reads as 0.
					value = axis.sourceButton < buttonStates.Length && buttonStates[axis.sourceButton] ? 1f : 0f;
					break;
				case Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.SourceType.Hat:
					value = GetHatAxisValue(axis.sourceHat, axis.sourceHatAxis);
					break;
				default:
					if (!TryGetCustomAxisValue(axis.customSource, out value)) value = 0f;
					break;
			}
			// Only nonzero values are negated, so a resting axis returns a plain 0 and not -0.
			return axis.invert && value != 0f ? -value : value;
		}

		private float GetAxisValue(Rewired.Platforms.DirectInputAxis axis)
		{
			return (int)axis < axisCount ? poller.RawState.AxisSlot((int)axis) : 0f;
		}

		private bool GetButtonValue(Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.Button_Base button, bool[] buttonStates, int[] hatStates)
		{
			switch (button.sourceType)
			{
				case Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.SourceType.Button:
					return button.sourceButton < buttonStates.Length && buttonStates[button.sourceButton];
				case Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.SourceType.Axis:
					float axisValue = GetAxisValue(button.sourceAxis);
					// An axis counts as pressed only past half travel in the chosen direction. For
					// example, 0.6 presses the positive side and -0.6 the negative side.
					return button.sourceAxisNegative ? axisValue < -0.5f : axisValue > 0.5f;
				case Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.SourceType.Hat:
					return button.sourceHat < hatStates.Length && GetHatDirection(button.sourceHat, button.sourceHatDirection, button.hatType);
				default:
					bool value;
					return TryGetCustomButtonValue(button.customSource, buttonStates, out value) && value;
			}
		}

		private bool GetHatDirection(int hatIndex, int direction, Rewired.Data.Mapping.HatType hatType)
		{
			// A four-way hat is pressed toward each of the two directions beside a diagonal, an eight-way
			// hat toward the nearest of its eight.
			int angle = hatIndex < hatCount ? poller.RawState.HatValues[hatIndex] : -1;
			// -1, or any negative angle, means the hat is centered, so no direction is pressed.
			if (angle < 0) return false;
			bool eightWay = hatType == Rewired.Data.Mapping.HatType.EightWay;
			// Angles are in hundredths of a degree, so 36000 is a full turn. For a four-way hat
			// with direction 0, angle 4500 gives a difference of 4500, which counts as pressed;
			// angle 33750 gives 33750, folded to 2250. For an eight-way hat with direction 1
			// (4500), angle 9000 gives 4500, which is not below 2250, so it is not pressed.
			int difference = Math.Abs(angle - direction * (eightWay ? 4500 : 9000)) % 36000;
			difference = Math.Min(difference, 36000 - difference);
			return eightWay ? difference < 2250 : difference <= 4500;
		}

		private float GetHatAxisValue(int hatIndex, Rewired.Data.Mapping.AxisDirection direction)
		{
			int angle = hatIndex < hatCount ? poller.RawState.HatValues[hatIndex] : -1;
			if (angle < 0) return 0f;
			// Horizontal uses the sine and vertical the cosine, each rounded to -1, 0 or 1. For
			// example, angle 9000 gives 1 horizontal and 0 vertical, and 13500 gives 1 horizontal
			// and -1 vertical.
			double radians = angle * Math.PI / 18000.0;
			return (float)Math.Round(direction == Rewired.Data.Mapping.AxisDirection.Horizontal ? Math.Sin(radians) : Math.Cos(radians));
		}

		private bool TryGetCustomButtonValue(Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.CustomCalculationSourceData source, bool[] buttonStates, out bool value)
		{
			value = default(bool);
			// An empty source returns false, which GetButtonValue treats as not pressed. Otherwise
			// the result is true if any listed button is pressed, and out-of-range indexes are
			// ignored.
			if (source == null || source.buttons == null || source.buttons.Length == 0) return false;
			foreach (int button in source.buttons)
			{
				if (button < buttonStates.Length && buttonStates[button]) value = true;
			}
			return true;
		}

		private bool TryGetCustomAxisValue(Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.CustomCalculationSourceData source, out float value)
		{
			value = default(float);
			// Adds the listed raw slots and clamps the sum to -1..1. For example, 0.7 plus 0.6
			// gives 1. An empty source returns false and the axis reads 0.
			if (source == null || source.axes == null || source.axes.Length == 0) return false;
			foreach (Rewired.Platforms.DirectInputAxis axis in source.axes)
			{
				value += GetAxisValue(axis);
			}
			value = Math.Max(-1f, Math.Min(1f, value));
			return true;
		}

		private ControlDeviceType GetControlDeviceType(ControlDeviceCategory category)
		{
			// Joystick, first-person and supplemental categories all report as a plain joystick.
			// Any category not listed reports as Unknown.
			switch (category)
			{
				case ControlDeviceCategory.Gamepad:
					return ControlDeviceType.Gamepad;
				case ControlDeviceCategory.Driving:
					return ControlDeviceType.Wheel;
				case ControlDeviceCategory.Flight:
					return ControlDeviceType.FlightStick;
				case ControlDeviceCategory.Joystick:
				case ControlDeviceCategory.FirstPerson:
				case ControlDeviceCategory.Supplemental:
					return ControlDeviceType.Joystick;
				default:
					return ControlDeviceType.Unknown;
			}
		}

		private void EnsureExtension()
		{
			if (controllerExtension == null) controllerExtension = new Controller.Extension(BuildIdentifierString());
		}

		private string BuildIdentifierString()
		{
			// Vendor and product ids are written as four lowercase hex digits. For example, vendor
			// 1118 becomes 045e.
			return string.Format("{0}|{1:x4}|{2:x4}|{3}|{4}", productName, vendorId, productId, productGuid, devicePath);
		}

		private void Configure(BridgedControllerHWInfo hardwareInfo)
		{
			hardwareInfo.identifier = BuildIdentifierString();
			hardwareInfo.productName = productName;
			hardwareInfo.productGuid = productGuid;
			hardwareInfo.vendorId = vendorId;
			hardwareInfo.productId = productId;
			hardwareInfo.axisCount = axisCount;
			hardwareInfo.buttonCount = buttonCount;
			hardwareInfo.hatCount = hatCount;
			hardwareInfo.inputSource = Rewired.InputSource.DirectInput;
		}

		private void Configure(BridgedController controller)
		{
			// The hardware info is built first because building it loads the map. The axis and
			// button counts read below then give the mapped lengths.
			controller.hardwareInfo = GetHardwareInfo();
			controller.joystick = this;
			controller.inputManagerId = inputManagerIdValue;
			controller.name = name;
			controller.deviceType = GetControlDeviceType(deviceCategory);
			controller.axisCount = axisValues.Length;
			controller.buttonCount = buttonValues.Length;
			// Only unmapped devices expose raw hats, one per hat the device reports.
			controller.hats = hardwareMap == null ? CreateHats() : null;
			controller.inputSource = Rewired.InputSource.DirectInput;
		}

		private UnknownControllerHat[] CreateHats()
		{
			UnknownControllerHat[] hats = new UnknownControllerHat[hatCount];
			for (int i = 0; i < hatCount; i++)
			{
				hats[i] = new UnknownControllerHat(i);
			}
			return hats;
		}

		public void ReleaseResources()
		{
			// A second call does nothing. The first disposes the poller and then clears the
			// connection flag and all values.
			if (isReleased) return;
			poller.Dispose();
			SetReleased(true);
			OnReleased();
		}

		protected virtual void OnReleased()
		{
			isConnected = false;
			Array.Clear(axisValues, 0, axisValues.Length);
			Array.Clear(buttonValues, 0, buttonValues.Length);
		}

		protected virtual void SetReleased(bool released)
		{
			isReleased = released;
		}

		public static int CompareByIndex(JoystickDevice first, JoystickDevice second)
		{
			// Orders devices by ascending inputManagerId, so a device with id -1 would sort first.
			return first.inputManagerIdValue.CompareTo(second.inputManagerIdValue);
		}

		public static int CompareByCapabilities(JoystickDevice first, JoystickDevice second)
		{
			// More axes, then more buttons, then more hats, go first.
			int result = second.axisCount.CompareTo(first.axisCount);
			if (result == 0) result = second.buttonCount.CompareTo(first.buttonCount);
			if (result == 0) result = second.hatCount.CompareTo(first.hatCount);
			return result;
		}
	}

	/// <summary>
	/// Owns one opened device. BeginPolling reads the device's buffered input into a queue and then
	/// applies each queued event, in order, to a raw state. Polling only runs between
	/// ResumePolling, which acquires the device, and PausePolling, which releases it. All state
	/// changes take the poller's own lock.
	/// </summary>
	private class JoystickPoller : IDisposable
	{
		private readonly int pollerId;

		private readonly ButtonLoopSet buttonLoops;

		private readonly DualThreadLowLevelInputEventQueue eventQueue;

		private ControllerEventRecord lastEvent;

		private readonly ModelData primaryData;

		private readonly ModelData secondaryData;

		private readonly object syncRoot;

		private bool isPolling;

		public readonly ObjectStore device;

		private readonly RawJoystickState rawState;

		private bool disposed;

		public bool[] ButtonStates
		{
			get
			{
				return rawState.ButtonValues;
			}
		}

		public RawJoystickState RawState
		{
			get
			{
				return rawState;
			}
		}

		public JoystickPoller(ObjectStore device, UpdateLoopSetting updateLoopSetting)
		{
			// The system id is cast to int, so values beyond the int range wrap.
			pollerId = (int)device.Info.SystemId;
			this.device = device;
			eventQueue = new DualThreadLowLevelInputEventQueue();
			primaryData = new ModelData();
			secondaryData = new ModelData();
			syncRoot = new object();
			rawState = new RawJoystickState();
		}

		public void BeginPolling()
		{
			lock (syncRoot)
			{
				// A paused or disposed poller leaves its raw state unchanged, so the device keeps
				// its last values.
				if (!isPolling || disposed) return;
				PollDevice();
				ProcessEvents();
			}
		}

		public void StopPolling()
		{
			// Events already queued are discarded, so stale input is not applied after polling
			// resumes.
			PausePolling();
			FlushEvents();
		}

		public void ResumePolling()
		{
			lock (syncRoot)
			{
				if (disposed) return;
				device.Acquire();
				isPolling = true;
			}
		}

		public void PausePolling()
		{
			lock (syncRoot)
			{
				isPolling = false;
				device.Unacquire();
			}
		}

		public void CopyFrom(JoystickPoller other)
		{
			lock (syncRoot)
			{
				rawState.CopyFrom(other.rawState);
				primaryData.value = other.primaryData.value;
				primaryData.timestamp = other.primaryData.timestamp;
				secondaryData.value = other.secondaryData.value;
				secondaryData.timestamp = other.secondaryData.timestamp;
				// The last event is rebuilt around this poller's own sample object, so it does not
				// keep a link to the other poller's data. If the other poller has no last event,
				// this one has none either.
				lastEvent = ControllerEventRecord.Merge(other.lastEvent, primaryData);
			}
		}

		public void QueueEvent(int eventType, int elementId, int elementIndex, float value)
		{
			eventQueue.Enqueue(new LowLevelInputEvent
			{
				type = (JoystickElementType)eventType,
				index = elementIndex,
				value = value,
				timestamp = Environment.TickCount64 / 1000.0
			});
		}

		private void ProcessEvents()
		{
			LowLevelInputEvent inputEvent;
			while (eventQueue.TryDequeue(out inputEvent))
			{
				rawState.ApplyEvent(ref inputEvent);
				// The sample before this one stays in secondaryData.
				secondaryData.value = primaryData.value;
				secondaryData.timestamp = primaryData.timestamp;
				RawJoystickState.WriteEventSample(primaryData, inputEvent.timestamp, inputEvent);
				// The element id packs the type above the index. For example, type value 1 and
				// index 3 give 65539.
				lastEvent = new ControllerEventRecord(primaryData, (int)inputEvent.type, ((int)inputEvent.type << 16) | inputEvent.index, inputEvent.index, inputEvent.value);
				lastEvent.AddTimestamp(inputEvent.timestamp);
			}
		}

		private void FlushEvents()
		{
			eventQueue.Clear();
		}

		private void PollDevice()
		{
			// When the poll fails, no buffered data is read this time.
			if (!device.Poll()) return;
			foreach (LowLevelInputEvent inputEvent in device.GetBufferedData())
			{
				QueueEvent((int)inputEvent.type, ((int)inputEvent.type << 16) | inputEvent.index, inputEvent.index, inputEvent.value);
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void ReleaseUnmanaged()
		{
			device.Unacquire();
			eventQueue.Clear();
		}

		protected virtual void Dispose(bool disposing)
		{
			lock (syncRoot)
			{
				if (disposed) return;
				// The device is released twice, once through StopPolling and once in
				// ReleaseUnmanaged. The disposed flag makes any later call return at once.
				if (disposing) StopPolling();
				ReleaseUnmanaged();
				disposed = true;
			}
		}

		private static float GetZeroValue(int axisIndex)
		{
			// The two position sliders rest at their minimum; every other axis rests centered, and a
			// velocity, acceleration or force at rest is zero.
			return axisIndex == (int)Rewired.Platforms.DirectInputAxis.Slider0 || axisIndex == (int)Rewired.Platforms.DirectInputAxis.Slider1 ? -1f : 0f;
		}

		/// <summary>
		/// The last known value of every element, read through 32 numbered axis slots, 4 hats and
		/// 128 buttons. Hats at -1 mean centered.
		/// </summary>
		public class RawJoystickState
		{
			public float X;

			public float Y;

			public float Z;

			public float RotationX;

			public float RotationY;

			public float RotationZ;

			public float[] Sliders;

			public readonly int[] HatValues;

			public readonly bool[] ButtonValues;

			public float VelocityX;

			public float VelocityY;

			public float VelocityZ;

			public float AngularVelocityX;

			public float AngularVelocityY;

			public float AngularVelocityZ;

			public readonly float[] VelocitySliders;

			public float AccelerationX;

			public float AccelerationY;

			public float AccelerationZ;

			public float AngularAccelerationX;

			public float AngularAccelerationY;

			public float AngularAccelerationZ;

			public readonly float[] AccelerationSliders;

			public float ForceX;

			public float ForceY;

			public float ForceZ;

			public float TorqueX;

			public float TorqueY;

			public float TorqueZ;

			public readonly float[] ForceSliders;

			/// <summary>
			/// The axes that AxisSlot numbers: positions (0 to 5) and their sliders (6, 7), then the
			/// velocities, accelerations and forces in the same order (8 to 15, 16 to 23, 24 to 31).
			/// </summary>
			public const int AxisSlotCount = 32;

			public ref float AxisSlot(int index)
			{
				switch (index)
				{
					case 0: return ref X;
					case 1: return ref Y;
					case 2: return ref Z;
					case 3: return ref RotationX;
					case 4: return ref RotationY;
					case 5: return ref RotationZ;
					case 6: return ref Sliders[0];
					case 7: return ref Sliders[1];
					case 8: return ref VelocityX;
					case 9: return ref VelocityY;
					case 10: return ref VelocityZ;
					case 11: return ref AngularVelocityX;
					case 12: return ref AngularVelocityY;
					case 13: return ref AngularVelocityZ;
					case 14: return ref VelocitySliders[0];
					case 15: return ref VelocitySliders[1];
					case 16: return ref AccelerationX;
					case 17: return ref AccelerationY;
					case 18: return ref AccelerationZ;
					case 19: return ref AngularAccelerationX;
					case 20: return ref AngularAccelerationY;
					case 21: return ref AngularAccelerationZ;
					case 22: return ref AccelerationSliders[0];
					case 23: return ref AccelerationSliders[1];
					case 24: return ref ForceX;
					case 25: return ref ForceY;
					case 26: return ref ForceZ;
					case 27: return ref TorqueX;
					case 28: return ref TorqueY;
					case 29: return ref TorqueZ;
					case 30: return ref ForceSliders[0];
					case 31: return ref ForceSliders[1];
					// Slot numbers outside 0..31 throw.
					default: throw new ArgumentOutOfRangeException("index");
				}
			}

			public RawJoystickState()
			{
				Sliders = new float[2];
				HatValues = new int[4];
				ButtonValues = new bool[128];
				VelocitySliders = new float[2];
				AccelerationSliders = new float[2];
				ForceSliders = new float[2];
				Reset();
			}

			public void Reset()
			{
				// Each axis is set to its rest value from GetZeroValue, every hat to centered and
				// every button to released.
				for (int i = 0; i < AxisSlotCount; i++)
				{
					AxisSlot(i) = GetZeroValue(i);
				}
				for (int i = 0; i < HatValues.Length; i++)
				{
					HatValues[i] = -1;
				}
				Array.Clear(ButtonValues, 0, ButtonValues.Length);
			}

			public void CopyFrom(RawJoystickState other)
			{
				for (int i = 0; i < AxisSlotCount; i++)
				{
					AxisSlot(i) = other.AxisSlot(i);
				}
				Array.Copy(other.HatValues, HatValues, HatValues.Length);
				Array.Copy(other.ButtonValues, ButtonValues, ButtonValues.Length);
			}

			public void ApplyEvent(ref LowLevelInputEvent inputEvent)
			{
				switch (inputEvent.type)
				{
					case JoystickElementType.Axis:
						// Events whose index lies beyond the fixed slot, button or hat counts are
						// dropped. A button is pressed for any nonzero value, and a hat value is
						// truncated to a whole number.
						if (inputEvent.index < AxisSlotCount) AxisSlot(inputEvent.index) = inputEvent.value;
						break;
					case JoystickElementType.Button:
						if (inputEvent.index < ButtonValues.Length) ButtonValues[inputEvent.index] = inputEvent.value != 0f;
						break;
					case JoystickElementType.Hat:
						if (inputEvent.index < HatValues.Length) HatValues[inputEvent.index] = (int)inputEvent.value;
						break;
				}
			}

			public static void WriteEventSample(ModelData data, double timestamp, LowLevelInputEvent inputEvent)
			{
				data.value = inputEvent.value;
				data.timestamp = timestamp;
			}
		}
	}

	/// <summary>
	/// Wraps a sample object and a tracker built on the same object, so each AddTimestamp updates
	/// the tracker from the latest sample.
	/// </summary>
	private class ControllerEventRecord
	{
		private ModelData data;

		private AxisStateTracker tracker;

		private int eventType;

		private int elementId;

		private int elementIndex;

		private float value;

		public static ControllerEventRecord Merge(ControllerEventRecord record, ModelData data)
		{
			// A null record stays null. Otherwise a new record is built around the given data with
			// the record's state copied in.
			return record == null ? null : new ControllerEventRecord(record, data);
		}

		public ControllerEventRecord(ModelData data, int eventType, int elementId, int elementIndex, float value)
		{
			this.data = data;
			tracker = new AxisStateTracker(data);
		}

		private ControllerEventRecord(ControllerEventRecord source, ModelData data)
		{
			this.data = data;
			tracker = new AxisStateTracker(data);
			CopyFrom(source);
		}

		private ControllerEventRecord(int eventType, int elementId, int elementIndex, float value)
		{
			this.eventType = eventType;
			this.elementId = elementId;
			this.elementIndex = elementIndex;
			this.value = value;
		}

		public void AddTimestamp(double timestamp)
		{
			// Event times never run backwards, whatever order the device reported them in.
			data.timestamp = ResolveTime((int)(timestamp * 1000)) / 1000.0;
			tracker.UpdateValue(data.timestamp);
		}

		public void CopyFrom(ControllerEventRecord other)
		{
			eventType = other.eventType;
			elementId = other.elementId;
			elementIndex = other.elementIndex;
			value = other.value;
			data.value = other.data.value;
			data.timestamp = other.data.timestamp;
			tracker.CopyFrom(other.tracker);
		}

		private int ResolveTime(int time)
		{
			return Math.Max(time, (int)(tracker.CurrentSample.timestamp * 1000));
		}
	}

	/// <summary>
	/// Keeps the current and previous samples of a source value, scaled by the sensitivity (1.0 by
	/// default) and flipped when inverted.
	/// </summary>
	private class AxisStateTracker
	{
		private double sensitivityValue;

		private ModelData currentSample;

		private ModelData previousSample;

		private ModelData sourceData;

		private bool isInverted;

		private double lastTimestamp;

		public ModelData CurrentSample
		{
			get
			{
				return currentSample;
			}
		}

		public ModelData PreviousSample
		{
			get
			{
				return previousSample;
			}
		}

		public bool IsInverted
		{
			get
			{
				return isInverted;
			}
		}

		public double Sensitivity
		{
			get
			{
				return sensitivityValue;
			}
		}

		public AxisStateTracker(ModelData source)
		{
			sourceData = source;
			sensitivityValue = 1.0;
			currentSample = new ModelData();
			previousSample = new ModelData();
		}

		public void UpdateValue(double timestamp)
		{
			// A null source or a NaN value leaves both samples unchanged.
			if (!IsValid()) return;
			previousSample.value = currentSample.value;
			previousSample.timestamp = currentSample.timestamp;
			currentSample.value = (float)(sourceData.value * sensitivityValue) * (isInverted ? -1f : 1f);
			currentSample.timestamp = timestamp;
			lastTimestamp = timestamp;
		}

		public void CopyFrom(AxisStateTracker other)
		{
			sensitivityValue = other.sensitivityValue;
			isInverted = other.isInverted;
			lastTimestamp = other.lastTimestamp;
			currentSample.value = other.currentSample.value;
			currentSample.timestamp = other.currentSample.timestamp;
			previousSample.value = other.previousSample.value;
			previousSample.timestamp = other.previousSample.timestamp;
		}

		private bool IsValid()
		{
			return sourceData != null && !float.IsNaN(sourceData.value);
		}
	}

	/// <summary>
	/// Holds one candidate per held device, numbered in the order they were added. MatchDevices
	/// adds them in list order, so each CandidateIndex equals the device's position in oldDevices.
	/// </summary>
	private class DeviceMatcher
	{
		private List<MatchCandidate> candidates;

		public DeviceMatcher()
		{
			candidates = new List<MatchCandidate>();
		}

		public void AddDevice(JoystickDevice device)
		{
			AddCandidate(candidates.Count, device.instanceGuid, device.axisCount);
			MatchCandidate candidate = candidates[candidates.Count - 1];
			candidate.SourceGuid = device.productGuid;
			candidate.ButtonMatchCount = device.buttonCount;
			candidate.HatMatchCount = device.hatCount;
			candidate.BallMatchCount = device.ballCount;
		}

		public IEnumerable<MatchCandidate> FindCandidates(JoystickDevice device, MatchQuality quality)
		{
			return candidates.FindAll(candidate => candidate.IsMatch(device, quality));
		}

		private void AddCandidate(int index, Guid deviceGuid, int count)
		{
			candidates.Add(new MatchCandidate { CandidateIndex = index, DeviceGuid = deviceGuid, AxisMatchCount = count });
		}

		public virtual string GetMatchKey()
		{
			return string.Join(";", candidates.ConvertAll(candidate => candidate.GetMatchKey()));
		}

		public class MatchCandidate
		{
			public int CandidateIndex;

			public Guid DeviceGuid;

			public Guid SourceGuid;

			public int AxisMatchCount;

			public int ButtonMatchCount;

			public int HatMatchCount;

			public int BallMatchCount;

			public bool IsMatch(JoystickDevice device, MatchQuality quality)
			{
				// An exact match needs the same instance guid. An approximate match ignores the
				// instance guid.
				if (quality == MatchQuality.Exact) return DeviceGuid == device.instanceGuid;
				// The same product with the same elements, under another instance.
				return SourceGuid == device.productGuid && AxisMatchCount == device.axisCount && ButtonMatchCount == device.buttonCount
					&& HatMatchCount == device.hatCount && BallMatchCount == device.ballCount;
			}

			public virtual string GetMatchKey()
			{
				return string.Format("{0}/{1}/{2}/{3}/{4}", SourceGuid, AxisMatchCount, ButtonMatchCount, HatMatchCount, BallMatchCount);
			}

			public MatchCandidate()
			{
			}
		}

		public enum MatchQuality
		{
			Exact = 0,
			Approximate = 1
		}
	}

	private class JoystickRecord
	{
		public JoystickDevice Device;

		public DeviceRecord Info;

		public bool IsActive
		{
			get
			{
				// Active only when both parts are present and the info still reports the device as
				// attached.
				return Device != null && Info != null && Info.IsAttached;
			}
		}

		public JoystickRecord(JoystickDevice device, DeviceRecord info)
		{
			Device = device;
			Info = info;
		}

		public static List<DeviceRecord> ExtractInfos(List<JoystickRecord> records)
		{
			return records.ConvertAll(record => record.Info);
		}
	}

	private class DeviceSession
	{
		private NativeInterop.NativeHandle handle;

		private NativeInterop.DeviceInfoBlock infoBlock;

		private Rewired.Utils.Classes.Data.NativeBuffer buffer;

		private int reportSize;

		public DeviceSession()
		{
			handle.Value = NativeMethods2.InvalidHandle;
			buffer = new Rewired.Utils.Classes.Data.NativeBuffer(0);
		}

		public bool HasPendingReport()
		{
			return ReadReports() > 0;
		}

		public void SetReportSize(int size)
		{
			reportSize = size;
			infoBlock.ReportSize = size;
		}

		private int ReadReports()
		{
			// Whole reports that the buffer holds.
			return reportSize > 0 ? buffer.Length / reportSize : 0;
		}
	}

	/// <summary>
	/// The device info type is cast straight to this enum, so these values must keep the numbering
	/// of that type.
	/// </summary>
	private enum ControlDeviceCategory
	{
		Device = 17,
		Mouse = 18,
		Keyboard = 19,
		Joystick = 20,
		Gamepad = 21,
		Driving = 22,
		Flight = 23,
		FirstPerson = 24,
		ControlDevice = 25,
		ScreenPointer = 26,
		Remote = 27,
		Supplemental = 28
	}
}
