using System;
using System.Runtime.InteropServices;

namespace Rewired.Utils
{
	/// <summary>
	/// A struct value copied to native memory that stays at one address until disposed, for
	/// native calls that keep the pointer after they return.
	/// </summary>
	internal sealed class ScopedValue<T> : IDisposable where T : struct
	{
		public IntPtr Pointer { get; private set; }

		public ScopedValue(T value)
		{
			Pointer = Marshal.AllocHGlobal(Marshal.SizeOf<T>());
			Marshal.StructureToPtr(value, Pointer, false);
		}

		public void Dispose()
		{
			if (Pointer == IntPtr.Zero) return;
			Marshal.FreeHGlobal(Pointer);
			Pointer = IntPtr.Zero;
		}
	}
}
