/*
 * Writes objects and dictionaries to a SmartInspect Session. LogObject reflects over the public
 * properties and fields of the static type T and skips members marked LogIgnore or rejected by the
 * caller's filters. It passes each value through the converter named by the member's Converter
 * attribute and sends everything as a single object entry. Nothing is logged unless
 * ConfigHelper.Debug_LogDebugMessages is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Common
{
    public static class LogExtensions
    {
        /// <summary>
        /// Each list of ids is turned into the names of the Filters those ids resolve to, one name
        /// per line.
        /// </summary>
        public static void LogMultiEntityDictionary<T>(this Session logSession, string title, Dictionary<T, List<int>> dic, Level level)
        {
            logSession.LogDictionary(level, title, dic.ToDictionary(kv => kv.Key, kv => kv.Value.AggregateToStr(x => MultyEntityExtensions.GetEntity<Filter>(x).Name + "\n")));
        }

        public static void LogHandInitialDisplayData(this Session logSession, Hand hand, Level level = Level.Verbose)
        {
        }

        /// <summary>
        /// A member qualifies when it carries an attribute whose exact runtime type is listed, so a
        /// derived attribute type matches only if it is listed itself.
        /// </summary>
        public static void LogObjectByAttrtibutes<T>(this Session ses, string title, T obj, params Type[] attributesToLog)
        {
            LogObject(ses, title, obj, x => x.GetCustomAttributes().Any(y => attributesToLog.Contains(y.GetType()) && !attributesToLog.Contains(typeof(API2NoteAttribute))), x => x.GetCustomAttributes().Any(y => attributesToLog.Contains(y.GetType()) && !attributesToLog.Contains(typeof(API2NoteAttribute))));
        }

        /// <summary>
        /// Members come from typeof(T), not from the runtime type of obj, so a derived object
        /// passed as its base type logs only the base members. A null filter accepts every member
        /// that is not ignored.
        /// </summary>
        public static void LogObject<T>(this Session ses, string title, T obj, Func<PropertyInfo, bool> toLogProperty, Func<FieldInfo, bool> toLogField)
        {
            // When the flag is off, no reflection or converter work is done.
            if (ConfigHelper.Debug_LogDebugMessages)
            {
                var vc = new ValueListViewerContext();
                foreach (var property in typeof(T).GetProperties())
                {
                    if (!property.IsDefined(typeof(LogIgnoreAttribute)) && (toLogProperty == null || (toLogProperty(property))))
                    {
                        vc.AppendKeyValue(property.Name, ToLogValue(property, property.GetValue(obj)));
                    }
                }

                foreach (var field in typeof(T).GetFields())
                {
                    if (!field.IsDefined(typeof(LogIgnoreAttribute)) && (toLogField == null || (toLogField(field))))
                    {
                        vc.AppendKeyValue(field.Name, ToLogValue(field, field.GetValue(obj)));
                    }
                }

                ses.LogCustomContext(title, LogEntryType.Object, vc);
            }
        }

        /// <summary>The value as its [Converter] turns it into text; as is without one.</summary>
        private static object ToLogValue(MemberInfo member, object value)
        {
            var type = member.GetCustomAttribute<ConverterAttribute>()?.ConverterType;
            // A new converter is created for each value; its type must implement
            // IConverter<object, string>, or the cast throws InvalidCastException.
            return type == null ? value : ((IConverter<object, string>)Activator.CreateInstance(type)).Convert(value);
        }
    }
}
