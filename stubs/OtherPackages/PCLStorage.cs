// Stand-in for PCLStorage: folders and files on this machine's disk, below the local application data folder.
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// Only two of PCLStorage's collision options are here: there is no GenerateUniqueName or
    /// FailIfExists, and FileAccess has no ReadAndWrite.
    /// </summary>
    public enum CreationCollisionOption { ReplaceExisting, OpenIfExists }
    public enum FileAccess { Read }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
    }

    public interface IFolder
    {
        string Path { get; }
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
        /// <summary>Throws PCLStorage.Exceptions.FileNotFoundException when there is no such file.</summary>
        Task<IFile> GetFileAsync(string name);
    }

    public interface IFile
    {
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess);
        Task DeleteAsync();
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new LocalFileSystem();

        private class LocalFileSystem : IFileSystem
        {
            public IFolder LocalStorage => new LocalFolder(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create));
        }
    }

    public static class FileExtensions
    {
        public static Task WriteAllTextAsync(this IFile file, string contents) => File.WriteAllTextAsync(file.Path, contents);
        public static Task<string> ReadAllTextAsync(this IFile file) => File.ReadAllTextAsync(file.Path);
    }

    internal class LocalFolder : IFolder
    {
        public LocalFolder(string path) { Path = path; }
        public string Path { get; }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            string path = System.IO.Path.Combine(Path, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
                Directory.Delete(path, true);
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new LocalFolder(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            string path = System.IO.Path.Combine(Path, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting || !File.Exists(path))
                File.WriteAllBytes(path, new byte[0]);
            return Task.FromResult<IFile>(new LocalFile(path));
        }

        public Task<IFile> GetFileAsync(string name)
        {
            string path = System.IO.Path.Combine(Path, name);
            return File.Exists(path) ? Task.FromResult<IFile>(new LocalFile(path))
                : Task.FromException<IFile>(new Exceptions.FileNotFoundException("File does not exist: " + path));
        }
    }

    internal class LocalFile : IFile
    {
        public LocalFile(string path) { Path = path; }
        public string Path { get; }

        /// <summary>
        /// The access argument is ignored, and the file is always opened read-only; with Read as
        /// the only value here, this matches PCLStorage.
        /// </summary>
        public Task<Stream> OpenAsync(FileAccess fileAccess) => Task.FromResult<Stream>(File.OpenRead(Path));

        public Task DeleteAsync()
        {
            File.Delete(Path);
            return Task.CompletedTask;
        }
    }
}

namespace PCLStorage.Exceptions
{
    public class FileNotFoundException : System.IO.FileNotFoundException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
