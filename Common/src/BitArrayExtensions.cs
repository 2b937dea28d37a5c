/*
 * Converts between bool arrays and BitArray, and adds a linear search for a bit value and an
 * in-place fill.
 */
using System.Collections;

namespace Common
{
  public static class BitArrayExtensions
  {
    public static bool Contains(this BitArray bits, bool value)
    {
      // Stops at the first matching bit, and an empty BitArray returns false.
      for(var i = 0; i < bits.Length; i++)
        if(bits.Get(i) == value)
          return true;
      
      return false;
    }
    
    public static bool[] SetToAll(this bool[] array, bool value)
    {
      // Overwrites the caller's array in place and returns that same instance, so calls can be
      // chained.
      for(var i = 0; i < array.Length; i++)
      {
        array[i] = value;
      }
      return array;
    }
    
    public static BitArray ToBitArray(this bool[] bits)
    {
      var bitArray = new BitArray(bits.Length);

      for(var i = 0; i < bits.Length; i++)
      {
        bitArray.Set(i, bits[i]);
      }

      return bitArray;
    }
    
    public static bool[] ToBoolArray(this BitArray bits)
    {
      var bools = new bool[bits.Count];
      
      for(var i = 0; i < bits.Count; i++)
      {
        bools[i] = bits.Get(i);
      }
          
      return bools;
    }
  }
}
