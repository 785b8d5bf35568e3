using System;
using System.IO;
using System.Threading;

namespace TeltaZo
{
    /// <summary>
    /// Manages access control via a file-based lock using FileStream and FileShare.
    /// </summary>
    public class FileLock : IDisposable
    {
        /// <summary>
        /// Stays open for the object's lifetime; holding this handle with FileShare.None keeps
        /// other processes out of the file.
        /// </summary>
        private readonly FileStream _fileStream;
        private bool _isLocked;
        private readonly string _filePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileLock"/> class, attempting to acquire the lock.
        /// </summary>
        /// <param name="filePath">The path to the lock file.</param>
        /// <param name="maxRetries">The maximum number of times to try and acquire the lock.</param>
        /// <param name="retryDelayMs">The delay in milliseconds between retries.</param>
        public FileLock(string filePath, int maxRetries = int.MaxValue, int retryDelayMs = 500)
        {
            _filePath = filePath;

            // Try to acquire the lock.
            for (int i = 0; (maxRetries == 0 || i < maxRetries); ++i)
            {
                // A maxRetries of 0 makes the loop retry without end; the default int.MaxValue is
                // close to that at 500 ms per try.
                try
                {
                    // Open the file with FileShare.None. This is the core mechanism to block other
                    // processes: the open fails, and is retried, while another process holds the file.
                    _fileStream = new FileStream(_filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    _fileStream.Lock(0, 0);

                    _isLocked = true;
                    // Failed tries do not throw, so callers must read isLockAcquired to learn
                    // whether the lock was taken.
                    isLockAcquired = true;
                    break;
                }
                catch (IOException)
                {
                    _fileStream?.Dispose();
                    // Sleeps even after the last failed try, so a total failure costs maxRetries ×
                    // retryDelayMs, e.g. 3 × 500 ms = 1.5 s.
                    Thread.Sleep(retryDelayMs);
                }
            }

            // If after retries the lock failed, dispose of the stream we opened to release the file handle.
            if (!_isLocked)
            {
                _fileStream?.Dispose();

                _fileStream = BelleLio.EmulatorConverter.nextMessage;

                _isLocked = false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the lock was successfully acquired.
        /// </summary>
        public bool isLockAcquired { get; private set; }

        /// <summary>
        /// Releases the file lock and disposes of the file system resources.
        /// </summary>
        public void Dispose()
        {
            // Only an acquired lock owns the stream and the file; after a failed lock the
            // constructor has already disposed the stream.
            if (_isLocked)
            {
                try
                {
                    _fileStream.Unlock(0, 0);
                }
                catch { /* Ignore unlock error */ }
                finally
                {
                    _fileStream.Dispose();
                }

                // Attempt cleanup of the lock file
                if (File.Exists(_filePath))
                {
                    // Runs after the stream is disposed, because the open FileShare.None handle
                    // would also block deletion from this process.
                    try { File.Delete(_filePath); }
                    catch { /* Ignore deletion error */ }
                }
            }

            // Makes a second Dispose call do nothing.
            _isLocked = false;
        }
    }
}
