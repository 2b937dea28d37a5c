/*
 * Declares a parameterless Prism event that signals the application has loaded.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
  public class ApplicationLoaded : CompositePresentationEvent<object> { }
}
