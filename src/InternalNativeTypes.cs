/*
 * Declares the internal interop vocabulary for native input devices: bit-flag enums for object
 * types, enumeration filters, sharing and cooperative modes; plain and explicitly laid-out structs
 * that overlay several payloads in one block of memory; and interfaces that device wrappers,
 * matchers and readers implement. None of the code here has behaviour of its own. Enum values and
 * field offsets fix the binary layout, so changing a number or a FieldOffset changes how bytes are
 * read.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Permissions;
using System.Security.Policy;
using System.ComponentModel;

[Flags()]
internal enum DeviceObjectType : int {
    /// <summary>
    /// Zero sets no bits, so testing a value against All with a bitwise AND always yields zero.
    /// </summary>
    All = 0,
    RelativeAxis = (1 << 0),
    AbsoluteAxis = (1 << 1),
    /// <summary>
    /// Combines both axis bits, giving 3. Button below likewise gives 12.
    /// </summary>
    Axis = (RelativeAxis|AbsoluteAxis),
    PushButton = (1 << 2),
    ToggleButton = (1 << 3),
    Button = (PushButton|ToggleButton),
    PointOfViewController = (1 << 4),
    Collection = (1 << 6),
    NoData = (1 << 7),
    /// <summary>
    /// Masks bits 8 through 23. It does not overlap Collection (bit 6), NoData (bit 7) or
    /// ForceFeedbackActuator (bit 24).
    /// </summary>
    AnyInstance = 0x00ffff00,
    ForceFeedbackActuator = 0x01000000,
    ForceFeedbackEffectTrigger = (1 << 25),
    Output = (1 << 28),
    VendorDefined = (1 << 26),
    Alias = (1 << 27),
    /// <summary>
    /// The unchecked cast is needed because 0x80000000 exceeds int.MaxValue. The result is the sign
    /// bit, so Optional is negative (int.MinValue).
    /// </summary>
    Optional = unchecked((int)0x80000000),
}

internal struct ValueSlot {
    public RawMessageData Payload;
    public int Tag;
}

/// <summary>
/// Quad, Joystick and Keyboard all start at byte 8, so writing one overwrites the others. The
/// struct itself does not record which of them holds valid data.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct OverlappedPayload {
    [FieldOffset(0)] public int Integer;
    [FieldOffset(4)] public ReportSource Element;
    [FieldOffset(8)] public IntQuad Quad;
    [FieldOffset(8)] public CapabilitiesData Joystick;
    [FieldOffset(8)] public RawInputData Keyboard;
}

internal struct DeviceStateRecord {
    public ReportSource Slot;
    public int Index;
    public IntPtr Handle;
    public IntPtr Context;
}

internal enum JoystickElementType : byte {
    Button = 0,
    Axis = 1,
    Hat = 2,
    Ball = 3,
}

internal interface IPointerMarshaler<T0, in T1> where T0 : struct where T1 : struct, IDataLayout {
    void MarshalFrom(IntPtr pointer);
}

internal enum OverlappedMode : int {
    NonOverlapped,
    Overlapped,
}

internal interface IDeviceStatus {
    bool IsReady { get; }
    void Refresh();
}

internal interface IDeviceHost {
    IDeviceMatcher Matcher { get; set; }
}

/// <summary>
/// Pack=1 removes padding between fields, and Size fixes the struct at 16 bytes for marshalling.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack=1, Size=16)]
internal struct RawKeyboardData {
    public short MakeCode;
    public Rewired.Libraries.SharpDX.RawInput.ScanCodeFlags Flags;
    public short Reserved;
    public short VirtualKey;
    public Rewired.Libraries.SharpDX.RawInput.KeyState State;
    public int ExtraInfo;
}

[Flags()]
internal enum SharingMode : int {
    Exclusive = 0,
    ShareRead = 1,
    ShareWrite = 2,
}

/// <summary>
/// All three members begin at offset 0, so the struct is as large as its largest member and is read
/// through one view at a time.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct RawInputData2 {
    [FieldOffset(0)] public RawHidData HidData;
    [FieldOffset(0)] public RawKeyboardData KeyboardData;
    [FieldOffset(0)] public RawMouseData MouseData;
}

internal interface IDeviceMatcher {
    GamepadApi Api { get; }
    bool Matches(string productName, string devicePath, string instanceId, Rewired.PidVid pidVid);
}

[Flags()]
internal enum DeviceEnumerationFlags : int {
    AllDevices = 0,
    AttachedOnly = 0x00000001,
    ForceFeedback = 0x00000100,
    IncludeAliases = 0x00010000,
    IncludePhantoms = 0x00020000,
    IncludeHidden = 0x00040000,
}

internal interface INativeDevice : IDisposable {
    IRawDeviceSource DeviceInfo { get; }
    IntPtr NativeHandle { get; }
    string ProductName { get; }
    string InstanceName { get; }
    int VendorId { get; }
    int ProductId { get; }
    Guid ProductGuid { get; }
    Guid InstanceGuid { get; }
    Rewired.Platforms.Windows.RawInput.DeviceType RawDeviceType { get; }
    bool IsAttached { get; }
    string DisplayName { get; }
    string Path { get; }
    Rewired.HID.Drivers.HIDDeviceDriver Driver { get; }
    Rewired.Controller.Extension ControllerExtension { get; }
    bool IsAcquired { get; }
    void OnUpdateLoop(Rewired.UpdateLoopType updateLoopType);
    void UpdateFinished();
    void Acquire();
    void Unacquire();
}

[Flags()]
internal enum CooperativeLevel : int {
    Exclusive = 0x00000001,            /* explicit exclusive mode */
    NonExclusive = 0x00000002,         /* explicit non-exclusive mode */
    Foreground = 0x00000004,           /* foreground access */
    Background = 0x00000008,           /* background access */
    NoWinKey = 0x00000010,             /* Win key is disabled */
}

/// <summary>
/// Position, Velocity, Acceleration and Force lie inside Mask (0xF00), and Acceleration (0x300)
/// equals Position|Velocity. These act as values of a masked field, compared as (value &amp; Mask)
/// == Force, rather than as independent bits.
/// </summary>
internal enum ObjectAttributeFlags : int {
    ForceFeedbackActuator =       0x00000001,
    ForceFeedbackTrigger =        0x00000002,
    Polled =                      0x00008000,
    Position =                    0x00000100,
    Velocity =                    0x00000200,
    Acceleration =                0x00000300,
    Force =                       0x00000400,
    Mask =                        0x00000F00,
    GuidIsUsage =                 0x00010000
}

internal enum GamepadApi : int
{
    None = 0,
    XInput = 1,
    WindowsGamingInput = 2
}

[StructLayout(LayoutKind.Sequential)]
internal struct TaggedValue {
     public int Tag;
     public JoystickSnapshot Payload;
}

[Flags()]
internal enum EffectParameter : int {
    None = 0,
    /// <summary>
    /// Because 0x300 is 0x100|0x200, testing Acceleration for the Position or Velocity bit
    /// succeeds.
    /// </summary>
    Acceleration = 0x00000300,
    Force = 0x00000400,
    Position = 0x00000100,
    Velocity = 0x00000200,
}

/// <summary>
/// Two ushorts with Pack=2 fill exactly the declared 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack=2, Size=4)]
internal struct UInt16Pair {
    public ushort First;
    public ushort Second;
}

internal struct IntQuad {
    public int X;
    public int Y;
    public int Z;
    public Identifier Tail;
}

internal interface IRawInputReader {
    AxisType DataFormat { get; }
    HidUsage[] Elements { get; }
}

internal interface IEventNotifier {
    event Action<EventArgs> Connected;
    event Action<EventArgs> Disconnected;
    void Poll();
}

/// <summary>
/// Any takes 255, the byte maximum, while the named slots are zero-based, so One is 0 and Four is
/// 3.
/// </summary>
internal enum ElementIndex : byte {
    Any = 255,
    One = 0,
    Two = 1,
    Three = 2,
    Four = 3,
}

internal interface IConnectable {
    bool IsConnected { get; }
}
