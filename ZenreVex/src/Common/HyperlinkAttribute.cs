/*
 * Attribute on a property or field holding one hyperlink string, set once.
 */
using System;

namespace ZenreVex.Common
{
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public class HyperlinkAttribute : Attribute
  {
    public string Value { get; private set; }

    public HyperlinkAttribute(string value)
    {
      Value = value;
    }
  }
}
