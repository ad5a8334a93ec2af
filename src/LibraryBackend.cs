/// <summary>
/// Backend choice enumeration whose only member, SharpDX, has value zero.
/// </summary>
internal enum LibraryBackend
{
	SharpDX
}
