/// <summary>
/// Three focus states, with None at zero before LostFocus and GainedFocus.
/// </summary>
internal enum FocusState
{
	None,
	LostFocus,
	GainedFocus
}
