/*
 * Reflection helpers. One copies template values that differ from a freshly constructed T onto
 * another object. The others find public instance fields that carry a given attribute type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Common
{
    public static class ReflectionExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T CopyNonDefaultValuesTo<T>(this T template, T baseObject)
           where T : new()
        {
            // A new T serves as the reference for an unset value, and a template member equal to
            // it leaves baseObject's value untouched.
            T emptyObject = new T();

            foreach (PropertyInfo item in typeof(T).GetProperties(BindingFlags.Instance))
            {
                object emptyVal = item.GetValue(emptyObject);
                object templateVal = item.GetValue(template);

                if (!object.Equals(emptyVal, templateVal))
                    item.SetValue(baseObject, templateVal);
            }

            foreach (FieldInfo item in typeof(T).GetFields())
            {
                object emptyVal = item.GetValue(emptyObject);
                object templateVal = item.GetValue(template);

                // List<int> fields are compared by count only and copied as a new list, so
                // baseObject never shares the template's list, and a null template list is
                // skipped. Example: a default of [] and a template of [1,2] copies [1,2], while a
                // template of [5] against a default of [3] copies nothing.
                if (emptyVal is List<int>)
                {
                    if (templateVal != null)
                        if (((List<int>)emptyVal).Count != ((List<int>)templateVal).Count)
                            item.SetValue(baseObject, ((List<int>)templateVal).ToList());
                } 
                else if (!object.Equals(emptyVal, templateVal))
                    item.SetValue(baseObject, templateVal);
            }

            return baseObject;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<FieldInfo> GetFieldsWithAttribute<T>(this System.Type type)
           where T : System.Attribute
        {
            return type.GetFields(System.Reflection.BindingFlags.Public
                                | System.Reflection.BindingFlags.Instance
                                ).Where(x => x.HasCustomAttribute<T>());
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasCustomAttribute<T>(this MemberInfo memberInfo)
            where T : System.Attribute
        {
            return memberInfo.GetCustomAttribute<T>() != null;
        }
    }
}
