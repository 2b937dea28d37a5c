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

    public interface IParentPopupClosedObserver
    {
        void OnParentPopupClosed();
    }

    public interface IVerticalScrollingObserver
    {
        void OnVerticalScroll(double extentHeight, double verticalOffset, double viewportHeight);
    }

    public interface IHasId
    {
        int Id { get; }
    }

    public interface ICopyable<T>
    {
        void CopyFrom(T obj);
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

namespace Common
{
    /// <summary>A dialog's view model: raises DialogSuccess or DialogCanceled, and holds the result.</summary>
    public interface IDialogViewModel<T>
    {
        event System.Action DialogSuccess;
        event System.Action DialogCanceled;
        T DialogResult { get; }
    }

    /// <summary>A view model loaded in the background when its view is first shown.</summary>
    public interface IRequireLoad
    {
        event System.Action ReloadRequested;
        void Load();
        void Reload();
    }

    public interface IConverter<TFrom, TTo>
    {
        TTo Convert(TFrom obj);
    }

    /// <summary>Compares and equates items by a key taken from each.</summary>
    public class ComparerLamda<T> : System.Collections.Generic.IComparer<T>, System.Collections.Generic.IEqualityComparer<T>
    {
        readonly System.Func<T, object> key;
        readonly System.Func<T, int> hash;
        readonly bool ascending;

        public ComparerLamda(System.Func<T, object> key, System.Func<T, int> hash = null, bool ascending = true)
        {
            this.key = key;
            this.hash = hash;
            this.ascending = ascending;
        }

        public int Compare(T x, T y) => (ascending ? 1 : -1) * System.Collections.Generic.Comparer<object>.Default.Compare(key(x), key(y));

        public bool Equals(T x, T y) => object.Equals(key(x), key(y));

        public int GetHashCode(T obj) => hash != null ? hash(obj) : key(obj)?.GetHashCode() ?? 0;
    }
}

namespace Common
{
    /// <summary>The state of a long operation, read by progress views on a timer.</summary>
    public interface IProgressProvider
    {
        double ProgressPercents { get; }
        string ProgressDetails { get; }
        string CurrentOperationDescription { get; }
        bool PerformingProgresslessOperation { get; }
        System.TimeSpan ElapsedTime { get; }
    }

    public interface IWorkerProgressProvider : IProgressProvider
    {
    }
}
