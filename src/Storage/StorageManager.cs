/*
 * Provides the app's local storage root and an "OfflineCache" subfolder through PCLStorage. One of
 * the two preparation methods must finish before the folder properties are non-null.
 * PrepareFolders keeps an existing cache, while InitializeFolders replaces it and so discards its
 * contents. CreateBaseFolder returns the LocalStorage root directly and creates nothing itself.
 */
using PCLStorage;
using System;
using System.Threading.Tasks;

namespace CYDARA.Storage
{
    class StorageManager
    {
        private IFolder _baseFolder = null;
        private IFolder _offlineCacheFolder = null;

        public IFolder BaseFolder { get { return _baseFolder; } }
        public IFolder OfflineCacheFolder { get { return _offlineCacheFolder; } }

        public StorageManager()
        {
        }

        public async Task<bool> PrepareFolders()
        {
            _baseFolder = await CreateBaseFolder();
            // OpenIfExists reuses an existing cache folder and its files.
            _offlineCacheFolder = await _baseFolder.CreateFolderAsync("OfflineCache", CreationCollisionOption.OpenIfExists);
            return true;
        }
        public async Task<bool> InitializeFolders()
        {
            _baseFolder = await CreateBaseFolder();
            // ReplaceExisting deletes any existing cache folder and creates an empty one.
            _offlineCacheFolder = await _baseFolder.CreateFolderAsync("OfflineCache", CreationCollisionOption.ReplaceExisting);
            return true;
        }


        static async Task<IFolder> CreateBaseFolder()
        {
            IFolder rootFolder = FileSystem.Current.LocalStorage;
            return rootFolder;
        }

    }
}
