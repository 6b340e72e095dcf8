/*
 * Passes JSON-serialized messages between processes through files in a named queue folder under
 * WelrolorPath.MessagesDirectory. Static Write serializes a message into a randomly named file and
 * moves it into the queue. An instance watches that folder, and each new file triggers a scan that
 * reads the files oldest first by creation time, deletes them and raises MessageEvent for each.
 * Pending paths sit in a dictionary keyed by creation time, and a lock around the scan keeps
 * concurrent watcher callbacks from overlapping. Static GetMessages and DeleteMessage let a caller
 * peek at files and remove them without an instance.
 */
using Echo.Utilities.FileMessage;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Echo.Utilities
{
    public class FileCommunication : IDisposable
    {
        #region Events
        /// <summary>
        /// Raised once per consumed file, after the file has already been deleted; it carries the
        /// file name, the creation time and the message, which is null if the file vanished before
        /// it could be read.
        /// </summary>
        public event EventHandler<FileMessageBaseArgs> MessageEvent;
        #endregion

        #region Private Members
        /// <summary>
        /// Pending files keyed by UTC creation time; TryAdd skips a second file with the same
        /// timestamp, which stays on disk until a later scan picks it up.
        /// </summary>
        private ConcurrentDictionary<DateTime, string> _messages;
        private FileSystemWatcher _fileSystemWatcher;
        private string _queueDirectory;

        #endregion

        #region Constructors
        public FileCommunication(string queue)
        {
            _messages = new ConcurrentDictionary<DateTime, string>();
            _queueDirectory = Path.Combine(WelrolorPath.MessagesDirectory, queue);
            if (!Directory.Exists(_queueDirectory))
            {
                Directory.CreateDirectory(_queueDirectory);
            }
            // The watcher reports only files created after this point, so files already waiting
            // are picked up when a caller invokes ProcessMessages or when the next file arrives.
            _fileSystemWatcher = new FileSystemWatcher(_queueDirectory);
            _fileSystemWatcher.Created += FileSystemWatcher_Created;
            _fileSystemWatcher.EnableRaisingEvents = true;
        }

        #endregion Constructors
        /// <summary>
        /// Exceptions from a scan, such as a failed delete, are swallowed; a file that could not be
        /// deleted is found again by the next scan.
        /// </summary>
        private void FileSystemWatcher_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                ProcessMessages();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Can be called directly to drain files that were present before the watcher started;
        /// every file found is queued by creation time, then the whole backlog is consumed in
        /// order.
        /// </summary>
        public void ProcessMessages()
        {
            // Watcher callbacks run on several threads; one scan at a time, so a file is delivered once.
            lock (_messages)
            {
                //Check for files in the queue directory
                foreach (var path in Directory.GetFiles(_queueDirectory))
                {
                    var fileInfo = new FileInfo(path);
                    _messages.TryAdd(fileInfo.CreationTimeUtc, path);
                }

                InternalProcessMessages();
            }
        }

        private void InternalProcessMessages()
        {
            // The ordered snapshot is materialised with ToList so entries can be removed from the
            // dictionary while looping.
            foreach (var path in _messages.OrderBy(m => m.Key).Select(m => m.Value).ToList())
            {
                var fi = new FileInfo(path);
                bool success = true;
                FileMessageBase message = null;
                try
                {
                    message = GetFileMessageBase(path);
                }
                catch
                {
                    //Failed to deserialize
                    success = false;
                }
                finally
                {
                    // The entry is removed and the file deleted whether or not reading succeeded,
                    // so a file that fails to read is not retried on later scans.
                    string v;
                    _messages.TryRemove(fi.CreationTimeUtc, out v);
                    File.Delete(path);
                }
                if (success)
                {
                    MessageEvent?.Invoke(this, new FileMessageBaseArgs(fi.Name, fi.CreationTimeUtc, message));
                }
            }
        }

        /// <summary>
        /// Blocks for as long as the writer holds the file; when called from ProcessMessages the
        /// scan lock stays held meanwhile.
        /// </summary>
        private static FileMessageBase GetFileMessageBase(string path)
        {
            FileMessageBase message = null;
            if (File.Exists(path))
            {
                bool bDone = false;
                // Retries every 200 ms for as long as the file is locked by the writer; a file that
                // has vanished ends the loop with no message, any other error with an error message object.
                while (!bDone)
                {
                    try
                    {
                        using (StreamReader sr = new StreamReader(path))
                        {
                            message = JsonConvert.DeserializeObject<FileMessageBase>(sr.ReadToEnd());
                        }
                        bDone = true;
                    }
                    catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
                    {
                        bDone = true;
                    }
                    catch (IOException)
                    {
                        Thread.Sleep(200);
                    }
                    catch (Exception e)
                    {
                        message = new FileMessageBase("FileCommunication", 0, $"Failed to get message {path}: {e}");
                        bDone = true;
                    }
                }
            }

            return message;
        }


        /// <summary>
        /// Deletes the queue folder together with every unread file; a later Write or a new
        /// instance recreates it.
        /// </summary>
        public static void ClearQueue(string queue)
        {
            string queueDir = Path.Combine(WelrolorPath.MessagesDirectory, queue);
            if (Directory.Exists(queueDir))
            {
                Directory.Delete(queueDir, true);
            }
        }

        /// <summary>
        /// messageName is a bare file name, as carried in FileMessageBaseArgs, and is resolved
        /// inside the queue folder; a missing file is ignored.
        /// </summary>
        public static void DeleteMessage(string queue, string messageName)
        {
            var fi = new FileInfo(Path.Combine(Path.Combine(WelrolorPath.MessagesDirectory, queue), messageName));
            if (fi.Exists)
            {
                File.Delete(fi.FullName);
            }
        }

        /// <summary>
        /// Entries whose file vanished mid-read carry a null message.
        /// </summary>
        public static List<FileMessageBaseArgs> GetMessages(string queue)
        {
            var returnValue = new List<FileMessageBaseArgs>();
            var queueDir = Path.Combine(WelrolorPath.MessagesDirectory, queue);
            if (Directory.Exists(queueDir))
            {
                foreach (var path in Directory.GetFiles(queueDir).OrderBy(File.GetCreationTimeUtc))
                {
                    var fi = new FileInfo(path);
                    // Unlike ProcessMessages, this reads without deleting; oldest first as well.
                    returnValue.Add(new FileMessageBaseArgs(fi.Name, fi.CreationTimeUtc, GetFileMessageBase(path)));
                }
            }
            return returnValue;
        }

        /// <summary>
        /// With clearQueue set, all unread messages in the queue are discarded before this one is
        /// written.
        /// </summary>
        public static void Write(string queue, FileMessageBase message, bool clearQueue = false)
        {
            if (clearQueue)
            {
                ClearQueue(queue);
            }
            string queueDir = Path.Combine(WelrolorPath.MessagesDirectory, queue);
            if (!Directory.Exists(queueDir))
            {
                Directory.CreateDirectory(queueDir);
            }
            // Random names avoid collisions between writers; ordering comes from creation time,
            // not the name. The file is written outside the queue folder (on the same volume) and
            // then moved in, so the watcher never sees it half written.
            string fileName = Path.GetRandomFileName();
            string tempPath = Path.Combine(WelrolorPath.MessagesDirectory, fileName);
            using (StreamWriter sw = new StreamWriter(tempPath))
            {
                sw.Write(JsonConvert.SerializeObject(message));
            }
            File.Move(tempPath, Path.Combine(queueDir, fileName));
        }

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// Stops raising events before disposing the watcher; only the watcher is released, and
        /// repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing && _fileSystemWatcher != null)
                {
                    _fileSystemWatcher.EnableRaisingEvents = false;
                    _fileSystemWatcher.Dispose();
                    _fileSystemWatcher = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
