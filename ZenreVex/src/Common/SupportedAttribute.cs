/*
 * Marker attribute for properties and fields, carrying no data.
 */
using System;

namespace ZenreVex.Common
{
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public class SupportedAttribute : Attribute
  {
  }
}
