using System;

namespace Common.Annotations
{
    /// <summary>Marks a value that is never null (a code-analysis hint with no run-time effect).</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.ReturnValue)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
