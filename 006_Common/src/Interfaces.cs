namespace Common
{
    public interface ISaveLoadObjectService
    {
        T LoadObject<T>(string path);
        void SaveObject<T>(string path, T obj);
    }

    public interface IHasDefault<T>
    {
        T Default();
    }

    public interface ICloneable<T>
    {
        T Clone();
    }

    public interface IHasIsDefault
    {
        bool IsDefault();
    }

    public interface ILoadedObserver
    {
        void OnLoaded();
    }

    public interface IParentWindowClosingObserver
    {
        void OnParentWindowClosing();
    }

    public interface IParentWindowLoadedObserver
    {
        void OnParentWindowLoaded();
    }

    public interface IMouseLeaveObserver
    {
        void OnMouseLeave();
    }

    public interface IItemFocusedObserver
    {
        void OnItemFocused(object item);
    }

    public interface IMouseClickOnItemObserver
    {
        void OnMouseClickOnItem(object item);
    }
}

namespace Common.ObjectCopier
{
    public interface IObjectCopier
    {
        T Clone<T>(T source);
    }

    public static class ObjectCopierHelper
    {
        /// <summary>A copier able to clone objects of the type, or null when there is none.</summary>
        public static IObjectCopier GetCopier(System.Type type) =>
            System.Attribute.IsDefined(type, typeof(ProtoBuf.ProtoContractAttribute), false) ? new ObjectCopierProto() : null;
    }
}
