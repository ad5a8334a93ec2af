using System;
using System.Runtime.InteropServices;

namespace Rewired.Utils.Classes.Data
{
	/// <summary>
	/// A block of unmanaged memory of a fixed length, freed once by Dispose.
	/// </summary>
	internal sealed class NativeBuffer : IDisposable
	{
		public IntPtr Pointer { get; private set; }

		public int Length { get; private set; }

		public NativeBuffer(int length)
		{
			Pointer = Marshal.AllocHGlobal(length);
			Length = length;
		}

		public void CopyTo(byte[] destination, int count)
		{
			Marshal.Copy(Pointer, destination, 0, Math.Min(count, Math.Min(Length, destination.Length)));
		}

		public void Dispose()
		{
			if (Pointer == IntPtr.Zero) return;
			Marshal.FreeHGlobal(Pointer);
			Pointer = IntPtr.Zero;
			Length = 0;
		}
	}
}
