/*
 * Returns an array's second-to-last element, and fewer than two elements throws.
 */
namespace Common
{
  public static class ArrayExtensions
  {
    public static string Penult(this string[] array)
    {
      return array[array.Length - 2];
    }
  }
}
