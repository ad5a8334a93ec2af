/*
 * Combinable write options, with None at zero and the two flags on separate bits.
 */
using System;

[Flags]
internal enum ReportWriteFlags
{
	None = 0x0,
	WriteDirect = 0x1,
	IgnoreExpectedReportSize = 0x2
}
