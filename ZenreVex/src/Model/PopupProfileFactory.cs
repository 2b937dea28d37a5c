/*
 * Makes a named copy of a popup profile and registers it. The copy is built from a clone of the
 * source Popup and gets a new unique Id, the given name and the factory's base flag. It is added
 * to the repository, saved only when toSave is true, and announced with its source.
 */
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using Common.ObjectCopier;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    public class PopupProfileFactory : FactoryWithDialogs<PopupProfile>
    {
        public PopupProfileFactory(IObjectCopier objectCopier, bool toCreateBaseObject)
            : base(objectCopier, toCreateBaseObject)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override PopupProfile CloneObject(string newName, PopupProfile obj2clone, bool toSave)
        {
            var newMultiEntity = new PopupProfile(obj2clone.Popup.Clone())
            {
                Id = IdHelper.GenerateUniqueId(),
                Name = newName,
                IsBase = ToCreateBaseObject
            };

            Repository.AddObject(newMultiEntity);

            if (toSave)
                Repository.SaveObject(newMultiEntity);

            // Publishing last means the copy is already in the repository when subscribers receive
            // the event.
            EventAggregator.GetEvent<MultiEntityCloned<PopupProfile>>().Publish(new MultiEntityClonedEventArgs<PopupProfile>(obj2clone, newMultiEntity));

            return newMultiEntity;
        }
    }
}
