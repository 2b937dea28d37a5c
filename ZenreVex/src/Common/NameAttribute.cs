/*
 * Attribute on a property or field holding one name string, set once.
 */
using System;

namespace ZenreVex.Common
{
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public class NameAttribute : Attribute
  {
    public string Value { get; private set; }

    public NameAttribute(string value)
    {
      Value = value;
    }
  }
}
