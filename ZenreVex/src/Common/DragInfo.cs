/*
 * Carries a drag's payloads, keyed by type, together with the point where they were dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ProtoBuf;
using Common;

namespace ZenreVex.Common
{
    public class DragInfo
    {
        /// <summary>
        /// Not created here, so it must be assigned before any Add or Get call.
        /// </summary>
        public Dictionary<Type, object> Datas;
        public Point DropPoint;

        public T GetData<T>()
        {
            // Returns the first value assignable to T, in dictionary order, not necessarily the
            // entry keyed by typeof(T).
            return (T) Datas.FirstOrDefault(kv => kv.Value is T).Value;
        }

        public DragInfo AddData<T>(T data)
        {
            Datas.AddOrSet(typeof(T), data);
            return this;
        }

        public void AddDataAndCast(object data)
        {
            if (data != null)
            {                
                // Keyed by the runtime type, unlike AddData, which uses the declared type.
                Datas.AddOrSet(data.GetType(), data);                
            }
        }

        public IEnumerable<IDependsOnDropTarget> GetDatasDependantOnDropTarget()
        {
            return Datas.Values.OfType<IDependsOnDropTarget>();
        }
    }
}
