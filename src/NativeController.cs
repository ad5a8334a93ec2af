/*
 * Opens a device path for reading and polls it with overlapped reads whose completion routine only
 * runs during alertable waits. Callers call ParseReport repeatedly. It opens the handle lazily,
 * starts a read when none is active, then does a zero-length alertable sleep so that a finished
 * read's routine can run. Only after that does it turn the routine's pending result into a
 * reported status, copying the bytes on success. Each read moves through the states Idle, Waiting,
 * SuccessPending or ErrorPending, FinishedSuccess or FinishedError, and back to Idle. Polling and
 * disposal are serialized by _syncRoot.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Rewired.Utils;
using Rewired.Utils.Classes.Data;
using Rewired.Utils.Attributes;

internal class NativeController : IDisposable
{
    public enum ReadStatus
    {
        Idle,
        Success,
        Error,
        Waiting,
        CriticalError
    }

    private readonly string _devicePath;

    private IntPtr _handle;

    private readonly NativeBuffer _buffer;

    private readonly int _bufferSize;

    private readonly NativeMethods2.CompletionCallback _callback;

    private readonly object _syncRoot;

    private readonly uint _flags;

    /// <summary>
    /// Native overlapped record for the current read. It is freed when the read finishes, fails to
    /// start, or is cleaned up.
    /// </summary>
    private ScopedValue<NativeMethods2.OverlappedBuffer> _overlapped;

    private OperationState _operationState;

    private int _errorCode;

    /// <summary>
    /// Set when ReadFileEx succeeds and cleared by the completion routine. Cleanup waits on it
    /// before closing the handle.
    /// </summary>
    private bool _isReading;

    private int _bytesRead;

    private int _readCount;

    public readonly int ProductId;

    private bool _disposed;

    /// <summary>
    /// The two Pending states are set by the completion routine. ParseReport turns them into
    /// Finished states and returns to Idle once it has reported them.
    /// </summary>
    private enum OperationState
    {
        Idle,
        Waiting,
        ErrorPending,
        FinishedError,
        SuccessPending,
        FinishedSuccess
    }
    
    private const uint GENERIC_READ = 0x80000000;

    private const int FILE_SHARE_READ_WRITE = 3;

    private const int OPEN_EXISTING = 3;

    private const uint FILE_FLAG_OVERLAPPED = 0x40000000;

    /// <summary>
    /// Both zero and InvalidHandle mean no device is open.
    /// </summary>
    private bool IsHandleValid
    {
        get { return _handle != IntPtr.Zero && _handle != NativeMethods2.InvalidHandle; }
    }

    public NativeController(string devicePath, int bufferSize, int productId)
    {
        _devicePath = devicePath;
        _bufferSize = bufferSize;
        ProductId = productId;
        _buffer = new NativeBuffer(bufferSize);
        // Keeping the delegate in a field keeps it alive for as long as native code may call it.
        _callback = OnReadComplete;
        _syncRoot = new object();
        _flags = FILE_FLAG_OVERLAPPED;
        // Starting invalid makes the first ParseReport call open the device.
        _handle = NativeMethods2.InvalidHandle;
    }

    /// <summary>
    /// Opens the device when needed, starts a read when none is pending and lets finished reads
    /// complete; on Success the report is in report.
    /// </summary>
    public ReadStatus ParseReport(byte[] report)
    {
        ReadStatus status;
        lock (_syncRoot)
        {
            // The handle stays invalid after a failed open, so the next call tries to open again.
            if (_disposed || (!IsHandleValid && !TryOpen()))
            {
                return ReadStatus.CriticalError;
            }
            if (_operationState == OperationState.Idle && !TryBeginRead())
            {
                // Closing the device here means the next call reopens it before retrying the read.
                Cleanup();
                return ReadStatus.CriticalError;
            }
            // A zero-millisecond alertable sleep lets a queued completion routine run on this
            // thread now, without blocking.
            NativeMethods2.SleepEx(0, true);
            ProcessPendingResult();
            status = GetResult();
            if (status == ReadStatus.Success)
            {
                _buffer.CopyTo(report, _bytesRead);
            }
        }
        return status;
    }

    /// <summary>
    /// A read with a completion routine leaves the overlapped record's event handle to the caller,
    /// so it carries this controller to OnReadComplete; the routine frees it.
    /// </summary>
    private bool TryBeginRead()
    {
        // The GCHandle is passed through EventHandle so that the static routine can find this
        // controller.
        GCHandle self = GCHandle.Alloc(this);
        ClearOverlapped();
        _overlapped = new ScopedValue<NativeMethods2.OverlappedBuffer>(new NativeMethods2.OverlappedBuffer { EventHandle = GCHandle.ToIntPtr(self) });
        _isReading = NativeMethods2.ReadFileEx(_handle, _buffer.Pointer, (uint)_bufferSize, _overlapped.Pointer, _callback);
        if (!_isReading)
        {
            _errorCode = Marshal.GetLastPInvokeError();
            // The routine won't run for a read that never started, so the handle is freed here.
            self.Free();
            ClearOverlapped();
            return false;
        }
        _operationState = OperationState.Waiting;
        return true;
    }

    private void ProcessPendingResult()
    {
        if (_operationState == OperationState.SuccessPending)
        {
            OnReadSuccess();
        }
        else if (_operationState == OperationState.ErrorPending)
        {
            OnReadError();
        }
    }

    /// <summary>
    /// Reporting a Finished state resets to Idle, so the next call starts a fresh read. Waiting is
    /// left as it is.
    /// </summary>
    private ReadStatus GetResult()
    {
        ReadStatus status;
        switch (_operationState)
        {
            case OperationState.Waiting:
                status = ReadStatus.Waiting;
                break;
            case OperationState.FinishedSuccess:
                status = ReadStatus.Success;
                ResetState();
                break;
            case OperationState.FinishedError:
                status = ReadStatus.Error;
                ResetState();
                break;
            default:
                status = ReadStatus.Idle;
                break;
        }
        return status;
    }

    private void ResetState()
    {
        _operationState = OperationState.Idle;
    }

    private void CloseHandle()
    {
        if (IsHandleValid)
        {
            NativeMethods2.CloseHandle(_handle);
        }
        _handle = NativeMethods2.InvalidHandle;
    }

    private void OnReadError()
    {
        _operationState = OperationState.FinishedError;
        ClearOverlapped();
    }

    private void OnReadSuccess()
    {
        _readCount++;
        _operationState = OperationState.FinishedSuccess;
        ClearOverlapped();
    }

    private void ClearOverlapped()
    {
        if (_overlapped != null)
        {
            _overlapped.Dispose();
            _overlapped = null;
        }
    }

    private void ReleaseBuffer()
    {
        _buffer.Dispose();
    }

    private bool IsPending()
    {
        return _isReading;
    }

    /// <summary>
    /// Opens an existing device for reading, with read and write sharing and the overlapped flag.
    /// On failure it records the error code and leaves the handle invalid.
    /// </summary>
    private bool TryOpen()
    {
        NativeMethods2.HandleState security = new NativeMethods2.HandleState { Length = Marshal.SizeOf<NativeMethods2.HandleState>() };
        _handle = NativeMethods2.CreateFile(_devicePath, GENERIC_READ, FILE_SHARE_READ_WRITE, ref security, OPEN_EXISTING, (int)_flags, 0);
        if (!IsHandleValid)
        {
            _errorCode = Marshal.GetLastPInvokeError();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Cancels a pending read and waits, alertable, for its routine to run before the handle is
    /// closed, since the routine still writes to this controller.
    /// </summary>
    private void Cleanup()
    {
        if (IsPending())
        {
            NativeMethods2.CancelIo(_handle);
            // Each 10 ms alertable sleep gives the cancelled read's routine a chance to run. The
            // loop ends once it clears _isReading.
            while (IsPending())
            {
                NativeMethods2.SleepEx(10, true);
            }
        }
        CloseHandle();
        ClearOverlapped();
        ResetState();
    }

    /// <summary>
    /// Recovers the controller from EventHandle and frees that GCHandle. It then records the error
    /// code and byte count, and an error code of 0 marks success. It takes no lock and relies on
    /// running inside the alertable sleeps of ParseReport or Cleanup, which already hold _syncRoot.
    /// </summary>
    [MonoPInvokeCallback(typeof(NativeMethods2.CompletionCallback))]
    private static void OnReadComplete(int errorCode, int bytesTransferred, IntPtr overlapped)
    {
        NativeMethods2.OverlappedBuffer record = Marshal.PtrToStructure<NativeMethods2.OverlappedBuffer>(overlapped);
        GCHandle self = GCHandle.FromIntPtr(record.EventHandle);
        NativeController controller = (NativeController)self.Target;
        self.Free();
        controller._isReading = false;
        controller._errorCode = errorCode;
        controller._bytesRead = bytesTransferred;
        controller._operationState = errorCode == 0 ? OperationState.SuccessPending : OperationState.ErrorPending;
    }

    public void Dispose()
    {
        Dispose(true);
    }

    protected virtual void OnDisposing()
    {
        Cleanup();
    }

    /// <summary>
    /// The _disposed flag makes repeat calls do nothing and makes later ParseReport calls return
    /// CriticalError. The pending read is cancelled only when disposing, but the buffer is released
    /// either way.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        lock (_syncRoot)
        {
            if (_disposed) return;
            _disposed = true;
            if (disposing)
            {
                OnDisposing();
            }
            ReleaseBuffer();
        }
    }
}
