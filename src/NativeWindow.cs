/*
 * Wraps a Win32 window, optionally message-only, and passes its messages to a delegate supplied by
 * the caller. The constructor registers a window class that points at the shared static window
 * procedure. It then creates one window of that class, passing itself through a GCHandle so the
 * procedure can bind the new handle to this instance during WM_CREATE. A static table keyed by
 * handle routes later messages to the instance's handler, falls back to DefWindowProc, and drops
 * the entry at WM_NCDESTROY. Dispose destroys the window before unregistering the class, and does
 * so only once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Rewired.Utils.Attributes;

internal class NativeWindow : IDisposable
{
    /// <summary>
    /// Atom returned by RegisterClass. A nonzero value means the class is registered and has to be
    /// unregistered on disposal.
    /// </summary>
    private readonly ushort _classAtom;

    private readonly string _className;

    /// <summary>
    /// Set by the first Dispose call so that later calls do nothing.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Set by StaticWndProc during WM_CREATE, then overwritten with CreateWindowEx's return value,
    /// and zeroed once the window is destroyed.
    /// </summary>
    private nint _handle;

    private int _windowId;

    private uint _windowStyle;

    /// <summary>
    /// Keeps the delegate behind the function pointer given to RegisterClass reachable, because the
    /// garbage collector does not track the pointer's native copy.
    /// </summary>
    private WndProc _wndProc;

    /// <summary>
    /// May be null, in which case every message goes to DefWindowProc.
    /// </summary>
    private WndProc _messageHandler;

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

    [DllImport("user32", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    private static extern bool DestroyWindow(nint hWnd);

    private const uint WM_CREATE = 0x0001;

    private const uint WM_NCDESTROY = 0x0082;

    /// <summary>
    /// The parent that makes a window message-only.
    /// </summary>
    private const nint HWND_MESSAGE = -3;

    /// <summary>
    /// The live windows by handle, which is all the static window procedure gets.
    /// </summary>
    private static readonly Dictionary<nint, NativeWindow> s_windows = new Dictionary<nint, NativeWindow>();

    private readonly bool _messageOnly;

    public nint Handle
    {
        get
        {
            return _handle;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }

    protected virtual void OnDisposing()
    {
        // Destroying the window sends WM_NCDESTROY through StaticWndProc, which removes it from
        // s_windows. The class is unregistered only afterwards because Windows will not unregister
        // a class that still has windows.
        if (_handle != 0)
        {
            DestroyWindow(_handle);
            _handle = 0;
        }
        if (_classAtom != 0)
        {
            UnregisterClass(_className, Marshal.GetHINSTANCE(typeof(NativeWindow).Module));
        }
    }

    private void Dispose(bool disposing)
    {
        if (_disposed) return;
        _disposed = true;
        OnDisposing();
    }

    public NativeWindow(string className, bool messageOnly, WndProc messageHandler)
    {
        _className = className;
        _messageOnly = messageOnly;
        _messageHandler = messageHandler;
        _wndProc = StaticWndProc;
        nint instance = Marshal.GetHINSTANCE(typeof(NativeWindow).Module);
        // Zero means registration failed, and the constructor throws before creating any window.
        _classAtom = (ushort)RegisterWindowClass(className, instance);
        if (_classAtom == 0)
        {
            throw new InvalidOperationException("Could not register window class " + className);
        }
        _handle = CreateNativeWindow(className, instance);
        if (_handle == 0)
        {
            // Undoes the registration so the class name is free again before the exception leaves.
            UnregisterClass(className, instance);
            throw new InvalidOperationException("Could not create a window of class " + className);
        }
    }

    private nint RegisterWindowClass(string className, nint instance)
    {
        NativeModuleInfo windowClass = new NativeModuleInfo
        {
            WindowProc = Marshal.GetFunctionPointerForDelegate(_wndProc),
            Instance = instance,
            ClassName = className
        };
        return RegisterClass(ref windowClass);
    }

    /// <summary>
    /// The window's GCHandle goes in as the creation parameter, so that StaticWndProc can find
    /// the window in WM_CREATE, before CreateWindowEx has returned its handle.
    /// </summary>
    private nint CreateNativeWindow(string className, nint instance)
    {
        GCHandle self = GCHandle.Alloc(this);
        try
        {
            // Position and size are all zero. When _messageOnly is set, the HWND_MESSAGE parent
            // gives a window that receives messages but is never shown.
            return CreateWindowEx(0, className, className, _windowStyle, 0, 0, 0, 0, _messageOnly ? HWND_MESSAGE : 0, 0, instance, GCHandle.ToIntPtr(self));
        }
        finally
        {
            // Freeing the handle right after the call works because WM_CREATE is sent
            // synchronously inside CreateWindowEx, which has already read the handle by then.
            self.Free();
        }
    }

    [MonoPInvokeCallback(typeof(WndProc))]
    private static nint StaticWndProc(nint hWnd, uint msg, nint wParam, nint lParam)
    {
        NativeWindow window;
        lock (s_windows)
        {
            // For WM_CREATE, the window is recovered from the creation parameter and recorded
            // under hWnd, so every later message for hWnd finds it in the table.
            if (msg == WM_CREATE)
            {
                // lParam points to the creation record, whose first field is the creation parameter.
                window = (NativeWindow)GCHandle.FromIntPtr(Marshal.ReadIntPtr(lParam)).Target;
                window._handle = hWnd;
                s_windows[hWnd] = window;
            }
            else if (!s_windows.TryGetValue(hWnd, out window))
            {
                // Messages for handles that are not in the table get default handling, including
                // WM_NCCREATE and any others that arrive before WM_CREATE.
                return DefWindowProc(hWnd, msg, wParam, lParam);
            }
            // WM_NCDESTROY is the last message a window receives, so its entry is removed here,
            // yet this message still reaches the handler below.
            if (msg == WM_NCDESTROY) s_windows.Remove(hWnd);
        }
        // Reading the handler once into a local stops a concurrent SetMessageHandler from making
        // it null between the check and the call. The handler runs after the lock is released.
        WndProc handler = window._messageHandler;
        return handler != null ? handler(hWnd, msg, wParam, lParam) : DefWindowProc(hWnd, msg, wParam, lParam);
    }

    /// <summary>
    /// Applies from the next message onward, and null restores default handling.
    /// </summary>
    public void SetMessageHandler(WndProc messageHandler)
    {
        _messageHandler = messageHandler;
    }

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

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct NativeModuleInfo
    {
        public uint Style;

        public nint WindowProc;

        public int ClassExtraBytes;

        public int WindowExtraBytes;

        public nint Instance;

        public nint Icon;

        public nint Cursor;

        public nint Background;

        public string MenuName;

        public string ClassName;
    }
}
