/*
 * Tests `NativeController`, which reads fixed-size reports from a device path. A regular file
 * yields one report per call until its data runs out, and then `ReadStatus.CriticalError`. A
 * report that is cut short gives `Error`, and a path that doesn't exist is critical on the first
 * read. A FIFO is used to check `Waiting` while no data has arrived, and to check that `Dispose`
 * works while a read is still pending.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public class NativeControllerTests
{
	/// <summary>
	/// `mkfifo` comes from libc, so the FIFO test only runs on Unix-like systems.
	/// </summary>
	[DllImport("libc", SetLastError = true)]
	private static extern int mkfifo(string path, uint mode);

	[Fact]
	public void ReadsEachReportThenTheDeviceIsGone()
	{
		string path = Path.GetTempFileName();
		// Twelve bytes give exactly three 4-byte reports, so the fourth read hits end of file.
		File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 });
		using (var controller = new NativeController(path, 4, 0x1234))
		{
			var report = new byte[4];
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal(NativeController.ReadStatus.Success, controller.ParseReport(report));
				Assert.Equal(new byte[] { (byte)(4 * i + 1), (byte)(4 * i + 2), (byte)(4 * i + 3), (byte)(4 * i + 4) }, report);
			}
			Assert.Equal(NativeController.ReadStatus.CriticalError, controller.ParseReport(report));
		}
		File.Delete(path);
	}

	[Fact]
	public void CutReportIsAnErrorAndMissingPathCritical()
	{
		string path = Path.GetTempFileName();
		// Six bytes give one full report, then a 2-byte remainder that reads as `Error`, then end
		// of file.
		File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5, 6 });
		using (var controller = new NativeController(path, 4, 0))
		{
			var report = new byte[4];
			Assert.Equal(NativeController.ReadStatus.Success, controller.ParseReport(report));
			Assert.Equal(NativeController.ReadStatus.Error, controller.ParseReport(report));
			Assert.Equal(NativeController.ReadStatus.CriticalError, controller.ParseReport(report));
		}
		File.Delete(path);
		using (var missing = new NativeController(path + ".missing", 4, 0))
		{
			Assert.Equal(NativeController.ReadStatus.CriticalError, missing.ParseReport(new byte[4]));
		}
	}

	[Fact]
	public void WaitsForAReportAndDisposesWithAReadPending()
	{
		string path = Path.Combine(Path.GetTempPath(), "hid-" + Guid.NewGuid().ToString("N"));
		// `Convert.ToUInt32("600", 8)` parses octal, giving the permission bits 0600.
		Assert.Equal(0, mkfifo(path, Convert.ToUInt32("600", 8)));
		// Opening the FIFO read-write doesn't block, and it keeps a writer open, so the reader
		// waits instead of seeing end of file.
		using (var device = new FileStream(path, FileMode.Open, FileAccess.ReadWrite))
		{
			var controller = new NativeController(path, 2, 0);
			var report = new byte[2];
			// No bytes have been written yet, so the read reports `Waiting` rather than an error.
			Assert.Equal(NativeController.ReadStatus.Waiting, controller.ParseReport(report));
			device.Write(new byte[] { 7, 9 }, 0, 2);
			device.Flush();
			Assert.Equal(NativeController.ReadStatus.Success, controller.ParseReport(report));
			Assert.Equal(new byte[] { 7, 9 }, report);
			Assert.Equal(NativeController.ReadStatus.Waiting, controller.ParseReport(report));
			controller.Dispose();
			// A second `Dispose` must be harmless, and after disposal any read is critical.
			controller.Dispose();
			Assert.Equal(NativeController.ReadStatus.CriticalError, controller.ParseReport(report));
		}
		File.Delete(path);
	}
}
