// Stand-in for the EasyStorage library's save-device interface, which no registry serves: only
// the members Globals calls. Nothing in the game creates a save device.
using System.IO;

namespace EasyStorage
{
    public delegate void FileAction(Stream stream);

    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        bool FileExists(string containerName, string fileName);
        void Load(string containerName, string fileName, FileAction loadAction);
        void SaveAsync(string containerName, string fileName, FileAction saveAction);
    }
}
