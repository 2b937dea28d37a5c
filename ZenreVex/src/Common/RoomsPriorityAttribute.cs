/*
 * Attribute on a property or field carrying one RoomsPriority value, fixed at construction.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public class RoomsPriorityAttribute : Attribute
  {
    public RoomsPriority Value { get; private set; }

    public RoomsPriorityAttribute(RoomsPriority value)
    {
      Value = value;
    }
  }
}
