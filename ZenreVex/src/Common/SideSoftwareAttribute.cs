/*
 * Attribute listing SideSoftware values copied into a list; without AttributeUsage it may be
 * applied to any target.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Hud;

namespace ZenreVex.Common
{
  public class SideSoftwareAttribute : Attribute
  {
    public readonly List<SideSoftware> SideSoftwares;

    public SideSoftwareAttribute(params SideSoftware[] sideSoftwares)
    {
      SideSoftwares = new List<SideSoftware>(sideSoftwares);
    }
  }
}
