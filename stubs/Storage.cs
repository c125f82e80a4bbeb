// Stand-in for Microsoft.Xna.Framework.Storage (the console's storage device), which MonoGame does
// not have. The device is a plain folder on disk, so saved files persist between runs.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// A storage device: the folder RootPath. Each container is a folder below it.
    /// </summary>
    public sealed class StorageDevice
    {
        private static string mRootPath = Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "XnaStorage");

        /// <summary>
        /// The folder that stands for the device.
        /// </summary>
        public static string RootPath
        {
            get { return mRootPath; }
            set { mRootPath = value; }
        }

        /// <summary>
        /// Picks a device. There is only one, so no selector is shown and the result is ready at once.
        /// </summary>
        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            Task<StorageDevice> task = Task.FromResult(new StorageDevice());
            if (callback != null)
                callback(task);
            return task;
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            Task<StorageContainer> task = Task.FromResult(new StorageContainer(Path.Combine(mRootPath, displayName)));
            if (callback != null)
                callback(task);
            return task;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }
    }

    /// <summary>
    /// A container of files on the device: a folder.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        private string mPath;

        internal StorageContainer(string path)
        {
            mPath = path;
            Directory.CreateDirectory(path);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(mPath, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(mPath, file), mode);
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(mPath, file));
        }

        public void Dispose()
        {
        }
    }
}
