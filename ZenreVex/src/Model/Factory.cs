using System.Windows;
using Common;
using Common.ObjectCopier;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
    /// <summary>
    /// Creates and clones entities of one type: a new id, added to the repository and saved.
    /// </summary>
    public class Factory<T> where T : MultiEntity
    {
        protected readonly IObjectCopier ObjectCopier;

        public Factory(IObjectCopier objectCopier, bool toCreateBaseObject)
        {
            ObjectCopier = objectCopier;
            ToCreateBaseObject = toCreateBaseObject;
        }

        /// <summary>Whether created and cloned entities are base ones (only where base entities may be made).</summary>
        public bool ToCreateBaseObject { get; }

        public Repository<T> Repository => Workflow.Get<Repository<T>>();

        protected IEventAggregator EventAggregator => Workflow.EventAggregator;

        public virtual T CreateObject(string name = null)
        {
            return CreateObject(System.Activator.CreateInstance<T>(), name ?? MultiEntityHelper.CreateNewUniqueName<T>());
        }

        /// <summary>Gives obj a new id and the name, then adds and saves it.</summary>
        public virtual T CreateObject(T obj, string name)
        {
            obj.Id = IdHelper.GenerateUniqueId();
            obj.Name = name;
            obj.IsBase = ToCreateBaseObject;
            Repository.AddObject(obj);
            Repository.SaveObject(obj);
            EventAggregator.GetEvent<MultiEntityCreated<T>>().Publish(obj);
            return obj;
        }

        public T CloneObject(T obj2clone)
        {
            return CloneObject(obj2clone.CreateCloneName(), obj2clone, true);
        }

        public virtual T CloneObject(string newName, T obj2clone, bool toSave = true)
        {
            T clone = ObjectCopier.Clone(obj2clone);
            clone.Id = IdHelper.GenerateUniqueId();
            clone.Name = newName;
            clone.IsBase = ToCreateBaseObject;
            clone.PathDirectory = obj2clone.PathDirectory;
            Repository.AddObject(clone);
            if (toSave)
                Repository.SaveObject(clone);
            EventAggregator.GetEvent<MultiEntityCloned<T>>().Publish(new MultiEntityClonedEventArgs<T>(obj2clone, clone));
            return clone;
        }
    }

    /// <summary>A factory whose deletions are confirmed by the user.</summary>
    public class FactoryWithDialogs<T> : Factory<T> where T : MultiEntity
    {
        public FactoryWithDialogs(IObjectCopier objectCopier, bool toCreateBaseObject)
            : base(objectCopier, toCreateBaseObject)
        {
        }

        public bool DeleteWithDialog(T obj)
        {
            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(Properties.Common.AreYouSure, false) != MessageBoxResult.Yes)
                return false;
            Repository.RemoveAndDeleteObject(obj);
            return true;
        }
    }
}
