// Stand-in for Parse's ParseUser, ParseFile and ParseFacebookUtils: sign-in can't be had (log-in fails at once, no current user); files are written under persistentDataPath/Parse/files.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseUser : ParseObject
    {
        internal const string UserClassName = "_User";

        public ParseUser() : base(UserClassName)
        {
        }

        public static ParseUser CurrentUser { get; }

        public string Email
        {
            get { return ContainsKey("email") ? this["email"] as string : null; }
            set { this["email"] = value; }
        }

        public string Username
        {
            get { return ContainsKey("username") ? this["username"] as string : null; }
        }
    }

    public class ParseFile
    {
        readonly byte[] _data;

        public ParseFile(string name, byte[] data)
        {
            Name = name;
            _data = data;
        }

        internal ParseFile(string name, Uri url)
        {
            Name = name;
            Url = url;
        }

        public string Name { get; private set; }

        // A file: URI once saved, null before.
        public Uri Url { get; private set; }

        public Task SaveAsync() => ParseClient.Done(Save);

        internal void Save()
        {
            string folder = ParseClient.StorageFolder("files");
            int n = 1;
            string path;
            do
            {
                path = Path.Combine(folder, n.ToString("D6") + "-" + Name);
                n++;
            } while (File.Exists(path));
            File.WriteAllBytes(path, _data ?? new byte[0]);
            Url = new Uri(Path.GetFullPath(path));
        }
    }

    public static class ParseFacebookUtils
    {
        public static Task<ParseUser> LogInAsync(string userId, string accessToken, DateTime expiration)
        {
            return Task.FromException<ParseUser>(new InvalidOperationException("Parse: Facebook sign-in is not available"));
        }

        public static Task UnlinkAsync(ParseUser user)
        {
            // Completes at once without touching the user, whereas Parse removes the Facebook link
            // from the account.
            return Task.CompletedTask;
        }
    }
}
