/*
 * Declares managed mirrors of native event records and two private sets of P/Invoke imports from
 * SDL2.dll. EventType supplies the 32-bit codes that sit at byte 0 of every record. Each event
 * struct uses explicit layout, so every field lands on a fixed byte offset and the struct maps
 * byte for byte onto native memory. SdlEvent puts one copy of each event struct one after another
 * rather than overlaying them. SdlNativeWindows and SdlNativeLinux both use the stdcall
 * convention, and the class keeps one piece of shared state, the static platform field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Rewired.Platforms;

/// <summary>
/// All members are static or nested types, so none of them depend on an instance of this class.
/// </summary>
internal class SdlBindings
{
	/// <summary>
	/// Static, so one value is shared by every caller in the process; it holds its type's default
	/// until something assigns it.
	/// </summary>
	private static Platform platform;

	/// <summary>
	/// Backed by uint, so a value fills exactly the 4 bytes each struct reserves at offset 0,
	/// before Timestamp at offset 4.
	/// </summary>
	public enum EventType : uint
	{
		/// <summary>
		/// First member with no initializer, so its value is 0.
		/// </summary>
		SDL_FIRSTEVENT,
		/// <summary>
		/// Members without an initializer count up by one from the last explicit value, so
		/// SDL_APP_TERMINATING is 257 and SDL_APP_DIDENTERFOREGROUND is 262.
		/// </summary>
		SDL_QUIT = 256U,
		SDL_APP_TERMINATING,
		SDL_APP_LOWMEMORY,
		SDL_APP_WILLENTERBACKGROUND,
		SDL_APP_DIDENTERBACKGROUND,
		SDL_APP_WILLENTERFOREGROUND,
		SDL_APP_DIDENTERFOREGROUND,
		/// <summary>
		/// Starts a new block at 512, so SDL_SYSWMEVENT is 513.
		/// </summary>
		SDL_WINDOWEVENT = 512U,
		SDL_SYSWMEVENT,
		/// <summary>
		/// The block runs 768 to 771, with SDL_TEXTINPUT as 771.
		/// </summary>
		SDL_KEYDOWN = 768U,
		SDL_KEYUP,
		SDL_TEXTEDITING,
		SDL_TEXTINPUT,
		/// <summary>
		/// The block runs 1024 to 1027, with SDL_MOUSEWHEEL as 1027.
		/// </summary>
		SDL_MOUSEMOTION = 1024U,
		SDL_MOUSEBUTTONDOWN,
		SDL_MOUSEBUTTONUP,
		SDL_MOUSEWHEEL,
		/// <summary>
		/// The block runs 1536 to 1542, with SDL_JOYDEVICEREMOVED as 1542.
		/// </summary>
		SDL_JOYAXISMOTION = 1536U,
		SDL_JOYBALLMOTION,
		SDL_JOYHATMOTION,
		SDL_JOYBUTTONDOWN,
		SDL_JOYBUTTONUP,
		SDL_JOYDEVICEADDED,
		SDL_JOYDEVICEREMOVED,
		/// <summary>
		/// The block runs 1616 to 1621, with SDL_CONTROLLERDEVICEREMAPPED as 1621.
		/// </summary>
		SDL_CONTROLLERAXISMOTION = 1616U,
		SDL_CONTROLLERBUTTONDOWN,
		SDL_CONTROLLERBUTTONUP,
		SDL_CONTROLLERDEVICEADDED,
		SDL_CONTROLLERDEVICEREMOVED,
		SDL_CONTROLLERDEVICEREMAPPED,
		/// <summary>
		/// The block runs 1792 to 1794, and the gesture block after it runs 2048 to 2050.
		/// </summary>
		SDL_FINGERDOWN = 1792U,
		SDL_FINGERUP,
		SDL_FINGERMOTION,
		SDL_DOLLARGESTURE = 2048U,
		SDL_DOLLARRECORD,
		SDL_MULTIGESTURE,
		SDL_CLIPBOARDUPDATE = 2304U,
		SDL_DROPFILE = 4096U,
		SDL_RENDER_TARGETS_RESET = 8192U,
		SDL_USEREVENT = 32768U,
		SDL_LASTEVENT = 65535U
	}

	/// <summary>
	/// The struct spans 20 bytes: a 12-byte header of Type, Timestamp and WindowId, four single
	/// bytes, and then two 16-bit values at 16 and 18.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct KeyboardEvent
	{
		[FieldOffset(0)]
		public SdlBindings.EventType Type;

		[FieldOffset(4)]
		public uint Timestamp;

		[FieldOffset(8)]
		public int WindowId;

		/// <summary>
		/// State and Repeat are single bytes at 12 and 13, and the two padding bytes at 14 and 15
		/// keep ScanCode at offset 16.
		/// </summary>
		[FieldOffset(12)]
		public byte State;

		[FieldOffset(13)]
		public byte Repeat;

		[FieldOffset(14)]
		public byte Padding1;

		[FieldOffset(15)]
		public byte Padding2;

		[FieldOffset(16)]
		public short ScanCode;

		/// <summary>
		/// Modifiers is read as unsigned, so a value with bit 15 set comes out between 32768 and
		/// 65535 rather than negative.
		/// </summary>
		[FieldOffset(18)]
		public ushort Modifiers;
	}

	/// <summary>
	/// Shares the 20-byte shape of KeyboardEvent: the same header, four single bytes at 12 to 15,
	/// and two 16-bit fields at 16 and 18.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct MouseButtonEvent
	{
		[FieldOffset(0)]
		public SdlBindings.EventType Type;

		[FieldOffset(4)]
		public uint Timestamp;

		[FieldOffset(8)]
		public int WindowId;

		/// <summary>
		/// Button comes before State here, the reverse of JoyButtonEvent, where State is at 12 and
		/// Button at 13; the offsets, not the names, decide which byte each field reads.
		/// </summary>
		[FieldOffset(12)]
		public byte Button;

		[FieldOffset(13)]
		public byte State;

		[FieldOffset(14)]
		public byte Clicks;

		[FieldOffset(15)]
		public byte Padding;

		/// <summary>
		/// X and Y are signed 16-bit, so each covers -32768 to 32767.
		/// </summary>
		[FieldOffset(16)]
		public short X;

		[FieldOffset(18)]
		public short Y;
	}

	/// <summary>
	/// Spans 16 bytes: the header, one Event byte at 12, and three padding bytes that fill out to
	/// 16.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct WindowEvent
	{
		[FieldOffset(0)]
		public SdlBindings.EventType Type;

		[FieldOffset(4)]
		public uint Timestamp;

		[FieldOffset(8)]
		public int WindowId;

		[FieldOffset(12)]
		public byte Event;

		[FieldOffset(13)]
		public byte Padding1;

		[FieldOffset(14)]
		public byte Padding2;

		[FieldOffset(15)]
		public byte Padding3;
	}

	/// <summary>
	/// Spans 16 bytes, with Which at offset 8 where the other structs keep a window id.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct JoyButtonEvent
	{
		[FieldOffset(0)]
		public SdlBindings.EventType Type;

		[FieldOffset(4)]
		public uint Timestamp;

		[FieldOffset(8)]
		public int Which;

		[FieldOffset(12)]
		public byte State;

		[FieldOffset(13)]
		public byte Button;

		[FieldOffset(14)]
		public byte Padding1;

		[FieldOffset(15)]
		public byte Padding2;
	}

	/// <summary>
	/// Covers only the 12-byte header that every struct here starts with, so reading Type and
	/// Timestamp through it gives the same values as reading them through any other struct over the
	/// same bytes.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct CommonEvent
	{
		[FieldOffset(0)]
		public SdlBindings.EventType Type;

		[FieldOffset(4)]
		public uint Timestamp;

		[FieldOffset(8)]
		public int Data;
	}

	/// <summary>
	/// Uses the same byte positions as KeyboardEvent, with X at 16 and Y at 18, for a total of 20
	/// bytes.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct MouseWheelEvent
	{
		[FieldOffset(0)]
		public SdlBindings.EventType Type;

		[FieldOffset(4)]
		public uint Timestamp;

		[FieldOffset(8)]
		public int WindowId;

		[FieldOffset(12)]
		public byte State;

		[FieldOffset(13)]
		public byte Repeat;

		[FieldOffset(14)]
		public byte Padding1;

		[FieldOffset(15)]
		public byte Padding2;

		[FieldOffset(16)]
		public short X;

		[FieldOffset(18)]
		public ushort Y;
	}

	/// <summary>
	/// Spans 16 bytes, with State at 12 and Hat at 13.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct JoyHatEvent
	{
		[FieldOffset(0)]
		public SdlBindings.EventType Type;

		[FieldOffset(4)]
		public uint Timestamp;

		[FieldOffset(8)]
		public int WindowId;

		[FieldOffset(12)]
		public byte State;

		[FieldOffset(13)]
		public byte Hat;

		[FieldOffset(14)]
		public byte Padding1;

		[FieldOffset(15)]
		public byte Padding2;
	}

	/// <summary>
	/// Has the same 12-byte shape as CommonEvent, with the int at offset 8 named Value.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct QuitEvent
	{
		[FieldOffset(0)]
		public SdlBindings.EventType Type;

		[FieldOffset(4)]
		public uint Timestamp;

		[FieldOffset(8)]
		public int Value;
	}

	/// <summary>
	/// Each member starts where the previous one ends, so none of them overlap. For example,
	/// Keyboard runs from 4 to 24, and 4 + 20 = 24 is where MouseButton begins; the whole struct is
	/// 136 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct SdlEvent
	{
		/// <summary>
		/// Only this outer Type sits at byte 0. Each nested struct's own Type field sits at that
		/// member's start offset, so Keyboard.Type is at byte 4.
		/// </summary>
		[FieldOffset(0)]
		public SdlBindings.EventType Type;

		[FieldOffset(4)]
		public SdlBindings.KeyboardEvent Keyboard;

		[FieldOffset(24)]
		public SdlBindings.MouseButtonEvent MouseButton;

		/// <summary>
		/// Starts at 44 because MouseButton takes 20 bytes from 24, and ends at 60 where JoyButton
		/// starts.
		/// </summary>
		[FieldOffset(44)]
		public SdlBindings.WindowEvent Window;

		[FieldOffset(60)]
		public SdlBindings.JoyButtonEvent JoyButton;

		[FieldOffset(76)]
		public SdlBindings.CommonEvent Any;

		/// <summary>
		/// Starts at 88, after the 12-byte Any, and its 20 bytes end at 108 where JoyHat starts.
		/// </summary>
		[FieldOffset(88)]
		public SdlBindings.MouseWheelEvent MouseWheel;

		[FieldOffset(108)]
		public SdlBindings.JoyHatEvent JoyHat;

		/// <summary>
		/// Last member, at 124; its 12 bytes end the struct at 136.
		/// </summary>
		[FieldOffset(124)]
		public SdlBindings.QuitEvent Quit;
	}

	/// <summary>
	/// Private, so only members of SdlBindings can call these imports. Each one is bound by its
	/// exact EntryPoint string when it is first called, not when the class loads, so a missing
	/// library or entry point throws at that first call.
	/// </summary>
	private class SdlNativeWindows
	{
		/// <summary>
		/// PreserveSig returns the native int as is instead of turning it into an exception, so the
		/// caller has to check the result.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "bFS6LK3Lb9XewvFwuMg7ZmG6u8RA@4", ExactSpelling = true)]
		public extern static int Init(uint flags);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ep9U06UEkKtxpWMzDDPLlLtOA5Z2@0", ExactSpelling = true)]
		public extern static void Quit();

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "xN5yxJI6cqJEYLJmN1aBORq2fI3A@0", ExactSpelling = true)]
		public extern static int WasInitialized();

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "t9MYOjYguSdlIyPJRKywcHWdMv2@4", ExactSpelling = true)]
		public extern static int GetWindowFlags(nint handle);

		/// <summary>
		/// Returns a raw pointer rather than a string, so the marshaller neither reads nor frees
		/// the text; turning it into a string and managing its lifetime are left to the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "xqPcTtnwgEQQY7KZrKiCMcFm6tHB@4", ExactSpelling = true)]
		private static extern nint GetErrorMessageNative(nint handle);

		/// <summary>
		/// Returns the 16-byte Guid by value, so the caller gets its own copy of the bytes.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "jFdGBh8TXYNDAtCNBEHuKSyuDCjA@4", ExactSpelling = true)]
		public extern static Guid GetEventGuid(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "TEQWQ0TIECRE5898FXJVQE2Z7RdR@4", ExactSpelling = true)]
		public extern static Guid GetDeviceGuid(int index);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "OCr9dksJhrMpMg0UfPzmGoX6fGKC@4", ExactSpelling = true)]
		public extern static int GetJoystickIndex(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "sEN0qvzXlBw9FoLaZR4uGC62vdge@4", ExactSpelling = true)]
		public extern static int GetControllerType(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "wsDHDFCjUkR2f8hcFtfFiyl8dzVB@4", ExactSpelling = true)]
		public extern static int GetPixelFormat(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "hmgcWy37rFfBofuIwfiCQ9Ecd8Ba@4", ExactSpelling = true)]
		public extern static int GetRendererFlags(nint handle);

		/// <summary>
		/// The result is a bare nint, not a SafeHandle, so nothing releases it automatically;
		/// DestroyWindow takes a handle of the same type.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "AcM10TAs4HWvQnZ1HCvCEicya8oC@4", ExactSpelling = true)]
		public extern static nint CreateWindow(int index);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "kXss5arGhKIm58k8pUSZD33har8g@4", ExactSpelling = true)]
		public extern static void DestroyWindow(nint handle);

		/// <summary>
		/// With default marshalling, the bool is read from a 4-byte native value, and any nonzero
		/// value becomes true.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "hxOngscSmxe8u5kvgAVlVQ3wQkXA@4", ExactSpelling = true)]
		public extern static bool IsFullscreen(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "YSduHD7OeDrNm42Tafdjr0uPaLLB@4", ExactSpelling = true)]
		public extern static bool IsEnabled(int index);

		/// <summary>
		/// Returns a bare handle that nothing closes automatically; CloseJoystick takes a handle of
		/// the same type.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "KVKXZpj8we5tlZarabHgxOKPSDjA@4", ExactSpelling = true)]
		public extern static nint OpenJoystick(int index);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "tdJNbnRjLD01BiGLXCisH0xyGVFg@4", ExactSpelling = true)]
		public extern static void CloseJoystick(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SEVgyvIMOHBcWSkwpzWVMWauNBSB@4", ExactSpelling = true)]
		public extern static bool HasRumble(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "R5XsE084TKuPGv4RhYqpDaLF08EC@4", ExactSpelling = true)]
		public extern static nint CreateRenderer(nint handle);

		/// <summary>
		/// Like GetErrorMessageNative, returns a pointer, and the marshaller does not copy or free
		/// what it points to.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "TR08QvKoi9OIHbDaBhdhXtCxFCiU@4", ExactSpelling = true)]
		private static extern nint GetDeviceNameNative(nint handle);

		/// <summary>
		/// The Guid is passed by value, so all 16 bytes are copied into the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "JiNqNrTXPAbxIzOYUx9FaN37UoHg@16", ExactSpelling = true)]
		private static extern nint GuidToStringNative(Guid guid);

		/// <summary>
		/// With no CharSet given, the string is marshalled as a null-terminated ANSI copy, and a
		/// null string arrives as a null pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "Wd9hGna44cL8tKqTolCOLHjQ2u0B@4", ExactSpelling = true)]
		public extern static int ParseHint(string value);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "UkgtxtBw2xD4BQLtsYAwbgj1yCkg@4", ExactSpelling = true)]
		public extern static void FreeSurface(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "hJAg1VgqkiL9uPkFAaKQgV61Kav@4", ExactSpelling = true)]
		public extern static nint LoadTexture(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "NEFp88HSxi5L6yNZuXUlasG68bDA@4", ExactSpelling = true)]
		public extern static int GetTicks(nint handle);

		/// <summary>
		/// The float and the uint are passed by value next to the handle, with no conversion.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "YE6sjNUEilrtdHfVfRJwvkL1VnCA@8", ExactSpelling = true)]
		public extern static int SetGain(nint handle, float gain, uint duration);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "oI77HF9ReXu9T3t8ZfzUgRcfcvtC@4", ExactSpelling = true)]
		public extern static int GetMouseState(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "JUBueNnjya8brftXxuBZPrFkQbmA@4", ExactSpelling = true)]
		public extern static int GetKeyState(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "lA8GuBaB4vqIbnoNUIWLZVtABXFg@4", ExactSpelling = true)]
		public extern static int GetModState(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "j0W0lBaNydyiHMkPEjcOtvwdTlOB@4", ExactSpelling = true)]
		public extern static int GetScancode(nint handle);
	}

	/// <summary>
	/// Declares the same member names, library, entry points and calling convention as
	/// SdlNativeWindows, so both classes bind to the same native functions and the notes on those
	/// members apply here too.
	/// </summary>
	private class SdlNativeLinux
	{
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "bFS6LK3Lb9XewvFwuMg7ZmG6u8RA@4", ExactSpelling = true)]
		public extern static int Init(uint flags);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ep9U06UEkKtxpWMzDDPLlLtOA5Z2@0", ExactSpelling = true)]
		public extern static void Quit();

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "xN5yxJI6cqJEYLJmN1aBORq2fI3A@0", ExactSpelling = true)]
		public extern static int WasInitialized();

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "t9MYOjYguSdlIyPJRKywcHWdMv2@4", ExactSpelling = true)]
		public extern static int GetWindowFlags(nint handle);

		/// <summary>
		/// Returns a raw pointer, so reading and managing the text is the caller's concern, as with
		/// the matching Windows declaration.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "xqPcTtnwgEQQY7KZrKiCMcFm6tHB@4", ExactSpelling = true)]
		private static extern nint GetErrorMessageNative(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "jFdGBh8TXYNDAtCNBEHuKSyuDCjA@4", ExactSpelling = true)]
		public extern static Guid GetEventGuid(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "TEQWQ0TIECRE5898FXJVQE2Z7RdR@4", ExactSpelling = true)]
		public extern static Guid GetDeviceGuid(int index);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "OCr9dksJhrMpMg0UfPzmGoX6fGKC@4", ExactSpelling = true)]
		public extern static int GetJoystickIndex(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "sEN0qvzXlBw9FoLaZR4uGC62vdge@4", ExactSpelling = true)]
		public extern static int GetControllerType(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "wsDHDFCjUkR2f8hcFtfFiyl8dzVB@4", ExactSpelling = true)]
		public extern static int GetPixelFormat(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "hmgcWy37rFfBofuIwfiCQ9Ecd8Ba@4", ExactSpelling = true)]
		public extern static int GetRendererFlags(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "AcM10TAs4HWvQnZ1HCvCEicya8oC@4", ExactSpelling = true)]
		public extern static nint CreateWindow(int index);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "kXss5arGhKIm58k8pUSZD33har8g@4", ExactSpelling = true)]
		public extern static void DestroyWindow(nint handle);

		/// <summary>
		/// Any nonzero 4-byte native value comes back as true.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "hxOngscSmxe8u5kvgAVlVQ3wQkXA@4", ExactSpelling = true)]
		public extern static bool IsFullscreen(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "YSduHD7OeDrNm42Tafdjr0uPaLLB@4", ExactSpelling = true)]
		public extern static bool IsEnabled(int index);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "KVKXZpj8we5tlZarabHgxOKPSDjA@4", ExactSpelling = true)]
		public extern static nint OpenJoystick(int index);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "tdJNbnRjLD01BiGLXCisH0xyGVFg@4", ExactSpelling = true)]
		public extern static void CloseJoystick(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SEVgyvIMOHBcWSkwpzWVMWauNBSB@4", ExactSpelling = true)]
		public extern static bool HasRumble(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "R5XsE084TKuPGv4RhYqpDaLF08EC@4", ExactSpelling = true)]
		public extern static nint CreateRenderer(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "TR08QvKoi9OIHbDaBhdhXtCxFCiU@4", ExactSpelling = true)]
		private static extern nint GetDeviceNameNative(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "JiNqNrTXPAbxIzOYUx9FaN37UoHg@16", ExactSpelling = true)]
		private static extern nint GuidToStringNative(Guid guid);

		/// <summary>
		/// Under default marshalling, the string is copied to a null-terminated ANSI buffer for the
		/// call.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "Wd9hGna44cL8tKqTolCOLHjQ2u0B@4", ExactSpelling = true)]
		public extern static int ParseHint(string value);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "UkgtxtBw2xD4BQLtsYAwbgj1yCkg@4", ExactSpelling = true)]
		public extern static void FreeSurface(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "hJAg1VgqkiL9uPkFAaKQgV61Kav@4", ExactSpelling = true)]
		public extern static nint LoadTexture(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "NEFp88HSxi5L6yNZuXUlasG68bDA@4", ExactSpelling = true)]
		public extern static int GetTicks(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "YE6sjNUEilrtdHfVfRJwvkL1VnCA@8", ExactSpelling = true)]
		public extern static int SetGain(nint handle, float gain, uint duration);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "oI77HF9ReXu9T3t8ZfzUgRcfcvtC@4", ExactSpelling = true)]
		public extern static int GetMouseState(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "JUBueNnjya8brftXxuBZPrFkQbmA@4", ExactSpelling = true)]
		public extern static int GetKeyState(nint handle);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "lA8GuBaB4vqIbnoNUIWLZVtABXFg@4", ExactSpelling = true)]
		public extern static int GetModState(nint handle);

		/// <summary>
		/// PreserveSig returns the native int directly, so no failure is turned into an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DllImport("SDL2.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "j0W0lBaNydyiHMkPEjcOtvwdTlOB@4", ExactSpelling = true)]
		public extern static int GetScancode(nint handle);
	}
}
