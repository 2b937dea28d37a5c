using System;

namespace ZenreVex.Model
{
    /// <summary>Marks a value known when the hand starts.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InitialAttribute : Attribute { }

    /// <summary>Marks a value that changes while the hand is played.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DynamicAttribute : Attribute { }

    /// <summary>Marks a value known only when the hand is over.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class FinalAttribute : Attribute { }

    /// <summary>Leaves a display option out of the generated descriptions.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DescriptionIgnoreAttribute : Attribute { }
}
