// Stand-in for Unity's serialized copy that Instantiate makes: serialized fields copied by value, references inside the copied hierarchy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Copier
    {
        // Copies the fields Unity serializes from one object to another of the same type.
        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (IsSerialized(f))
                {
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
            }
        }

        // The instance fields of a type and of its bases.
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        // Unity's rule for a field it keeps: public or [SerializeField], and not [NonSerialized] or readonly.
        internal static bool IsUnityField(FieldInfo f)
        {
            return !f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);
        }

        // Game code follows Unity's rule; the stand-ins keep all their fields but [NonSerialized] ones.
        private static bool IsSerialized(FieldInfo f)
        {
            if (f.DeclaringType.Namespace != null)
            {
                return !f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral;
            }
            return IsUnityField(f) && IsSerializable(f.FieldType);
        }

        private static bool IsSerializable(Type type)
        {
            // Delegate fields count as serialized here and are copied, with targets inside the
            // copied hierarchy remapped, unlike Unity, which does not serialize plain delegate
            // fields.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            // A Dictionary or any other type marked [Serializable] also passes here and is copied,
            // although Unity's serializer skips dictionaries.
            return type.IsSerializable && !type.IsInterface;
        }

        internal static object Copy(object value, Dictionary<object, object> map)
        {
            // A null field stays null in the copy, unlike Unity, whose serializer fills a null
            // field of a plain serializable class with a new instance.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            object mapped;
            if (value is Object)
            {
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            if (value is Delegate)
            {
                return CopyDelegate((Delegate)value, map);
            }
            Type type = value.GetType();
            if (value is Array)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(Copy(source.GetValue(i), map), i);
                }
                return copy;
            }
            if (!type.IsSerializable)
            {
                return value;
            }
            if (value is IDictionary)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type, true);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    copy[Copy(entry.Key, map)] = Copy(entry.Value, map);
                }
                return copy;
            }
            if (value is IList && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type, true);
                foreach (object item in (IList)value)
                {
                    copy.Add(Copy(item, map));
                }
                return copy;
            }
            object clone = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, clone, map);
            return clone;
        }

        private static Delegate CopyDelegate(Delegate value, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate d in value.GetInvocationList())
            {
                object target;
                Delegate copy = d;
                if (d.Target != null && map.TryGetValue(d.Target, out target))
                {
                    copy = Delegate.CreateDelegate(d.GetType(), target, d.Method);
                }
                result = Delegate.Combine(result, copy);
            }
            return result;
        }
    }
}
