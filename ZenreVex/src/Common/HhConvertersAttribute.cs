/*
 * Attribute on a property or field listing HhConverters values, copied into a list; no arguments
 * yields an empty list.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public class HhConvertersAttribute : Attribute
  {
    public readonly List<HhConverters> Converters;

    public HhConvertersAttribute(params HhConverters[] converters)
    {
      Converters = new List<HhConverters>(converters);
    }
  }
}
