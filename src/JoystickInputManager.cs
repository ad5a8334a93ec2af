using System;
using System.Collections.Generic;
using Rewired;
using Rewired.Config;
using Rewired.Interfaces;
using Rewired.Utils.Classes.Utility;

/// <summary>
/// Windows joystick backend that also serves as the IDeviceHost. It keeps the device list and
/// matcher, and runs the periodic and event-driven device checks that keep that list current.
/// </summary>
internal class JoystickInputManager : PlatformInputManager, IDeviceHost
{
	private IntPtr windowHandle;

	private DeviceEnumerator deviceEnumerator;

	private List<JoystickDevice> devices;

	private int deviceCounter;

	private DeviceMatcher deviceMatcher;

	private bool initialized;

	private IDeviceMatcher matcher;

	private UpdateLoopSetting updateLoopSetting;

	/// <summary>
	/// The delegate type has the same signature as UpdateControllerData, so that method can be
	/// stored here directly as a method group.
	/// </summary>
	private Action<int, ControllerDataUpdater> inputDataUpdateDelegate;

	private PlatformInputManager fallbackInputManager;

	private TimerRealTime deviceCheckTimer;

	private LazyTask<bool> deviceChangeTask;

	private DeviceSession deviceSession;

	private int connectedEventCount;

	private int disconnectedEventCount;

	private LazyTask<List<JoystickRecord>> enumerationTask;

	private readonly object syncRoot;

	/// <summary>
	/// Same delegate type as the JoystickDevice constructor parameter, so one function can be
	/// handed to every device unchanged.
	/// </summary>
	private Func<BridgedControllerHWInfo, HardwareJoystickMap_InputManager> getHardwareMap;

	private Func<int> getNextId;

	public IDeviceMatcher Matcher
	{
		get
		{
			return null;
		}
		set
		{
		}
	}

	public JoystickInputManager(UpdateLoopSetting updateLoopSetting, IDeviceMatcher matcher, IntPtr windowHandle, Func<BridgedControllerHWInfo, HardwareJoystickMap_InputManager> getHardwareMap, Func<int> getNextId)
	{
	}

	[CustomObfuscation(rename = false)]
	public override int deviceCount
	{
		get
		{
			return 0;
		}
	}

	[CustomObfuscation(rename = false)]
	public override PlatformInputManager primaryInputManager
	{
		get
		{
			return null;
		}
	}

	[CustomObfuscation(rename = false)]
	public override IInputSource inputSource
	{
		get
		{
			return null;
		}
	}

	[CustomObfuscation(rename = false)]
	public override Rewired.InputSource inputSourceType
	{
		get
		{
			return default(Rewired.InputSource);
		}
	}

	[CustomObfuscation(rename = false)]
	public override void Initialize()
	{
	}

	[CustomObfuscation(rename = false)]
	public override void Update(UpdateLoopType updateLoop)
	{
	}

	[CustomObfuscation(rename = false)]
	public override void OnDestroy()
	{
	}

	[CustomObfuscation(rename = false)]
	public override Action<int, ControllerDataUpdater> GetInputDataUpdateDelegate()
	{
		return null;
	}

	[CustomObfuscation(rename = false)]
	public override void UpdateControllerData(int inputManagerId, ControllerDataUpdater data)
	{
	}

	[CustomObfuscation(rename = false)]
	public override void SystemDeviceConnected()
	{
	}

	[CustomObfuscation(rename = false)]
	public override void SystemDeviceDisconnected()
	{
	}

	[CustomObfuscation(rename = false)]
	public override void SetUnityJoystickId(int joystickId, int unityJoystickId)
	{
	}

	[CustomObfuscation(rename = false)]
	public override IUnifiedMouseSource GetUnifiedMouseSource()
	{
		return null;
	}

	[CustomObfuscation(rename = false)]
	public override IUnifiedKeyboardSource GetUnifiedKeyboardSource()
	{
		return null;
	}

	private void LoadSettings()
	{
	}

	private List<JoystickRecord> EnumerateDevices()
	{
		return null;
	}

	private void RefreshDevices()
	{
	}

	private void ProcessEnumeratedDevices(List<JoystickRecord> records)
	{
	}

	private void GetDeviceName(JoystickDevice device, HidInputProvider provider, out string name)
	{
		name = null;
	}

	private void UpdateDevices()
	{
	}

	private IList<DeviceRecord> GetDeviceRecords()
	{
		return null;
	}

	private void ClearDevices()
	{
	}

	private void MergeDeviceLists(int oldCount, int newCount, List<JoystickDevice> oldDevices, List<JoystickDevice> newDevices)
	{
	}

	private bool ContainsDeviceId(List<JoystickDevice> deviceList, int id)
	{
		return false;
	}

	private int AssignDeviceIds(List<JoystickDevice> deviceList)
	{
		return 0;
	}

	private bool IsIdInUse(List<JoystickDevice> deviceList, int id)
	{
		return false;
	}

	private void MatchDevices(int oldCount, List<JoystickDevice> oldDevices, int newCount, List<JoystickDevice> newDevices, DeviceMatcher.MatchQuality quality)
	{
	}

	private void MatchRemainingDevices(int count, List<JoystickDevice> deviceList, DeviceMatcher.MatchQuality quality)
	{
	}

	private void CheckForDeviceChanges()
	{
	}

	private void StartDeviceCheckTimer()
	{
	}

	private void OnEnumerationComplete(List<JoystickRecord> records)
	{
	}

	private bool HaveDevicesChanged(IList<DeviceRecord> records)
	{
		return false;
	}

	private bool IsDeviceConnected(Guid deviceGuid)
	{
		return false;
	}

	private bool ContainsDevice(IList<DeviceRecord> records, Guid deviceGuid)
	{
		return false;
	}

	private void RemoveDisconnectedDevices(List<JoystickDevice> source, List<JoystickDevice> removed, bool notify)
	{
	}

	private void SetDeviceConnected(JoystickDevice device, bool connected)
	{
	}

	private bool CanEnumerate()
	{
		return false;
	}

	private void CopyDeviceStates(List<JoystickDevice> source, List<JoystickDevice> target)
	{
	}

	private List<JoystickRecord> CreateRecordList()
	{
		return null;
	}

	/// <summary>
	/// One controller as this manager sees it: its identity GUIDs and ids, its element counts,
	/// cached axis and button values, and the poller that feeds it.
	/// </summary>
	private class JoystickDevice : IInputManagerJoystick, IInputManagerJoystickPublic
	{
		private int rewiredIdValue;

		private int inputManagerIdValue;

		public Guid productGuid;

		public string devicePath;

		/// <summary>
		/// readonly only fixes which poller this device holds after construction. The poller's own
		/// state still changes.
		/// </summary>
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

		private bool isReleased;

		[CustomObfuscation(rename = false)]
		public int rewiredId
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		[CustomObfuscation(rename = false)]
		public int inputManagerId
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		[CustomObfuscation(rename = false)]
		public string name
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Nullable, so a device with no system id reports null, which callers can tell apart from
		/// an id of 0.
		/// </summary>
		[CustomObfuscation(rename = false)]
		public long? systemId
		{
			get
			{
				return default(long?);
			}
		}

		[CustomObfuscation(rename = false)]
		public int unityId
		{
			get
			{
				return 0;
			}
		}

		[CustomObfuscation(rename = false)]
		public Controller.Extension extension
		{
			get
			{
				return null;
			}
		}

		[CustomObfuscation(rename = false)]
		public Guid instanceGuid
		{
			get
			{
				return default(Guid);
			}
		}

		[CustomObfuscation(rename = false)]
		public Guid persistentGuid
		{
			get
			{
				return default(Guid);
			}
		}

		[CustomObfuscation(rename = false)]
		public void SetVibration(float amount, int motorIndex)
		{
		}

		[CustomObfuscation(rename = false)]
		public void StopVibration()
		{
		}

		public JoystickDevice(JoystickPoller poller, Func<BridgedControllerHWInfo, HardwareJoystickMap_InputManager> getHardwareMap)
		{
		}

		public void RefreshState()
		{
		}

		public void CopyFrom(JoystickDevice other)
		{
		}

		[CustomObfuscation(rename = false)]
		public void Update()
		{
		}

		[CustomObfuscation(rename = false)]
		public void FillData(ControllerDataUpdater dataUpdater)
		{
		}

		public int GetDeviceRank(JoystickDevice other)
		{
			return 0;
		}

		private BridgedControllerHWInfo GetHardwareInfo()
		{
			return null;
		}

		[CustomObfuscation(rename = false)]
		public BridgedController ToBridgedController()
		{
			return null;
		}

		[CustomObfuscation(rename = false)]
		public ControllerDisconnectedEventArgs ToControllerDisconnectedEventArgs()
		{
			return null;
		}

		public bool CanBeDisabled()
		{
			return false;
		}

		public void ClearCalibration()
		{
		}

		private void ReadAxes(bool[] buttonStates, int[] hatStates)
		{
		}

		private void ReadButtons(bool[] buttonStates, int[] hatStates)
		{
		}

		private void ProcessAxis(Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.Axis_Base axis, int index, bool[] buttonStates, int[] hatStates)
		{
		}

		private void ProcessButton(Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.Button_Base button, int index, bool[] buttonStates, int[] hatStates)
		{
		}

		/// <summary>
		/// Overloads are chosen by argument type. This one takes a map axis together with the
		/// current button and hat arrays; the next takes a DirectInputAxis alone.
		/// </summary>
		private float GetAxisValue(Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.Axis_Base axis, bool[] buttonStates, int[] hatStates)
		{
			return 0f;
		}

		private float GetAxisValue(Rewired.Platforms.DirectInputAxis axis)
		{
			return 0f;
		}

		private bool GetButtonValue(Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.Button_Base button, bool[] buttonStates, int[] hatStates)
		{
			return false;
		}

		private bool GetHatDirection(int hatIndex, int direction, Rewired.Data.Mapping.HatType hatType)
		{
			return false;
		}

		private float GetHatAxisValue(int hatIndex, Rewired.Data.Mapping.AxisDirection direction)
		{
			return 0f;
		}

		/// <summary>
		/// C# requires the out value to be set on every path. When the result is false the caller
		/// gets false here, so read the value only after a true result.
		/// </summary>
		private bool TryGetCustomButtonValue(Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.CustomCalculationSourceData source, bool[] buttonStates, out bool value)
		{
			value = default(bool);
			return false;
		}

		/// <summary>
		/// As above: a false result leaves value at 0f, which cannot be told apart from a real
		/// reading of zero.
		/// </summary>
		private bool TryGetCustomAxisValue(Rewired.Data.Mapping.HardwareJoystickMap.Platform_RawOrDirectInput.CustomCalculationSourceData source, out float value)
		{
			value = default(float);
			return false;
		}

		private ControlDeviceType GetControlDeviceType(ControlDeviceCategory category)
		{
			return default(ControlDeviceType);
		}

		private void EnsureExtension()
		{
		}

		private string BuildIdentifierString()
		{
			return null;
		}

		private void Configure(BridgedControllerHWInfo hardwareInfo)
		{
		}

		private void Configure(BridgedController controller)
		{
		}

		private UnknownControllerHat[] CreateHats()
		{
			return null;
		}

		public void ReleaseResources()
		{
		}

		protected virtual void OnReleased()
		{
		}

		protected virtual void SetReleased(bool released)
		{
		}

		/// <summary>
		/// The signature matches Comparison&lt;JoystickDevice&gt;, so it can be passed to
		/// List&lt;T&gt;.Sort. Sort needs a consistent order: negative when first goes before
		/// second, zero when they are equal, positive otherwise.
		/// </summary>
		public static int CompareByIndex(JoystickDevice first, JoystickDevice second)
		{
			return 0;
		}

		/// <summary>
		/// Same contract as CompareByIndex. An inconsistent result here makes List&lt;T&gt;.Sort
		/// order the devices unpredictably.
		/// </summary>
		public static int CompareByCapabilities(JoystickDevice first, JoystickDevice second)
		{
			return 0;
		}
	}

	/// <summary>
	/// As an IDisposable, the poller must be disposed by whoever holds it once it is no longer
	/// used.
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

		public readonly ObjectStore settings;

		private readonly RawJoystickState rawState;

		private bool disposed;

		public bool[] ButtonStates
		{
			get
			{
				return null;
			}
		}

		public RawJoystickState RawState
		{
			get
			{
				return null;
			}
		}

		public JoystickPoller(ObjectStore settings, UpdateLoopSetting updateLoopSetting)
		{
		}

		public void BeginPolling()
		{
		}

		public void StopPolling()
		{
		}

		public void ResumePolling()
		{
		}

		public void PausePolling()
		{
		}

		public void CopyFrom(JoystickPoller other)
		{
		}

		public void QueueAxisEvent(int eventType, int elementId, int elementIndex, float value)
		{
		}

		private void ProcessEvents()
		{
		}

		private void FlushEvents()
		{
		}

		private void PollDevice()
		{
		}

		public void Dispose()
		{
		}

		protected virtual void ReleaseUnmanaged()
		{
		}

		protected virtual void Dispose4(bool disposing)
		{
		}

		private static float GetZeroValue(int axisIndex)
		{
			return 0f;
		}

		/// <summary>
		/// This is a class, so field declaration order sets no memory layout. Each axis is
		/// identified by its field name, not by its position.
		/// </summary>
		public class RawJoystickState
		{
			public float Axis1;

			public float Axis2;

			public float Axis3;

			public float Axis4;

			public float Axis5;

			public float Axis6;

			/// <summary>
			/// Unlike the arrays below, this field is not readonly, so the whole buffer can be
			/// replaced after construction.
			/// </summary>
			public float[] AxisBuffer;

			/// <summary>
			/// readonly pins only the array reference. Elements stay writable, but Reset and
			/// CopyFrom cannot swap in a different array.
			/// </summary>
			public readonly int[] HatValues;

			public readonly bool[] ButtonValues;

			public float Axis7;

			public float Axis8;

			public float Axis9;

			public float Axis10;

			public float Axis11;

			public float Axis12;

			public readonly float[] AxisHistory;

			public float Axis13;

			public float Axis14;

			public float Axis15;

			public float Axis16;

			public float Axis17;

			public float Axis18;

			public readonly float[] SliderValues;

			public float Axis19;

			public float Axis20;

			public float Axis21;

			public float Axis22;

			public float Axis23;

			public float Axis24;

			public readonly float[] AxisScales;

			public RawJoystickState()
			{
			}

			public void Reset()
			{
			}

			public void CopyFrom(RawJoystickState other)
			{
			}

			/// <summary>
			/// Taken by ref, so any assignment to the parameter reaches the caller's variable. If
			/// the event is a struct, it is also not copied.
			/// </summary>
			public void ApplyEvent(ref LowLevelInputEvent inputEvent)
			{
			}

			/// <summary>
			/// Taken by value, unlike ApplyEvent, so assigning to inputEvent inside this method
			/// never changes the caller's variable.
			/// </summary>
			public static void WriteEventSample(ModelData data, double timestamp, LowLevelInputEvent inputEvent)
			{
			}
		}
	}

	private class ControllerEventRecord
	{
		private ModelData data;

		private AxisStateTracker tracker;

		private int eventType;

		private int elementId;

		private int elementIndex;

		private float value;

		/// <summary>
		/// The two non-public constructors can only be called from inside this class. Outside code
		/// creates records through the public constructor or through Merge.
		/// </summary>
		public static ControllerEventRecord Merge(ControllerEventRecord record, ModelData data)
		{
			return null;
		}

		public ControllerEventRecord(ModelData data, int eventType, int elementId, int elementIndex, float value)
		{
		}

		private ControllerEventRecord(ControllerEventRecord source, ModelData data)
		{
		}

		private ControllerEventRecord(int eventType, int elementId, int elementIndex, float value)
		{
		}

		public void AddTimestamp(double timestamp)
		{
		}

		public void CopyFrom(ControllerEventRecord other)
		{
		}

		private int ResolveTime(int time)
		{
			return 0;
		}
	}

	/// <summary>
	/// Keeps a current and a previous ModelData sample plus the time of the last update. Timestamps
	/// are doubles, the same type AddTimestamp takes.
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
				return null;
			}
		}

		public ModelData PreviousSample
		{
			get
			{
				return null;
			}
		}

		public bool IsInverted
		{
			get
			{
				return false;
			}
		}

		public double Sensitivity
		{
			get
			{
				return 0.0;
			}
		}

		public AxisStateTracker(ModelData source)
		{
		}

		public void UpdateValue(double timestamp)
		{
		}

		public void CopyFrom(AxisStateTracker other)
		{
		}

		private bool IsValid()
		{
			return false;
		}
	}

	/// <summary>
	/// Collects candidates from known devices and looks them up for a given device at a requested
	/// MatchQuality.
	/// </summary>
	private class DeviceMatcher
	{
		private List<MatchCandidate> candidates;

		public DeviceMatcher()
		{
		}

		public void AddDevice(JoystickDevice device)
		{
		}

		public IEnumerable<MatchCandidate> FindCandidates(JoystickDevice device, MatchQuality quality)
		{
			return null;
		}

		private void AddCandidate(int index, Guid deviceGuid, int count)
		{
		}

		public virtual string GetMatchKey()
		{
			return null;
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
				return false;
			}

			public virtual string GetMatchKey()
			{
				return null;
			}

			public MatchCandidate()
			{
			}
		}

		/// <summary>
		/// Exact has the value 0, so default(MatchQuality), and any field of this type never
		/// assigned, both mean Exact.
		/// </summary>
		public enum MatchQuality
		{
			Exact = 0,
			Approximate = 1
		}
	}

	/// <summary>
	/// Pairs a device with the DeviceRecord it was enumerated from.
	/// </summary>
	private class JoystickRecord
	{
		public JoystickDevice Device2;

		public DeviceRecord Info;

		public bool IsActive
		{
			get
			{
				return false;
			}
		}

		public JoystickRecord(JoystickDevice device, DeviceRecord info)
		{
		}

		public static List<DeviceRecord> ExtractInfos(List<JoystickRecord> records)
		{
			return null;
		}
	}

	/// <summary>
	/// Owns a native handle, its info block and a native buffer, plus the report size used when
	/// reading from them.
	/// </summary>
	private class DeviceSession
	{
		private NativeInterop.NativeHandle handle;

		private NativeInterop.DeviceInfoBlock infoBlock;

		private Rewired.Utils.Classes.Data.NativeBuffer buffer;

		private int reportSize;

		public DeviceSession()
		{
		}

		public bool HasPendingReport()
		{
			return false;
		}

		public void SetReportSize(int size)
		{
		}

		private int ReadReports()
		{
			return 0;
		}
	}

	/// <summary>
	/// Every value is set explicitly, so reordering the members does not change any number. The
	/// values run from 17 to 28 with no gaps.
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
