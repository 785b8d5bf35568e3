/*
 * Copies streams in 1 MiB blocks with optional cancellation and a per-block callback, reads a
 * stream into text, Base64 or bytes, and stores bytes as a Base64 string. With StringStream,
 * Open() gives a writable memory stream whose bytes become the owner's Base64 data when that
 * stream is disposed. Open(data) decodes existing Base64 into a stream that reads from the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;

namespace TeltaZo
{
    public static class StreamUti
    {
        public static void Copy(Stream sr, Stream sw, CancellationToken? cancellationToken, Action OnTick)
        {
            byte[] tail = new byte[1048576];
            int len;
            // Cancellation is tested after each read, so once it is requested the block just read
            // is not written; OnTick runs once per written block.
            while ((len = sr.Read(tail, 0, tail.Length)) > 0 && (!cancellationToken.HasValue || !cancellationToken.Value.IsCancellationRequested))
            {
                sw.Write(tail, 0, len);
                if (OnTick != null)
                    OnTick();

            }
            // Flushes both at normal end and after cancellation.
            sw.Flush();
        }
        public static void Copy(Stream sr, Stream sw, CancellationToken? cancellationToken = null)
        {
            Copy(sr, sw, cancellationToken, null);
        }

        public static void CopyTo(this Stream sr, Stream sw, CancellationToken? cancellationToken = null)
        {
            Copy(sr, sw, cancellationToken);
        }

        public static string ReadAll(this Stream sr, Encoding encoding = null)
        {
            // Disposing the reader also closes sr; with no encoding given, a byte order mark picks
            // one, otherwise UTF-8.
            using (var sreader = encoding != null ? new StreamReader(sr, encoding) : new StreamReader(sr, true))
            {
                return sreader.ReadToEnd();
            }
        }
        public static string ReadAll64(this Stream sr)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Copy(sr, ms);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static void Write(this Stream s, byte[] bytes)
        {
            s.Write(bytes, 0, bytes.Length);
        }

        public static byte[] ToBytes(this Stream s)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Instance methods take precedence over extensions, so this calls the framework's
                // Stream.CopyTo, not the extension above.
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }

    public class StringStream : IDisposable
    {
        string _data;
        public string data { get { return _data; } }
        public StringStream()
        {
        }
        public Stream Open()
        {
            return new Stream(this);
        }
        public Stream Open(string data)
        {
            return new Stream(this, data);
        }

        public void Dispose()
        {
            _data = null;
        }


        public class Stream : MemoryStream, IDisposable
        {
            StringStream _owner;
            bool _forSave;
            internal Stream(StringStream owner)
            {
                _owner = owner;
                _forSave = true;

            }
            internal Stream(StringStream owner, string data)
            {
                _owner = owner;
                var bb = Convert.FromBase64String(data);
                Write(bb, 0, bb.Length);
                _forSave = false;
                owner._data = data;
                // Rewinds so reading starts at the decoded bytes.
                this.Position = 0;
            }
            /// <summary>
            /// Because the class lists IDisposable again, using blocks reach this method, but a
            /// call through a Stream or MemoryStream reference runs the base Dispose and saves
            /// nothing.
            /// </summary>
            public new void Dispose()
            {
                this.Close();
                if (_forSave)
                {
                    // ToArray still works on a closed MemoryStream.
                    var data = ToArray();
                    _owner._data = Convert.ToBase64String(data);
                }
                base.Dispose();
            }
        }
    }
}
