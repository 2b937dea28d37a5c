/*
 * Wraps a value that may be null so it can be compared and displayed as an object.
 */
using System;
using System.Runtime.CompilerServices;

namespace Common
{
    /// <summary>
    /// Container that stores nullable value
    /// </summary>
    public class NullableContainer : IEquatable<NullableContainer>
    {
        public readonly object Value;

        public NullableContainer(object value)
        {
            Value = value;
        }
        
        public bool IsNull
        { [MethodImpl(MethodImplOptions.NoInlining)] get { return Value == null; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(NullableContainer other)
        {
            // Uses the object == operator, which compares reference identity, so two containers
            // holding null are equal, while two separate boxed copies of the same number are not.
            return Value == other.Value;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Returns null, not an empty string, when no value is held.
            return Value?.ToString();
        }
    }
}
