/*
 * Declares interop signatures for kernel32 file and handle functions and for a further set of
 * native entry points, along with the structs and the callback delegate that cross the boundary
 * with them. On the asynchronous read path, CreateFile yields a handle, and ReadFileEx queues a
 * read on it with a buffer, an OVERLAPPED-shaped block and a CompletionCallback. That callback
 * runs only after the issuing thread enters an alertable wait, such as SleepEx with alertable set
 * to true. CancelIo and CloseHandle end the outstanding work and release the handle.
 * CachedIdentifier is mutable static state shared by every caller of the class.
 */
#nullable disable warnings
using System;
using System.Runtime.InteropServices;

internal static class NativeMethods2
{
    /// <summary>
    /// Equals INVALID_HANDLE_VALUE, which CreateFileW returns on failure. Compare CreateFile's
    /// result against this value rather than zero, then read Marshal.GetLastWin32Error for the
    /// cause.
    /// </summary>
    internal static readonly nint InvalidHandle = -1;

    /// <summary>
    /// Because this is a struct, reading it yields a copy, so an update only takes effect when the
    /// field itself is assigned.
    /// </summary>
    internal static NativeMethods2.IdentifierPair CachedIdentifier;

    /// <summary>
    /// PreserveSig hands the native return value back as declared instead of turning it into an
    /// exception. SetLastError lets Marshal.GetLastWin32Error explain a false result. After the
    /// handle is closed, later CancelIo or ReadFileEx calls on it fail.
    /// </summary>
    [DllImport("kernel32", SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool CloseHandle(nint handle);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool AssociateHandleWithPort(nint p0, nint p1);

    /// <summary>
    /// Cancels only the I/O that the calling thread issued on this handle. Completion routines for
    /// cancelled ReadFileEx requests are still queued, with an aborted error code, and run at that
    /// thread's next alertable wait.
    /// </summary>
    [DllImport("kernel32", SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool CancelIo(nint file);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern nint CreatePort(nint p0, int p1, int p2, nint p3);

    /// <summary>
    /// The EntryPoint binds to the wide-character export, and CharSet.Unicode marshals fileName as
    /// UTF-16. securityAttributes goes by reference, so native code receives a pointer to a
    /// HandleState whose Length must already hold the struct's byte size.
    /// </summary>
    [DllImport("kernel32", EntryPoint = "CreateFileW", CharSet = CharSet.Unicode, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern nint CreateFile(string fileName, uint desiredAccess, int shareMode, ref HandleState securityAttributes, int creationDisposition, int flagsAndAttributes, int templateFile);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool WaitForCompletion(nint p0, [Out] nint p1, uint p2, out uint p3, nint p4);

    /// <summary>
    /// Returning true means only that the read was queued. The buffer and overlapped pointers must
    /// stay valid until the callback fires. The delegate must also be kept reachable, for example
    /// in a field, because the marshaller does not keep it alive after this call returns.
    /// </summary>
    [DllImport("kernel32", SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool ReadFileEx(nint file, [Out] nint buffer, uint numberOfBytesToRead, nint overlapped, CompletionCallback completionRoutine);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern uint ReadStatusCode(nint p0, int p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool ReceiveInto(nint p0, nint p1, uint p2, out uint p3, nint p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool SendFrom(nint p0, nint p1, uint p2, nint p3, nint p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void SetHandleValue(nint p0, int p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool QueryFlag(nint p0, nint p1, out int p2, bool p3);

    /// <summary>
    /// With alertable true, queued completion routines run during the wait, and the call returns
    /// early with WAIT_IO_COMPLETION. Without it, or when nothing is queued, the call returns 0
    /// once the interval ends.
    /// </summary>
    [DllImport("kernel32", SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern uint SleepEx(int milliseconds, bool alertable);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    public static extern bool ReceiveMessage(nint p0, ref ServiceInfo p1, int p2, ref int p3, nint p4, int p5, ref int p6);

    /// <summary>
    /// Every ref argument is passed as a pointer, so native code writes its results straight into
    /// the caller's variables.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    public static extern bool ReceiveMessageEx(nint p0, ref ServiceInfo p1, ref IdentifierPair p2, ref ulong p3, nint p4, int p5, ref int p6, uint p7);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool BindAddress(nint p0, int p1, ref ServiceInfo p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern int GetLastErrorCode(nint p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool ExecuteIoctl(nint p0, ref ServiceInfo p1, ref Guid p2, int p3, ref ProtocolInfo p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern nint OpenProviderHandle(ref Guid p0, string p1, int p2, int p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool SendBuffer(nint p0, ref ProtocolInfo p1, nint p2, int p3, ref int p4, nint p5);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool SendNamedBuffer(nint p0, ref ProtocolInfo p1, ref NamedValue p2, int p3, ref int p4, nint p5);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool PostCompletion(nint p0, ref ServiceInfo p1, nint p2, uint p3, out uint p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern int ReadCounter(out uint p0, uint p1, uint p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern int WriteCounter(uint p0, nint p1, int p2, uint p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern int ResolveTimeout(out uint p0, uint p1, uint p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern int ScaleValue(out uint p0, uint p1, uint p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern int ClampValue(out uint p0, uint p1, uint p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool FetchEventRecord(nint p0, ref EventRecord p1);

    /// <summary>
    /// A byte array is pinned only for the duration of the call and passed as a pointer to its
    /// first element, so native code must not keep that pointer afterwards.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool WriteBytes(nint p0, byte[] p1, int p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool ConnectEndpoint(nint p0, nint p1, int p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void ResetGuid(ref Guid p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool ExchangeHandle(nint p0, ref nint p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool IsHandleReady(nint p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool RegisterHandle(nint p0, nint p1, int p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern int ReadShortTable(nint p0, ref ShortTable p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern int ControlShort(short p0, nint p1, ref short p2, nint p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool BindSocket(nint p0, nint p1, int p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool ListenSocket(nint p0, nint p1, int p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern bool AcceptConnection(nint p0, nint p1, int p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern int ControlShortAsync(short p0, nint p1, ref short p2, nint p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    public static extern int TransmitData(int p0, ushort p1, ushort p2, nint p3, ref uint p4, nint p5, nint p6, uint p7);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    public static extern int TransmitFileData(int p0, ushort p1, ushort p2, ushort p3, nint p4, ushort p5, nint p6, nint p7, uint p8);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    public static extern int SetOption(int p0, nint p1, ref uint p2, nint p3, nint p4, uint p5);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    public static extern int ShutdownSocket(int p0, nint p1);

    /// <summary>
    /// Mirrors OVERLAPPED field for field: Internal, InternalHigh, Offset, OffsetHigh and hEvent.
    /// The size is 8+8+4+4+8 = 32 bytes in a 64-bit process and 20 in a 32-bit one. ReadFileEx
    /// takes it as a raw pointer, so it must live in memory that does not move.
    /// </summary>
    internal struct OverlappedBuffer
    {
        /// <summary>
        /// Being static, this takes no space in the marshalled layout.
        /// </summary>
        public static readonly int SizeValue;

        public nint InternalStatus;

        public nint InternalHigh;

        public int OffsetLow;

        public int OffsetHigh;

        public nint EventHandle;
    }

    /// <summary>
    /// Matches SECURITY_ATTRIBUTES. Each bool marshals as a 4-byte BOOL, so in a 64-bit process the
    /// layout is 4, then 4 padding, then 8, then 4, then 4 padding, for 24 bytes in total.
    /// </summary>
    internal struct HandleState
    {
        public static readonly int SizeValue;

        public int Length;

        public nint SecurityDescriptor;

        public bool InheritHandle;
    }

    /// <summary>
    /// Guid aligns to 4, so ContextHandle sits at offset 24 and the struct takes 32 bytes in a
    /// 64-bit process. ServiceInfo has the same shape.
    /// </summary>
    internal struct ProtocolInfo
    {
        internal int ProtocolId;

        internal Guid ProviderGuid;

        internal int AddressFamily;

        internal nint ContextHandle;
    }

    internal struct ServiceInfo
    {
        internal int ProtocolId;

        internal Guid ServiceGuid;

        internal int FlagsValue;

        internal nint ContextHandle;
    }

    /// <summary>
    /// The fixed offsets give an 8-byte header of 2+2+4 bytes with no padding. Moving an offset
    /// changes which native bytes each field reads.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct PacketHeader
    {
        [FieldOffset(0)]
        public ushort HeaderLength;

        [FieldOffset(2)]
        public ushort HeaderFlags;

        [FieldOffset(4)]
        public uint PayloadSize;
    }

    /// <summary>
    /// The ulong lands at offset 16, right after the 16-byte Guid, and needs no padding, so the
    /// struct is 24 bytes.
    /// </summary>
    internal struct IdentifierPair
    {
        public Guid Identifier;

        public ulong Sequence;
    }

    /// <summary>
    /// A managed array reference sits among the short fields. This makes the struct non-blittable,
    /// so the runtime copies it field by field for ReadShortTable instead of pinning it.
    /// </summary>
    internal struct ShortTable
    {
        internal short FirstValue;

        internal short SecondValue;

        internal short ThirdValue;

        internal short FourthValue;

        internal short FifthValue;

        internal short[] ValueArray;

        internal short SixthValue;

        internal short SeventhValue;

        internal short EighthValue;

        internal short NinthValue;

        internal short TenthValue;

        internal short EleventhValue;

        internal short TwelfthValue;

        internal short ThirteenthValue;

        internal short FourteenthValue;

        internal short FifteenthValue;
    }

    /// <summary>
    /// StdCall matches FileIOCompletionRoutine. The error code is 0 on success, and lpOverlapped is
    /// the same pointer that was given to ReadFileEx, which identifies the finished request.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void CompletionCallback(int dwErrorCode, int dwNumberOfBytesTransferred, nint lpOverlapped);

    /// <summary>
    /// With CharSet.Unicode, Label marshals as a pointer to a UTF-16 copy that lives only for the
    /// duration of the call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct NamedValue
    {
        internal int Number;

        internal string Label;
    }

    /// <summary>
    /// Array fields make this struct non-blittable, and each bool marshals as 4 bytes unless stated
    /// otherwise, so the native size is not the sum of the managed field sizes.
    /// </summary>
    internal struct ExtendedRecord
    {
        internal ushort Code;

        internal byte Tag;

        internal bool IsActive;

        internal ushort Width;

        internal ushort Height;

        internal ushort Depth;

        internal ushort ExtraValue;

        internal bool IsLocked;

        internal bool IsVisible;

        internal bool IsEnabled;

        internal bool IsDirty;

        internal bool IsReadOnly;

        internal byte Level;

        internal ushort Offset;

        internal ushort Padding;

        internal ushort[] Entries;

        internal uint TotalCount;

        internal uint MaxCount;

        internal int StartIndex;

        internal int EndIndex;

        internal int Cursor;

        internal int Revision;

        internal WordArrayBox WordArray;

        internal struct WordArrayBox
        {
            internal ushort[] Words;
        }
    }

    /// <summary>
    /// The first eleven fields match ExtendedRecord in type and order, from Code through IsDirty.
    /// After that the layouts diverge, so the two types cannot be used in place of each other.
    /// </summary>
    internal struct RecordWithUintArray
    {
        internal ushort Code;

        internal byte Tag;

        internal bool IsActive;

        internal ushort Width;

        internal ushort Height;

        internal ushort Depth;

        internal ushort ExtraValue;

        internal bool IsLocked;

        internal bool IsVisible;

        internal bool IsEnabled;

        internal bool IsDirty;

        internal uint[] Counters;

        internal WordArrayWrapper WordArray;

        internal struct WordArrayWrapper
        {
            internal ushort[] Words;
        }
    }

    /// <summary>
    /// Delta sits at offset 8, and the struct pads from 10 bytes of data to 12. It is blittable, so
    /// FetchEventRecord can fill it in place through the ref pointer.
    /// </summary>
    internal struct EventRecord
    {
        internal int Number;

        internal ushort Priority;

        internal ushort Category;

        internal short Delta;
    }
}
