/*
 * Generic event payloads: a single new value, an original paired with its copy, and a created
 * object flagged by whether it came from cloning.
 */
using System;

namespace Common
{
  public class SingleValueEventArgs<T> : EventArgs
  {
    private T _newValue;
    public T NewValue { get { return _newValue; } set { _newValue = value; } }

    public SingleValueEventArgs(T newValue)
    {
      NewValue = newValue;
    }
  }

  /// <summary>
  /// Unlike SingleValueEventArgs, this class and ObjectCreatedEventArgs do not derive from
  /// EventArgs.
  /// </summary>
  public class ClonedEventArgs<T>
  {
    public T ObjectToClone;
    public T Clon;
    
    public ClonedEventArgs(T objectToClone, T clon)
    {
      ObjectToClone = objectToClone;
      Clon = clon;
    }
  }

  public class ObjectCreatedEventArgs<T>
  {
    public T CreatedObject;
    public bool IsCloned;

    public ObjectCreatedEventArgs(T newObj, bool isCloned)
    {
      CreatedObject = newObj;
      IsCloned = isCloned;
    }
  }
}
