// Stand-in for the WinSCP .NET assembly (WinSCPnet): Session, SessionOptions, TransferOptions,
// TransferOperationResult and RemotePath with the members the callers use. Only FTP is offered; it
// is spoken through System.Net.FtpWebRequest, one request per operation, so ExecutablePath (the
// WinSCP.exe that the real assembly drives) is kept but not run. Remote paths are taken from the
// FTP login directory; HostName may carry a port ("host:2121").
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace WinSCP
{
    public enum Protocol
    {
        Ftp
    }

    public enum TransferMode
    {
        Binary
    }

    public class SessionOptions
    {
        public Protocol Protocol { get; set; }
        public string HostName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class TransferOptions
    {
        public TransferMode TransferMode { get; set; } = TransferMode.Binary;
    }

    public class TransferOperationResult
    {
        internal readonly List<Exception> Failures = new List<Exception>();

        /// <summary>
        /// Throws the first failure of the operation, if any.
        /// </summary>
        public void Check()
        {
            if (Failures.Count > 0)
                throw Failures[0];
        }
    }

    public static class RemotePath
    {
        /// <summary>
        /// Maps a local path below localRoot to the same relative path below remoteRoot, with "/"
        /// as separator.
        /// </summary>
        public static string TranslateLocalPathToRemote(string localPath, string localRoot, string remoteRoot)
        {
            var root = localRoot.TrimEnd('\\', '/');
            if (string.Equals(localPath.TrimEnd('\\', '/'), root, StringComparison.OrdinalIgnoreCase))
                return remoteRoot;
            if (!localPath.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                || (localPath[root.Length] != '\\' && localPath[root.Length] != '/'))
                throw new InvalidOperationException($"'{localPath}' does not lie in '{localRoot}'.");
            return remoteRoot.TrimEnd('/') + "/" + localPath.Substring(root.Length + 1).Replace('\\', '/');
        }
    }

    public class Session : IDisposable
    {
        private SessionOptions options;

        public string ExecutablePath { get; set; }

        /// <summary>
        /// Logs in to the server; throws if it cannot be reached or refuses the login.
        /// </summary>
        public void Open(SessionOptions sessionOptions)
        {
            if (options != null)
                throw new InvalidOperationException("The session is already opened.");
            var request = Request(sessionOptions, "/", WebRequestMethods.Ftp.PrintWorkingDirectory);
            using (request.GetResponse())
            {
            }
            options = sessionOptions;
        }

        public bool FileExists(string path)
        {
            try
            {
                using (Request(Opened(), path, WebRequestMethods.Ftp.GetFileSize).GetResponse())
                {
                }
                return true;
            }
            catch (WebException e) when ((e.Response as FtpWebResponse)?.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
            {
                return false;
            }
        }

        /// <summary>
        /// Uploads the file localPath as remotePath, making the remote folders on the way to it that
        /// are missing. Transfer errors do not throw here: they are kept in the result, whose Check
        /// throws them.
        /// </summary>
        public TransferOperationResult PutFiles(string localPath, string remotePath, bool remove = false, TransferOptions options = null)
        {
            var result = new TransferOperationResult();
            var request = Request(Opened(), remotePath, WebRequestMethods.Ftp.UploadFile);
            request.UseBinary = (options ?? new TransferOptions()).TransferMode == TransferMode.Binary;
            try
            {
                for (int i = remotePath.IndexOf('/', 1); i > 0; i = remotePath.IndexOf('/', i + 1))
                {
                    // A folder that is there already answers 550, as does one that cannot be made;
                    // the upload then fails on its own.
                    try
                    {
                        using (Request(Opened(), remotePath.Substring(0, i), WebRequestMethods.Ftp.MakeDirectory).GetResponse())
                        {
                        }
                    }
                    catch (WebException e) when ((e.Response as FtpWebResponse)?.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                    {
                    }
                }
                using (var source = File.OpenRead(localPath))
                using (var target = request.GetRequestStream())
                    source.CopyTo(target);
                using (request.GetResponse())
                {
                }
                if (remove)
                    File.Delete(localPath);
            }
            catch (Exception e) when (e is IOException || e is WebException || e is UnauthorizedAccessException)
            {
                result.Failures.Add(new IOException($"Error transferring '{localPath}' to '{remotePath}': {e.Message}", e));
            }
            return result;
        }

        public void Close()
        {
            options = null;
        }

        public void Dispose()
        {
            Close();
        }

        private SessionOptions Opened()
        {
            if (options == null)
                throw new InvalidOperationException("The session is not opened.");
            return options;
        }

        private static FtpWebRequest Request(SessionOptions sessionOptions, string path, string method)
        {
            var uri = new UriBuilder("ftp://" + sessionOptions.HostName) { Path = path }.Uri;
            var request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Credentials = new NetworkCredential(sessionOptions.UserName, sessionOptions.Password);
            return request;
        }
    }
}
