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
    }
}
