// Replacement for the DropNet client and the Dropbox service. Sign-in is a plain stand-in: tokens
// are new random pairs. Storage is real: a Dropbox path is a folder or file below the folder that
// the DROPBOX_FOLDER environment variable names (default: dropbox in the current directory).
using System;
using System.IO;
using DropNet.Exceptions;
using DropNet.Models;

namespace DropNet
{
    public class DropNetClient
    {
        public DropNetClient(string apiKey, string appSecret)
        {
        }

        public UserLogin UserLogin { get; set; }

        // A new request token pair.
        public void GetTokenAsync(Action<UserLogin> success, Action<DropboxException> failure)
        {
            success(NewPair());
        }

        public string BuildAuthorizeUrl(string callback)
        {
            return "https://dropbox.example/authorize?oauth_token=" + Uri.EscapeDataString(UserLogin.Token) + "&oauth_callback=" + Uri.EscapeDataString(callback);
        }

        // A new access token pair for the client's request token.
        public void GetAccessTokenAsync(Action<UserLogin> success, Action<DropboxException> failure)
        {
            if (SignedIn(failure))
                success(NewPair());
        }

        public void CreateFolderAsync(string path, Action<MetaData> success, Action<DropboxException> failure)
        {
            if (!SignedIn(failure))
                return;
            string folder = Local(path);
            if (Directory.Exists(folder))
                failure(new DropboxException("The folder " + path + " exists already."));
            else if (Stored(() => Directory.CreateDirectory(folder), failure))
                success(new MetaData());
        }

        public void UploadFileAsync(string path, string filename, byte[] fileData, Action<MetaData> success, Action<DropboxException> failure)
        {
            if (SignedIn(failure) && Stored(() =>
                {
                    Directory.CreateDirectory(Local(path));
                    File.WriteAllBytes(Path.Combine(Local(path), filename), fileData);
                }, failure))
                success(new MetaData());
        }

        static UserLogin NewPair()
        {
            return new UserLogin { Token = Guid.NewGuid().ToString("N"), Secret = Guid.NewGuid().ToString("N") };
        }

        bool SignedIn(Action<DropboxException> failure)
        {
            if (UserLogin != null && UserLogin.Token != null)
                return true;
            failure(new DropboxException("Not signed in."));
            return false;
        }

        static string Local(string path)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("DROPBOX_FOLDER") ?? "dropbox", path.TrimStart('/'));
        }

        static bool Stored(Action write, Action<DropboxException> failure)
        {
            try
            {
                write();
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                failure(new DropboxException(e.Message));
                return false;
            }
        }
    }
}

namespace DropNet.Models
{
    public class UserLogin
    {
        public string Token { get; set; }
        public string Secret { get; set; }
    }

    // What the service says of a stored file or folder; the app reads none of it.
    public class MetaData
    {
    }
}

namespace DropNet.Exceptions
{
    public class DropboxException : Exception
    {
        public DropboxException(string message)
            : base(message)
        {
        }
    }
}
