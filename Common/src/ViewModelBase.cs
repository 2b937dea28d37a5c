using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Common
{
    public interface IHasParent
    {
        object Parent { get; set; }
    }

    public abstract class ViewModelBase : ObservableObject, IHasParent
    {
        public object Parent { get; set; }

        public abstract object GetModelBase();

        /// <summary>The nearest parent of type T, or null.</summary>
        public T FindParent<T>() where T : class => ViewModelTreeHelper.FindParent<T>(this);

        /// <summary>Parents from the nearest up to the root.</summary>
        public IEnumerable<object> GetAllParents() => ViewModelTreeHelper.GetAllParents(this);

        /// <summary>View models held in this one's properties (directly or in lists) whose Parent is this, and theirs.</summary>
        public IEnumerable<ViewModelBase> GetAllChildren()
        {
            foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.Name != nameof(Parent)
                             && (typeof(ViewModelBase).IsAssignableFrom(p.PropertyType) || (typeof(IEnumerable).IsAssignableFrom(p.PropertyType) && p.PropertyType != typeof(string)))))
            {
                var value = property.GetValue(this);
                IEnumerable items = value is ViewModelBase ? new[] { value } : value as IEnumerable ?? new object[0];
                foreach (var child in items.OfType<ViewModelBase>().Where(x => x.Parent == this))
                {
                    yield return child;
                    foreach (var grandChild in child.GetAllChildren()) yield return grandChild;
                }
            }
        }
    }

    public abstract class ViewModelBase<T> : ViewModelBase
    {
        protected ViewModelBase()
        {
        }

        protected ViewModelBase(T model, bool setModel = true, object parent = null)
        {
            Model = model;
            Parent = parent;
            if (setModel) SetModel(model);
        }

        public T Model { get; protected set; }

        public bool IsDirty { get; set; }

        public virtual void SetModel(T model)
        {
            Model = model;
        }

        public virtual T GetModel(T model)
        {
            return model;
        }

        public T GetModel()
        {
            return GetModel(Model);
        }

        public override object GetModelBase()
        {
            return GetModel();
        }
    }

    public static class ViewModelTreeHelper
    {
        /// <summary>The nearest parent of type T, or null.</summary>
        public static T FindParent<T>(object viewModel) where T : class => GetAllParents(viewModel).OfType<T>().FirstOrDefault();

        /// <summary>The farthest parent of type T, or null.</summary>
        public static T FindRootParent<T>(object viewModel) where T : class => GetAllParents(viewModel).OfType<T>().LastOrDefault();

        /// <summary>Parents from the nearest up to the root.</summary>
        public static IEnumerable<object> GetAllParents(object viewModel)
        {
            for (var parent = (viewModel as IHasParent)?.Parent; parent != null; parent = (parent as IHasParent)?.Parent)
                yield return parent;
        }
    }
}
