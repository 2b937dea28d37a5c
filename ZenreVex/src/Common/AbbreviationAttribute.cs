/*
 * Attribute on a property or field that carries one abbreviation string, fixed at construction.
 */
using System;

namespace ZenreVex.Common
{
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public class AbbreviationAttribute : Attribute
  {
    public string Value { get; private set; }

    public AbbreviationAttribute(string value)
    {
      Value = value;
    }
  }
}
