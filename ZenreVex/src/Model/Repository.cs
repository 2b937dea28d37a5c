using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The loaded entities of one type; each is stored as Name[Id].ext in its PathDirectory (or the repository folder).
    /// Deleted files are moved to the bin folder.
    /// </summary>
    public class Repository<T> where T : MultiEntity
    {
        private readonly ISaveLoadObjectService saveLoad;
        private readonly string dir;
        private readonly string extension;
        private readonly string binDir;

        public List<T> ListObjects { get; } = new List<T>();

        public Repository()
        {
        }

        public Repository(ISaveLoadObjectService saveLoad, string dir, string extension, string binDir)
        {
            this.saveLoad = saveLoad;
            this.dir = dir;
            this.extension = extension;
            this.binDir = binDir;
        }

        /// <summary>Reads every entity file of the folder (sync: include subfolders); a file that fails to load is skipped.</summary>
        public Repository<T> Load(bool sync)
        {
            DirectoryHelper.CreateIfNotExists(dir);
            foreach (var file in LockedObjectHelper.GetMultiEntityFiles<T>(dir, sync ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                T entity;
                try
                {
                    entity = LockedObjectHelper.DecryptAndLoad<T>(file);
                }
                catch (Exception e)
                {
                    Logger.Main.LogException($"{typeof(T).Name} not loaded from {file}", e);
                    continue;
                }

                if (entity == null) continue;
                entity.PathDirectory = Path.GetDirectoryName(file);
                AddObjectIfNotExists(entity);
            }

            return this;
        }

        public T GetById(int id)
        {
            lock (ListObjects)
            {
                return ListObjects.FirstOrDefault(x => x.Id == id);
            }
        }

        public bool Contains(int id) => GetById(id) != null;

        public void AddObject(T obj)
        {
            lock (ListObjects)
            {
                ListObjects.Add(obj);
            }
        }

        public void AddObjectIfNotExists(T obj)
        {
            lock (ListObjects)
            {
                if (ListObjects.All(x => x.Id != obj.Id)) ListObjects.Add(obj);
            }
        }

        public void SaveObject(T obj)
        {
            var folder = obj.PathDirectory ?? dir;
            if (obj.IsLocked)
            {
                var old = FileHelper.FindFileName($"[{obj.Id}]", PathsProvider.GetExtensionLocked<T>(), folder);
                var path = LockedObjectHelper.SaveLockedEntity(obj, folder);
                if (old != null && old != path) File.Delete(old);
            }
            else
            {
                SavingByNameIdService.SaveObject(obj.Id, obj.Name, extension, folder, obj, saveLoad);
            }

            obj.PathDirectory = folder;
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<T>>().Publish(obj);
        }

        /// <summary>Puts a copy of source in target's place (target's id and folder) and saves it; source is removed with its file.</summary>
        public void Overwrite(T source, T target)
        {
            var replacement = source.CloneByProto();
            replacement.Id = target.Id;
            replacement.PathDirectory = target.PathDirectory;
            lock (ListObjects)
            {
                ListObjects[ListObjects.IndexOf(target)] = replacement;
            }

            SaveObject(replacement);
            RemoveAndDeleteObject(source);
        }

        /// <summary>Removes the matching entities from the list (files stay) and returns them.</summary>
        public List<T> RemoveObjects(Func<T, bool> predicate)
        {
            lock (ListObjects)
            {
                var removed = ListObjects.Where(predicate).ToList();
                ListObjects.RemoveAll(removed.Contains);
                return removed;
            }
        }

        /// <summary>Removes the entity and moves its file to the bin folder.</summary>
        public void RemoveAndDeleteObject(T obj)
        {
            lock (ListObjects)
            {
                ListObjects.Remove(obj);
            }

            var file = FileHelper.FindFileName($"[{obj.Id}]", obj.IsLocked ? PathsProvider.GetExtensionLocked<T>() : extension, obj.PathDirectory ?? dir);
            if (file != null)
            {
                FileHelper.MoveFileToAnotherDir(file, binDir);
            }

            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<T>>().Publish(obj);
        }
    }
}
