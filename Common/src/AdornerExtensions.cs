/*
 * Extension methods that find the adorner layer above a UI element and then add, find or remove
 * adorners on it. Lookups and removal match adorners by exact runtime type. Every method first
 * calls AdornerLayer.GetAdornerLayer and does nothing when no layer exists, and the lookups do the
 * same when the element has no adorners. In those cases the lookups return default or null instead
 * of throwing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace Common
{
  public static class AdornerExtensions
  {
    public static void RemoveAdornersByType(this UIElement el, Type adornerType)
    {
      var layer = AdornerLayer.GetAdornerLayer(el);
      if(layer == null)
        return;
      
      var adorners = layer.GetAdorners(el);

      if(adorners == null)
        return;
      
      // Matching uses exact type equality, so adorners of a subclass of adornerType are left in
      // place.
      foreach (var adorner in adorners.Where( a => a.GetType() == adornerType))
        layer.Remove(adorner);
    }
    
    public static void AddAdorner(this UIElement el, Adorner adorner)
    {
      AdornerLayer layer = AdornerLayer.GetAdornerLayer(el);
      if(layer != null)
        layer.Add(adorner);
    }

    public static T GetAdorner<T>(this UIElement el) where T : Adorner
    {
      var layer = AdornerLayer.GetAdornerLayer(el);

      if(layer == null)
        return default(T);
            
      var adorners = layer.GetAdorners(el);

      if(adorners == null)
        return default(T);

      // A subclass of T is not returned, and when nothing matches the cast of null yields null.
      return (T)adorners.FirstOrDefault(x => x.GetType() == typeof(T));
    }
    
    public static IEnumerable<T> GetAdorners<T>(this UIElement el) where T : Adorner
    {
      var layer = AdornerLayer.GetAdornerLayer(el);

      if(layer == null)
        return null;
            
      var adorners = layer.GetAdorners(el);
      
      if(adorners == null)
        return null;

      // ToList takes a snapshot of the matches, and callers still have to handle a null result
      // when there is no layer or there are no adorners.
      return adorners.Where(x => x.GetType() == typeof(T)).Select(x => (T)x).ToList();
    }
  }
}
