/// <summary>
/// Two execution modes that distinguish synchronous from asynchronous handling.
/// </summary>
internal enum ExecutionMode
{
	Synchronous,
	Asynchronous
}
