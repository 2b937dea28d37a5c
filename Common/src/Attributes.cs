using System;

namespace Common
{
    /// <summary>The view model that edits objects of the marked type.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewModelAttribute : Attribute
    {
        public ViewModelAttribute(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; }
    }

    /// <summary>Marks a settings type or member whose view is built automatically.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class AutoViewAttribute : Attribute
    {
        public bool IsIngored { get; set; }
    }

    /// <summary>Marks a settings (config) type.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigAttribute : Attribute
    {
    }
}
