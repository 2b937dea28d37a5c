/*
 * Writes entities as encrypted files and reads them back. Plain files of the same kind are loaded
 * without decryption. Reading keeps a static key and IV pair that all calls share. When decryption
 * fails, that pair is switched between the current and obsolete pack keys. The switched pair is
 * kept for later reads.
 */
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    public class LockedObjectHelper
    {
        private static byte[] key;
        private static byte[] iv;

        static LockedObjectHelper()
        {
            // The static pair starts as the current pack key, and LoadLockedEntity may switch it
            // afterwards.
            key = PacksProvider.Key;
            iv = PacksProvider.IV;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SaveLockedEntity<T>(T entity, string dir) where T : MultiEntity
        {
            DirectoryHelper.CreateIfNotExists(dir);

            var pathToEntity = $"{dir}\\{SavingByNameIdService.GetFileName(entity.Name, entity.Id, PathsProvider.GetExtensionLocked<T>())}";
            // Saving always uses the current pack key and IV, whichever pair the reading side has
            // switched to.
            File.WriteAllBytes(pathToEntity, SymmetricCryptHelper.Encrypt(entity.SerializeToBytes(), PacksProvider.Key, PacksProvider.IV));

            return pathToEntity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T LoadLockedEntity<T>(string path)
        {
            try
            {
                return SymmetricCryptHelper.Descrypt(File.ReadAllBytes(path), key, iv).Deserialize<T>();
            }
            catch (FileNotFoundException)
            {
                // A missing file is rethrown at once, because trying the other key cannot help.
                throw;
            }
            catch
            {
                // Try to decrypt with swaped encryption key and initial vector.
                key = key == PacksProvider.Key ? PacksProvider.KeyObsolete : PacksProvider.Key;
                // After the swap, a failure on the second attempt propagates to the caller, and
                // the pair stays swapped.
                iv = iv == PacksProvider.IV ? PacksProvider.IVObsolete : PacksProvider.IV;

                return SymmetricCryptHelper.Descrypt(File.ReadAllBytes(path), key, iv).Deserialize<T>();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T DecryptAndLoad<T>(string path)
        {
            // Paths without the locked extension are read as plain protobuf objects and are not
            // marked as locked.
            if (!path.EndsWith(PathsProvider.GetExtensionLocked<T>()))
                return new SaveLoadObjectProto().LoadObject<T>(path);
            // Pack files are written with PackId only: an entity read from one is locked.
            var entity = LoadLockedEntity<T>(path);
            if (entity is MultiEntity multiEntity)
                multiEntity.IsLocked = true;
            return entity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<string> GetMultiEntityFiles<T>(string dir, SearchOption searchOption)
        {
            // Returns locked and plain files of the type together; Union drops any path that
            // matches both patterns.
            return Directory.GetFiles(dir, "*" + PathsProvider.GetExtensionLocked<T>(), searchOption).Union(Directory.GetFiles(dir, "*" + PathsProvider.GetExtension<T>(), searchOption));
        }
    }
}
