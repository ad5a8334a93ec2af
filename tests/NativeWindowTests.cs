/*
 * Tests `NativeWindow`, which creates a window under a class name and forwards its messages to a
 * replaceable handler. `WM_CREATE` reaches the constructor's handler during construction, and
 * `WM_DESTROY` reaches whichever handler is current at `Dispose`. Disposing unregisters the class,
 * and a second `Dispose` sends nothing more.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class NativeWindowTests
{
	private const uint WM_CREATE = 0x0001;

	private const uint WM_DESTROY = 0x0002;

	[Fact]
	public void HandlerGetsCreateAndReplacedHandlerGetsDestroy()
	{
		var created = new List<nint>();
		var destroyed = new List<nint>();
		var window = new NativeWindow("TestWindow.Create", true, (hWnd, msg, wParam, lParam) =>
		{
			if (msg == WM_CREATE) created.Add(hWnd);
			return 0;
		});
		Assert.NotEqual(0, window.Handle);
		Assert.Equal(new[] { window.Handle }, created);

		nint handle = window.Handle;
		window.SetMessageHandler((hWnd, msg, wParam, lParam) =>
		{
			if (msg == WM_DESTROY) destroyed.Add(hWnd);
			return 0;
		});
		window.Dispose();
		window.Dispose();
		Assert.Equal(new[] { handle }, destroyed);
		Assert.Single(created);

		// The class was unregistered, so its name can be used again.
		new NativeWindow("TestWindow.Create", true, null).Dispose();
	}

	[Fact]
	public void ClassNameInUseIsRefused()
	{
		using (new NativeWindow("TestWindow.Taken", true, null))
		{
			// While the class is still registered, creating another window with that name throws.
			Assert.Throws<InvalidOperationException>(() => new NativeWindow("TestWindow.Taken", false, null));
		}
	}
}
