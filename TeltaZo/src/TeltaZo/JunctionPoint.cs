/*
 * Creates, detects, reads and removes NTFS directory junctions by calling CreateFile and
 * DeviceIoControl through P/Invoke. Every public method opens the directory itself with
 * OpenReparsePoint, which opens the reparse point rather than following it, and disposes the
 * handle when done. Create and Delete marshal a REPARSE_DATA_BUFFER into unmanaged memory and send
 * it with the set or delete control code. Exists and GetTarget share InternalGetTarget, which
 * reads the buffer back and returns null for anything that is not a mount-point reparse point.
 * Win32 failures surface as IOException through ThrowLastWin32Error.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace TeltaZo
{
    public static class JunctionPoint
    {
        private const int ERROR_NOT_A_REPARSE_POINT = 4390;
        private const int ERROR_REPARSE_ATTRIBUTE_CONFLICT = 4391;
        private const int ERROR_INVALID_REPARSE_DATA = 4392;
        private const int ERROR_REPARSE_TAG_INVALID = 4393;
        private const int ERROR_REPARSE_TAG_MISMATCH = 4394;
        private const int FSCTL_SET_REPARSE_POINT = 0x000900A4;
        private const int FSCTL_GET_REPARSE_POINT = 0x000900A8;
        private const int FSCTL_DELETE_REPARSE_POINT = 0x000900AC;
        private const uint IO_REPARSE_TAG_MOUNT_POINT = 0xA0000003;
        /// <summary>
        /// Put in front of the stored substitute name so the target is an NT namespace path;
        /// InternalGetTarget strips it again when reading.
        /// </summary>
        private const string NonInterpretedPathPrefix = @"\??\";

        /// <summary>
        /// Only BackupSemantics, which is needed to get a handle to a directory, and
        /// OpenReparsePoint, which opens the junction instead of its target, are combined here;
        /// values pass to CreateFile unchanged.
        /// </summary>
        [Flags]
        private enum EFileAttributes : uint
        {
            Readonly = 0x00000001,
            Hidden = 0x00000002,
            System = 0x00000004,
            Directory = 0x00000010,
            Archive = 0x00000020,
            Device = 0x00000040,
            Normal = 0x00000080,
            Temporary = 0x00000100,
            SparseFile = 0x00000200,
            ReparsePoint = 0x00000400,
            Compressed = 0x00000800,
            Offline = 0x00001000,
            NotContentIndexed = 0x00002000,
            Encrypted = 0x00004000,
            Write_Through = 0x80000000,
            Overlapped = 0x40000000,
            NoBuffering = 0x20000000,
            RandomAccess = 0x10000000,
            SequentialScan = 0x08000000,
            DeleteOnClose = 0x04000000,
            BackupSemantics = 0x02000000,
            PosixSemantics = 0x01000000,
            OpenReparsePoint = 0x00200000,
            OpenNoRecall = 0x00100000,
            FirstPipeInstance = 0x00080000,
        }

        [Flags]
        private enum EFileAccess : uint
        {
            GenericRead = 0x80000000,
            GenericWrite = 0x40000000,
            GenericExecute = 0x20000000,
            GenericAll = 0x10000000,
        }

        [Flags]
        private enum EFileShare : uint
        {
            None = 0,
            Read = 1,
            Write = 2,
            Delete = 4,
        }

        private enum ECreationDisposition : uint
        {
            New = 1,
            CreateAlways = 2,
            OpenExisting = 3,
            OpenAlways = 4,
            TruncateExisting = 5
        }

        // typedef struct _REPARSE_DATA_BUFFER {
        //   ULONG  ReparseTag;
        //   USHORT ReparseDataLength;
        //   USHORT Reserved;
        //   union {
        //     struct {
        //       USHORT SubstituteNameOffset;
        //       USHORT SubstituteNameLength;
        //       USHORT PrintNameOffset;
        //       USHORT PrintNameLength;
        //       ULONG  Flags;
        //       WCHAR  PathBuffer[1];
        //     } SymbolicLinkReparseBuffer;
        //     struct {
        //       USHORT SubstituteNameOffset;
        //       USHORT SubstituteNameLength;
        //       USHORT PrintNameOffset;
        //       USHORT PrintNameLength;
        //       WCHAR  PathBuffer[1];
        //     } MountPointReparseBuffer;
        //     struct {
        //       UCHAR DataBuffer[1];
        //     } GenericReparseBuffer;
        //   } DUMMYUNIONNAME;
        // } REPARSE_DATA_BUFFER, *PREPARSE_DATA_BUFFER;

        private struct REPARSE_DATA_BUFFER
        {
            /// <summary>
            /// Flattened managed form of the header plus the MountPointReparseBuffer variant. It
            /// has no Flags field, so the layout fits only mount points, which is why
            /// InternalGetTarget checks the tag before trusting the offsets.
            /// </summary>
            public uint ReparseTag;
            public ushort ReparseDataLength;
            public ushort Reserved;
            public ushort SubstituteNameOffset;
            public ushort SubstituteNameLength;
            public ushort PrintNameOffset;
            public ushort PrintNameLength;
            /// <summary>
            /// 8 header bytes plus 8 bytes of offsets and lengths plus 16368 path bytes make a
            /// 16384-byte structure. Each PathBuffer assigned below is created with this same
            /// length (0x3ff0) so marshaling fills the fixed block.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16368)]
            public byte[] PathBuffer;
        }

        /// <summary>
        /// SetLastError is true so Marshal.GetLastWin32Error reports this call's failure code.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "DeviceIoControl", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode,
            IntPtr inBuffer, int nInBufferSize,
            IntPtr outBuffer, int nOutBufferSize,
            out int pBytesReturned, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern IntPtr CreateFile(
            string lpFileName,
            EFileAccess dwDesiredAccess,
            EFileShare dwShareMode,
            IntPtr lpSecurityAttributes,
            ECreationDisposition dwCreationDisposition,
            EFileAttributes dwFlagsAndAttributes,
            IntPtr hTemplateFile);

        // Methods

        /// <summary>
        /// Creates a junction point from the specified directory to the specified target directory.
        /// </summary>
        /// <remarks>
        /// Only works on NTFS.
        /// </remarks>
        /// <param name="junctionPoint">The junction point path</param>
        /// <param name="targetDir">The target directory</param>
        /// <param name="overwrite">If true overwrites an existing reparse point or empty directory</param>
        /// <exception cref="IOException">Thrown when the junction point could not be created or when
        /// an existing directory was found and <paramref name="overwrite" /> if false</exception>
        public static void Create(string junctionPoint, string targetDir, bool overwrite)
        {
            // Resolved to an absolute path so the stored target does not depend on the current
            // directory when the junction is later followed.
            targetDir = Path.GetFullPath(targetDir);

            if (!Directory.Exists(targetDir))
                throw new IOException("Target path does not exist or is not a directory.");

            // An existing directory is reused as the junction only when overwrite is true, and it
            // is not emptied here. A missing one is created so there is a directory to turn into a
            // reparse point.
            if (Directory.Exists(junctionPoint))
            {
                if (!overwrite)
                    throw new IOException("Directory already exists and overwrite parameter is false.");
            }
            else
            {
                var o = Directory.CreateDirectory(junctionPoint);
            }

            using (SafeFileHandle handle = OpenReparsePoint(junctionPoint, EFileAccess.GenericWrite))
            {
                // UTF-16 bytes, two per character, with no terminator; the zero-filled PathBuffer
                // supplies the trailing nulls.
                byte[] targetDirBytes = Encoding.Unicode.GetBytes(NonInterpretedPathPrefix + Path.GetFullPath(targetDir));

                REPARSE_DATA_BUFFER reparseDataBuffer = new REPARSE_DATA_BUFFER();

                reparseDataBuffer.ReparseTag = IO_REPARSE_TAG_MOUNT_POINT;
                // Example: for C:\Data the name \??\C:\Data is 11 characters, or 22 bytes.
                // ReparseDataLength counts from SubstituteNameOffset: 8 bytes of offset and length
                // fields, 22 name bytes, a 2-byte null and a 2-byte empty print name null, giving
                // 34. The print name starts after the substitute name and its null, at offset 24.
                reparseDataBuffer.ReparseDataLength = (ushort)(targetDirBytes.Length + 12);
                reparseDataBuffer.SubstituteNameOffset = 0;
                reparseDataBuffer.SubstituteNameLength = (ushort)(targetDirBytes.Length);
                reparseDataBuffer.PrintNameOffset = (ushort)(targetDirBytes.Length + 2);
                reparseDataBuffer.PrintNameLength = 0;
                reparseDataBuffer.PathBuffer = new byte[0x3ff0];

                Array.Copy(targetDirBytes, reparseDataBuffer.PathBuffer, targetDirBytes.Length);

                int inBufferSize = Marshal.SizeOf(reparseDataBuffer);
                IntPtr inBuffer = Marshal.AllocHGlobal(inBufferSize);

                try
                {
                    Marshal.StructureToPtr(reparseDataBuffer, inBuffer, false);

                    int bytesReturned;
                    // Sends only the 8-byte header plus ReparseDataLength, so 22 + 20 = 42 bytes
                    // in the example, not the whole 16384-byte structure.
                    bool result = DeviceIoControl(
                    handle.DangerousGetHandle(), FSCTL_SET_REPARSE_POINT, inBuffer,
                        targetDirBytes.Length + 20, IntPtr.Zero, 0, out bytesReturned, IntPtr.Zero);

                    if (!result)
                        ThrowLastWin32Error("Unable to create junction point.");
                }
                finally
                {
                    // Frees the unmanaged copy even when the control call throws; the handle
                    // itself is closed by the enclosing using.
                    Marshal.FreeHGlobal(inBuffer);
                }
            }
        }

        public static bool Exists(string path)
        {
            // A file or a missing path is no junction point.
            if (!Directory.Exists(path))
                return false;

            // A directory counts only when its reparse data carries the mount-point tag, so plain
            // directories and other reparse points give false. Failures to open or read, other
            // than not-a-reparse-point, throw.
            using (SafeFileHandle handle = OpenReparsePoint(path, EFileAccess.GenericRead))
                return InternalGetTarget(handle) != null;
        }

        /// <summary>
        /// Deletes a junction point at the specified source directory along with the directory itself.
        /// Does nothing if the junction point does not exist.
        /// </summary>
        /// <remarks>
        /// Only works on NTFS.
        /// </remarks>
        /// <param name="junctionPoint">The junction point path</param>
        public static void Delete(string junctionPoint)
        {
            // A missing path is a no-op, but an existing file raises IOException instead of being
            // deleted.
            if (!Directory.Exists(junctionPoint))
            {
                if (File.Exists(junctionPoint))
                    throw new IOException("Path is not a junction point.");

                return;
            }

            using (SafeFileHandle handle = OpenReparsePoint(junctionPoint, EFileAccess.GenericWrite))
            {
                REPARSE_DATA_BUFFER reparseDataBuffer = new REPARSE_DATA_BUFFER();

                reparseDataBuffer.ReparseTag = IO_REPARSE_TAG_MOUNT_POINT;
                reparseDataBuffer.ReparseDataLength = 0;
                reparseDataBuffer.PathBuffer = new byte[0x3ff0];

                int inBufferSize = Marshal.SizeOf(reparseDataBuffer);
                IntPtr inBuffer = Marshal.AllocHGlobal(inBufferSize);
                try
                {
                    Marshal.StructureToPtr(reparseDataBuffer, inBuffer, false);

                    int bytesReturned;
                    // Removal needs only the 8-byte header with the matching tag and a zero data
                    // length.
                    bool result = DeviceIoControl(
                    handle.DangerousGetHandle(), FSCTL_DELETE_REPARSE_POINT, inBuffer, 8, IntPtr.Zero, 0, out bytesReturned, IntPtr.Zero);

                    if (!result)
                        ThrowLastWin32Error("Unable to delete junction point.");
                }
                finally
                {
                    Marshal.FreeHGlobal(inBuffer);
                }

                try
                {
                    // Removing the reparse data leaves an ordinary empty directory, which this
                    // non-recursive delete then removes; a failure is rewrapped with the same
                    // message.
                    Directory.Delete(junctionPoint);
                }
                catch (IOException ex)
                {
                    throw new IOException("Unable to delete junction point.", ex);
                }
            }
        }

        /// <summary>
        /// Gets the target of the specified junction point.
        /// </summary>
        /// <param name="junctionPoint">The junction point path</param>
        /// <returns>The target directory of the junction point</returns>
        /// <exception cref="IOException">Thrown if the specified path is not a junction point.</exception>
        public static string GetTarget(string junctionPoint)
        {
            // Unlike Exists, a plain directory or a reparse point of another kind throws here
            // instead of returning false.
            using (SafeFileHandle handle = OpenReparsePoint(junctionPoint, EFileAccess.GenericRead))
            {
                string target = InternalGetTarget(handle);
                if (target == null)
                    throw new IOException("Path is not a junction point.");

                return target;
            }
        }

        private static string InternalGetTarget(SafeFileHandle handle)
        {
            // The output buffer is the full 16384-byte structure, large enough for any reparse
            // data this struct can describe.
            int outBufferSize = Marshal.SizeOf(typeof(REPARSE_DATA_BUFFER));
            IntPtr outBuffer = Marshal.AllocHGlobal(outBufferSize);

            try
            {
                int bytesReturned;
                bool result = DeviceIoControl(
                    handle.DangerousGetHandle(), FSCTL_GET_REPARSE_POINT, IntPtr.Zero, 0, outBuffer, outBufferSize, out bytesReturned, IntPtr.Zero);

                if (!result)
                {
                    int error = Marshal.GetLastWin32Error();
                    // Not being a reparse point is the one error treated as a normal outcome; it
                    // maps to null so Exists can answer false.
                    if (error == ERROR_NOT_A_REPARSE_POINT)
                        return null;

                    ThrowLastWin32Error("Unable to get information about junction point.");
                }

                REPARSE_DATA_BUFFER reparseDataBuffer = (REPARSE_DATA_BUFFER)Marshal.PtrToStructure(outBuffer, typeof(REPARSE_DATA_BUFFER));

                if (reparseDataBuffer.ReparseTag != IO_REPARSE_TAG_MOUNT_POINT)
                    return null;

                // Offset and length are byte counts within PathBuffer, so they index the byte
                // array directly and the terminator is left out.
                string target = Encoding.Unicode.GetString(reparseDataBuffer.PathBuffer, reparseDataBuffer.SubstituteNameOffset, reparseDataBuffer.SubstituteNameLength);

                if (target.StartsWith(NonInterpretedPathPrefix))
                    target = target.Substring(NonInterpretedPathPrefix.Length);

                return target;
            }
            finally
            {
                Marshal.FreeHGlobal(outBuffer);
            }
        }

        private static SafeFileHandle OpenReparsePoint(string reparsePoint, EFileAccess accessMode)
        {
            SafeFileHandle reparsePointHandle = new SafeFileHandle(CreateFile(reparsePoint, accessMode,
                EFileShare.Read | EFileShare.Write | EFileShare.Delete, IntPtr.Zero, ECreationDisposition.OpenExisting,
                EFileAttributes.BackupSemantics | EFileAttributes.OpenReparsePoint, IntPtr.Zero), true);

            // Any nonzero last error after CreateFile raises IOException, so callers receive
            // either an open handle or an exception.
            if (Marshal.GetLastWin32Error() != 0)
                ThrowLastWin32Error("Unable to open reparse point.");

            return reparsePointHandle;
        }

        private static void ThrowLastWin32Error(string message)
        {
            // Converts the current thread's last Win32 error to an HRESULT and then to the
            // matching exception, kept as the inner exception under the given message.
            throw new IOException(message, Marshal.GetExceptionForHR(Marshal.GetHRForLastWin32Error()));
        }
    }
}
