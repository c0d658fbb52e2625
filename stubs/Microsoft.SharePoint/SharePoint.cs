// Stand-in for the SharePoint (MOSS 2007) object model, which this machine lacks: only the members
// that WizardBeforeRun calls. Each site is a folder under the root that the environment variable
// SHAREPOINT_SITES names; the address's host and path pick it, and a web's folders and files are
// the folders and files beneath it. A file's checkout is kept beside it in "<name>.checkout", and
// undoing a checkout that is not there fails.
using System;
using System.IO;

namespace Microsoft.SharePoint
{
    public class SPSite
    {
        private readonly SPWeb rootWeb;

        public SPSite(string requestUrl)
        {
            Uri uri = new Uri(requestUrl);
            string root = Environment.GetEnvironmentVariable("SHAREPOINT_SITES") ?? "";
            string path = Path.Combine(root, uri.Host + Uri.UnescapeDataString(uri.AbsolutePath));
            if (!Directory.Exists(path))
            {
                throw new FileNotFoundException("The Web application at " + requestUrl + " could not be found.");
            }
            rootWeb = new SPWeb(path);
        }

        public SPWeb RootWeb
        {
            get { return rootWeb; }
        }
    }

    public class SPWeb
    {
        private readonly string path;

        internal SPWeb(string path)
        {
            this.path = path;
        }

        public bool AllowUnsafeUpdates { get; set; }

        public SPFolder GetFolder(string strUrl)
        {
            return new SPFolder(Path.Combine(path, strUrl));
        }
    }

    public class SPFolder
    {
        private readonly SPFileCollection files;

        internal SPFolder(string path)
        {
            files = new SPFileCollection(path);
        }

        public SPFileCollection Files
        {
            get { return files; }
        }
    }

    public class SPFileCollection
    {
        private readonly string path;

        internal SPFileCollection(string path)
        {
            this.path = path;
        }

        public SPFile this[string urlOfFile]
        {
            get
            {
                string file = Path.Combine(path, urlOfFile);
                if (!File.Exists(file))
                {
                    throw new ArgumentException("The folder has no file named " + urlOfFile + ".", "urlOfFile");
                }
                return new SPFile(file);
            }
        }
    }

    public class SPFile
    {
        public enum SPCheckOutStatus { None, ShortTerm, LongTerm }

        private readonly string path;

        internal SPFile(string path)
        {
            this.path = path;
        }

        private string CheckOutPath
        {
            get { return path + ".checkout"; }
        }

        public SPCheckOutStatus CheckOutStatus
        {
            get { return File.Exists(CheckOutPath) ? SPCheckOutStatus.LongTerm : SPCheckOutStatus.None; }
        }

        public void CheckOut()
        {
            File.WriteAllText(CheckOutPath, SPCheckOutStatus.LongTerm.ToString());
        }

        public byte[] OpenBinary()
        {
            return File.ReadAllBytes(path);
        }

        public void SaveBinary(byte[] file)
        {
            File.WriteAllBytes(path, file);
        }

        public void CheckIn(string comment)
        {
            File.Delete(CheckOutPath);
        }

        public void UndoCheckOut()
        {
            if (!File.Exists(CheckOutPath))
            {
                throw new InvalidOperationException("The file " + Path.GetFileName(path) + " is not checked out.");
            }
            File.Delete(CheckOutPath);
        }
    }
}
