namespace ZenreVex.Common
{
    using System;

    /// <summary>
    /// Marker with no data, allowed on properties and fields only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class CompareIgnoreAttribute: Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ConverterAttribute: Attribute
    {
        public Type ConverterType { get; set; }

        public ConverterAttribute()
        {
        }

        public ConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
        }
    }

    /// <summary>Leaves a member out of the logged object.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class LogIgnoreAttribute : Attribute
    {
    }

    /// <summary>Marks a member kept for the API 2 notes format.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class API2NoteAttribute : Attribute
    {
    }

    /// <summary>Leaves a property out of the undo/redo tests.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class UndoRedoTestIgnoreAttribute : Attribute
    {
    }
}
