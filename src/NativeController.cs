using System;
using System.Runtime.CompilerServices;
using Rewired.Utils;
using Rewired.Utils.Classes.Data;
using Rewired.Utils.Attributes;

internal class NativeController : IDisposable
{
    /// <summary>
    /// Members take the values 0 to 4 in declaration order, so Idle is also the default value;
    /// reordering changes both.
    /// </summary>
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

    /// <summary>
    /// Holding the completion delegate in a field keeps it referenced, so it is not collected while
    /// native code may still call it.
    /// </summary>
    private readonly NativeMethods2.CompletionCallback _callback;

    private readonly object _syncRoot;

    private readonly uint _flags;

    private ScopedValue<NativeMethods2.OverlappedBuffer> _overlapped;

    private OperationState _operationState;

    private int _errorCode;

    private bool _isReading;

    private int _bytesRead;

    private int _readCount;

    public readonly int ProductId;

    private bool _disposed;

    /// <summary>
    /// Idle comes first, so a zero-initialized field starts out Idle.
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
    
    private bool IsHandleValid
    {
        get { return false; }
    }

    public NativeController(string devicePath, int bufferSize, int productId)
    {
    }

    public ReadStatus ParseReport(byte[] report)
    {
        ReadStatus status;
        status = default(ReadStatus);
        return status;
    }

    private bool TryBeginRead()
    {
        return false;
    }

    private void ProcessPendingResult()
    {
    }

    private ReadStatus GetResult()
    {
        ReadStatus status;
        status = default(ReadStatus);
        return status;
    }

    private void ResetState()
    {
    }

    private void CloseHandle()
    {
    }

    private void OnReadError()
    {
    }

    private void OnReadSuccess()
    {
    }

    private void ClearOverlapped()
    {
    }

    private void ReleaseBuffer()
    {
    }

    private bool IsPending()
    {
        return false;
    }

    private bool TryOpen()
    {
        return false;
    }

    private void Cleanup()
    {
    }

    /// <summary>
    /// IL2CPP can pass only a static method marked with this attribute to native code, so this
    /// callback must stay static.
    /// </summary>
    [MonoPInvokeCallback(typeof(NativeMethods2.CompletionCallback))]
    private static void OnReadComplete(int errorCode, int bytesTransferred, IntPtr overlapped)
    {
    }

    public void Dispose()
    {
    }

    protected virtual void OnDisposing()
    {
    }

    protected virtual void OnStateChanged(bool disposing)
    {
    }
}
