/*
 * Record declared as 20 bytes with 2-byte packing that groups a device kind, a byte-sized subtype,
 * a feature set, a joystick snapshot and a UInt16Pair payload.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Rewired.Libraries.SharpDX.XInput;

[StructLayout(LayoutKind.Sequential, Size = 20, Pack = 2)]
internal struct ControllerInfo2
{
	public DeviceType Kind;

	public ControllerSubType SubType;

	public ControllerFeatures Features;

	public JoystickSnapshot Mapping;

	public UInt16Pair Payload;
}
