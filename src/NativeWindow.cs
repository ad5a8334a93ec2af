using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Rewired.Utils.Attributes;

internal class NativeWindow : IDisposable
{
    private readonly ushort _classAtom;

    private readonly string _className;

    private bool _disposed;

    private nint _handle;

    private int _windowId;

    private uint _windowStyle;

    /// <summary>
    /// Kept in a field so the delegate handed to native code stays referenced; if it were
    /// collected, a later message would call through a freed pointer.
    /// </summary>
    private WndProc _wndProc;

    private WndProc _messageHandler;

    /// <summary>
    /// Returns 0 on failure, such as when the class name is already registered.
    /// </summary>
    [DllImport("user32", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    private static extern ushort RegisterClass([In] ref NativeModuleInfo windowClass);

    [DllImport("user32", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    private static extern bool UnregisterClass(string className, nint instance);

    [DllImport("user32", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    private static extern nint CreateWindowEx(uint exStyle, string className, string windowName, uint style, int x, int y, int width, int height, nint parent, nint menu, nint instance, nint param);

    [DllImport("user32", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    private static extern nint DefWindowProc(nint hWnd, uint msg, nint wParam, nint lParam);

    /// <summary>
    /// Win32 allows this only on the thread that created the window, and it must run before
    /// UnregisterClass, which fails while a window of the class exists.
    /// </summary>
    [DllImport("user32", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    private static extern bool DestroyWindow(nint hWnd);

    public nint Handle
    {
        get
        {
            return 0;
        }
    }

    public void Dispose()
    {
    }

    protected virtual void OnDisposing()
    {
    }

    private void Dispose(bool disposing)
    {
    }

    public NativeWindow(string className, bool messageOnly, WndProc messageHandler)
    {
    }

    private nint RegisterWindowClass(string className, nint instance)
    {
        return 0;
    }

    private nint CreateNativeWindow(string className, nint instance)
    {
        return 0;
    }

    /// <summary>
    /// Static and marked for Mono so an ahead-of-time build can give native code an entry point; it
    /// cannot capture an instance of this class.
    /// </summary>
    [MonoPInvokeCallback(typeof(WndProc))]
    private static nint StaticWndProc(nint hWnd, uint msg, nint wParam, nint lParam)
    {
        return 0;
    }

    public void SetMessageHandler(WndProc messageHandler)
    {
    }

    /// <summary>
    /// Must keep the stdcall convention and four-argument shape of a Win32 window procedure.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate nint WndProc(nint hWnd, uint msg, nint wParam, nint lParam);

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct WindowClassEx
    {
        public nint ProcessHandle;

        public nint ThreadHandle;

        public nint ParentHandle;

        public nint OwnerHandle;

        public int ProcessId;

        public int ThreadId;

        public int Flags;

        public int Priority;

        public int ExitCode;

        public nint StackBase;

        public nint StackLimit;

        public uint Checksum;
    }

    /// <summary>
    /// Sequential layout makes field order the native order, so reordering fields changes what
    /// native code reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct NativeModuleInfo
    {
        public uint Size;

        public nint Buffer;

        public int Offset;

        public int Count;

        public nint Pointer;

        public nint Address;

        public nint Context;

        public nint Reserved;

        public string Title;

        public string Description;
    }
}
