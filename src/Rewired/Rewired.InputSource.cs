/*
 * Input source kinds, with None at zero followed by RawInput, DirectInput, XInput and ManualHID.
 */
namespace Rewired
{
internal enum InputSource
{
	None,
	RawInput,
	DirectInput,
	XInput,
	ManualHID
}
}
