/*
 * Wraps the abstract LoadObject and SaveObject of a concrete format in variants that never throw,
 * returning default(T) or false instead.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace Common
{


    public abstract class SaveLoadObjectBase : ISaveLoadObjectService
    {
        /// <summary>
        /// One lock per instance: Try calls on the same instance never overlap, but separate
        /// instances do not block each other.
        /// </summary>
        private object lockSave = new object();
        public abstract T LoadObject<T>(string path);
        public abstract void SaveObject<T>(string path, T obj);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T TryLoadObject<T>(string path) {
            lock (lockSave) {
                // A missing file and a file that fails to load both give default(T), so callers
                // cannot tell them apart.
                if (!File.Exists(path))
                    return default(T);
                try {
                    return LoadObject<T>(path);
                } catch (Exception e) {
                    return default(T);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TrySaveObject<T>(string path, T obj) {
            lock (lockSave) {
                try {
                    SaveObject(path, obj);
                    return true;
                } catch (Exception e) {
                    return false;
                }
            }
        }
    }
}
