using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using Ellemex.Framework.MediaLibrary.Helper;
using EvdaZa.Diagnostics;
using EvdaZa.Extensions;
using EvdaZa.Helper;

namespace EvdaZa
{
    /// <summary>
    /// Provides common file operation methods with robust synchronization
    /// </summary>
    public static class FileOperations
    {
        #region Private Attributes

        private static EventWaitHandle terminating;

        private static TimeSpan timeout;

        #endregion Private Attributes

        /// <summary>
        /// Gets or sets the synchronization timeout.
        /// </summary>
        public static TimeSpan Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        static FileOperations()
        {
            // A manual reset event set on application exit, so retry waits in WithReadLock end
            // early during shutdown.
            terminating = new EventWaitHandle(false, EventResetMode.ManualReset);
            timeout = TimeSpan.FromSeconds(5);

            Trace.SetMark(typeof(FileOperations).FullName + " (.cctor)");
            var app = Application.Current;
            if (app != null)
            {
                // Subscribing through the dispatcher defers the hook until the dispatcher runs
                // this action.
                app.Dispatcher.BeginInvoke(new Action(() => app.Exit += (s, e) => terminating.Set()));
            }
        }

        /// <summary>
        /// Opens an existing file for reading.
        /// </summary>
        /// <param name="fileName">The file name to open.</param>
        /// <returns>A <see cref="System.IO.FileStream"/> object.</returns>
        public static FileStream OpenRead(String fileName)
        {
            return Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete);
        }

        /// <summary>
        /// Opens a <see cref="System.IO.FileStream"/> on the specified path with the specified mode, access and sharing.
        /// </summary>
        /// <param name="fileName">A file name with absolute path.</param>
        /// <param name="mode">A <see cref="System.IO.FileMode"/> value.</param>
        /// <param name="access">A <see cref="System.IO.FileAccess"/> value.</param>
        /// <param name="share">A <see cref="System.IO.FileShare"/> value.</param>
        /// <returns>A <see cref="System.IO.FileStream"/> object.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1404:CallGetLastErrorImmediatelyAfterPInvoke")]
        public static FileStream Open(String fileName, FileMode mode, FileAccess access, FileShare share)
        {
            // Makes 3 attempts, 100 ms apart. After the third failure it returns null instead of
            // throwing, so callers must check for null.
            var repeatCount = 0;
            while (true)
            {
                try
                {
                    return OpenFile(fileName, mode, access, share);
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                    repeatCount++;
                    if (repeatCount >= 3)
                        return null;
                    else
                        Thread.Sleep(100);
                }
            }
        }

        private static FileStream OpenFile(String fileName, FileMode mode, FileAccess access, FileShare share)
        {
            return new FileStream(fileName, mode, access, share);
        }

        /// <summary>
        /// Copies an existing file to a new file.
        /// </summary>
        /// <param name="sourceFileName">The file to copy.</param>
        /// <param name="destFileName">The name of the destination file.</param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Use same terms as File.Copy", MessageId = "dest")]
        public static void Copy(String sourceFileName, String destFileName)
        {
            Copy(sourceFileName, destFileName, false);
        }

        /// <summary>
        /// Copies an existing file to a new file, overwriting an existing file if that <paramref name="overwrite"/> parameter is <c>true</c>.
        /// </summary>
        /// <param name="sourceFileName">The file to copy.</param>
        /// <param name="destFileName">The name of the destination file.</param>
        /// <param name="overwrite"><c>true</c> if the destination file can be overwritten; otherwise <c>false</c>.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Use same terms as File.Copy", MessageId = "dest")]
        public static void Copy(String sourceFileName, String destFileName, Boolean overwrite)
        {
            // Three attempts. The error of a copy that still fails is traced and thrown again.
            var repeatCount = 0;
            while (true)
            {
                try
                {
                    File.Copy(sourceFileName, destFileName, overwrite);
                    return;
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                    repeatCount++;
                    if (repeatCount >= 3)
                        throw;
                    else
                        Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Copies an existing stream to an another stream.
        /// </summary>
        /// <param name="source">The stream to copy.</param>
        /// <param name="destination">The destination stream.</param>
        public static void Copy(Stream source, Stream destination)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (destination == null)
                throw new ArgumentNullException("destination");

            // Equal or larger than 85000 bytes will go to LOH which is slow. So, use 4k buffer to avoid forcing GC2.
            var content = new Byte[4096];

            Int32 bytesRead;
            while ((bytesRead = source.Read(content, 0, content.Length)) > 0)
            {
                destination.Write(content, 0, bytesRead);
            }
        }

        /// <summary>
        /// Deletes a file and retry up to the configured attempts.
        /// </summary>
        /// <param name="path">The path of the file to be deleted.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void Delete(String path)
        {
            // Three attempts. A delete that still fails is only traced and ignored.
            var repeatCount = 0;
            while (true)
            {
                try
                {
                    File.Delete(path);
                    break;
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                    repeatCount++;
                    if (repeatCount >= 3)
                        break;
                    else
                        Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Determines whether the specified file exists. As it doesn't need
        /// synchronization handling, this method only delegates the call to the File class
        /// found in System.IO.
        /// </summary>
        /// <param name="path">The file to check.</param>
        /// <returns><c>true</c> if the caller has the required permissions and path contains the name of an existing file; otherwise, <c>false</c>.</returns>
        public static Boolean Exists(String path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// Determines whether the current file is read only.
        /// </summary>
        /// <param name="fileName">The file name to check.</param>
        /// <returns>
        /// 	<c>true</c> if the file is read only; otherwise false.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static Boolean IsLocalFileReadOnly(String fileName)
        {
            try
            {
                // System files are treated as read-only too. When attributes cannot be read, the
                // file counts as writable.
                FileAttributes containsReadOnly = FileAttributes.ReadOnly | FileAttributes.System;
                return (File.GetAttributes(fileName) & containsReadOnly) != 0;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return false;
        }

        public static Boolean IsReadOnly(Uri uri)
        {
            Boolean? isReadOnly = null;
            // Waits up to 20 on the pool helper. If no result is set in time, the uri is reported
            // as read-only.
            SimpleTaskThreadPool.WaitForUserWorkItem("FileOperations.IsReadOnly", 20, () =>
            {
                isReadOnly = IsReadOnlyInner(uri);
            });
            return isReadOnly ?? true;
        }

        private static Boolean IsReadOnlyInner(Uri uri)
        {
            var isReadOnly = false;

            if (uri == null)
                throw new ArgumentNullException("uri");

            if (uri.IsFile)
            {
                return IsLocalFileReadOnly(uri.LocalPath);
            }

            var threadStart = new ThreadStart(() =>
                    {
                        var accessor = Ellemex.Framework.SmmBasics.UriAccessFactory.OpenUriAs<NMDataServicesLib.INMDSDirEntryBasicInfo>(uri);
                        if (accessor != null)
                        {
                            var attribute = accessor.GetAttributes();

                            // When the attribute contains ICON_FILE_READ_ONLY (1) flag.
                            if ((attribute & 1) != 0)
                            {
                                const int readOnly = 272;
                                isReadOnly = (attribute & readOnly) != 0;
                            }
                        }
                    });

            // Move to another thread
            var thread = new Thread(threadStart);
            thread.Start();
            thread.Join();

            return isReadOnly;
        }

        /// <summary>
        /// Try to open a readable stream for exclusive access and execute the specified action.
        /// </summary>
        /// <param name="fileInfo">The name of the file including the full path.</param>
        /// <param name="action">The action to execute.</param>
        /// <returns><c>true</c> if the file could be open and the action has been executed; <c>false</c> otherwise.</returns>
        public static Boolean WithReadLock(FileInfo fileInfo, Action action)
        {
            if (fileInfo == null)
                throw new ArgumentNullException("fileInfo");
            if (action == null)
                throw new ArgumentNullException("action");

            var stream = default(Stream);

            try
            {
                DateTime latestAttempt = DateTime.Now + FileOperations.Timeout;
                Boolean retry = true;
                while (retry)
                {
                    try
                    {
                        stream = fileInfo.OpenRead();
                        retry = false;
                    }
                    catch (IOException ex)
                    {
                        // Subclasses such as FileNotFoundException fail at once. Only a plain
                        // IOException, as when the file is in use, is retried until the timeout or
                        // shutdown.
                        if (ex.GetType().IsSubclassOf(typeof(IOException)))
                            return false;

                        if (DateTime.Now > latestAttempt)
                            return false;
                        if (FileOperations.terminating.WaitOne(100))
                            return false;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        return false;
                    }
                }
                // The action runs while the read stream is still open. The stream is closed
                // afterwards even if the action throws.
                action();
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// Gets a value that indicates whether a drive indicated by path is ready.
        /// </summary>
        /// <param name="path">A valid drive path.</param>
        public static Boolean IsDriveReady(String path)
        {
            try
            {
                var drive = new DriveInfo(path);
                return drive.IsReady;
            }
            catch (ArgumentException)
            {
                // … path is null or an empty string ("").
                // -or-
                // path is an array of zero length.
            }
            return false;
        }

        /// <summary>
        /// Rename files and folders by using Shell functions
        /// </summary>
        /// <param name="source">A file name with full path as source</param>
        /// <param name="destination">A file name with full path as destination</param>
        /// <returns></returns>
        public static Boolean SHFileRename(String source, String destination)
        {
            // Needs the UI thread and a main window, because the shell call is owned by that
            // window's handle.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                System.Diagnostics.Trace.TraceError("SHFileRename must be called from main thread!");
                return false;
            }

            var dialog = Application.Current.MainWindow;
            if (dialog == null)
                return false;

            if (source == null)
                throw new ArgumentNullException("source");
            if (destination == null)
                throw new ArgumentNullException("destination");

            var sourceBuilder = new StringBuilder();

            sourceBuilder.Append(source);
            // The shell API takes double-null-terminated path lists, so each single path ends with
            // two nulls.
            sourceBuilder.Append('\0');
            sourceBuilder.Append('\0');

            var destinationBuilder = new StringBuilder();
            destinationBuilder.Append(destination);
            destinationBuilder.Append('\0');
            destinationBuilder.Append('\0');

            var operation = new NativeMethods.SHFILEOPSTRUCT()
            {
                // We want to rename the file.
                wFunc = NativeMethods.FO_RENAME,
                pFrom = sourceBuilder.ToString(),
                pTo = destinationBuilder.ToString(),
                // We want no shell UI.
                fFlags = NativeMethods.FOF_SILENT,
                // Set the HWND
                hwnd = new WindowInteropHelper(dialog).Handle
            };

            // The owner window is disabled during the call so no input reaches it, and re-enabled
            // afterwards.
            dialog.EnableWindow(false);

            var retval = (NativeMethods.SHFileOperation(ref operation) == 0);
            dialog.EnableWindow(true);

            // Show some kind of status.
            if (operation.fAnyOperationsAborted)
                retval = false;

            return retval;
        }

        /// <summary>
        /// Generate a temp file name. Format: <folder>\<prefix>_<GUID>.<extension>
        /// </summary>
        /// <param name="folder">Full path folder name to generate new temp file for this folder </param>
        /// <param name="prefix">The temp file name prefix </param>
        /// <param name="extension">The extension of this temp path </param>
        /// <returns></returns>
        public static String CreateTempFilePath(String folder, String prefix, String extension)
        {
            // prefix + random (Gui) + extension
            return Path.Combine(folder, prefix + @"_" + Guid.NewGuid().ToString() + @"." + extension);
        }

        /// <summary>
        /// Generate a unique temp file name. Format: <folder>\<prefix>_<random GUID>.<extension>
        /// </summary>
        /// <param name="folder">Full path folder name to generate new temp file for this folder</param>
        /// <param name="prefix">The temp file name prefix</param>
        /// <param name="extension">The extension of this temp path</param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static String CreateUniqueTempFile(String folder, String prefix, String extension)
        {
            try
            {
                var path = CreateTempFilePath(folder, prefix, extension);

                // create a file
                using (File.Open(path, FileMode.CreateNew, FileAccess.ReadWrite))
                {
                    return path;
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                // Any failure yields an empty string instead of an exception.
                return String.Empty;
            }
        }

        /// <summary>
        /// Check whether current folder has read-write access. Create a file in specified folder and to check.
        /// </summary>
        /// <param name="folder">Full file name of the folder</param>
        /// <returns>Whether the folder has read-write access</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static Boolean CheckFolderReadWriteAccess(String folder)
        {
            try
            {
                // Writability is tested by creating and then deleting a real file.
                var tempFile = CreateUniqueTempFile(folder, "mh", "tmp");

                // can't create file in the folder
                if (String.IsNullOrWhiteSpace(tempFile))
                {
                    return false;
                }

                // delete the test file
                File.Delete(tempFile);
                return true;

            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                return false;
            }
        }

    }
}
