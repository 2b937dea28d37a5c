/*
 * Makes a named copy of a HUD profile and registers it. The copy gets a cloned Popup, a new unique
 * Id and the factory's base flag. It is added to the repository and saved only when toSave is
 * true. Subscribers are then told which profile it was copied from.
 */
using System.Runtime.CompilerServices;
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using Common.ObjectCopier;

namespace ZenreVex.Model
{
    public class HudProfileFactory : FactoryWithDialogs<HudProfile>
    {
        public HudProfileFactory(IObjectCopier objectCopier, bool toCreateBaseObject)
            : base(objectCopier, toCreateBaseObject)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override HudProfile CloneObject(string newName, HudProfile obj2clone, bool toSave)
        {
            HudProfile newMultiEntity = new HudProfile
            {
                Popup = obj2clone.Popup.Clone(),
                Id = IdHelper.GenerateUniqueId(),
                Name = newName,
                IsBase = ToCreateBaseObject
            };

            Repository.AddObject(newMultiEntity);

            if (toSave)
                Repository.SaveObject(newMultiEntity);

            // Publishing last means the copy is already in the repository when subscribers receive
            // the event.
            EventAggregator.GetEvent<MultiEntityCloned<HudProfile>>().Publish(new MultiEntityClonedEventArgs<HudProfile>(obj2clone, newMultiEntity));

            return newMultiEntity;
        }
    }
}
