using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace Utility.JSON
{
    /// <summary>
    /// What JSONWriter and JSONReader share: the fields written for a type and the names types are
    /// written under.
    /// </summary>
    internal static class JSONHelper
    {
        /// <summary>
        /// Property naming the type of a value written with its type.
        /// </summary>
        public const string TYPE_PROPERTY = "$type";

        /// <summary>
        /// Property holding the value written with its type.
        /// </summary>
        public const string VALUE_PROPERTY = "$value";

        private static readonly ConcurrentDictionary<Type, List<ReflectionHelperFieldInfo>> fieldTable = new ConcurrentDictionary<Type, List<ReflectionHelperFieldInfo>>();
        private static readonly ConcurrentDictionary<string, Type> typeTable = new ConcurrentDictionary<string, Type>();

        /// <summary>
        /// The fields written for type, base class fields first, each class in declaration order.
        /// Each class's fields are the ones ReflectionHelper.GetSerializableFields selects, less
        /// those marked NonSerialized, delegates and references to engine objects.
        /// </summary>
        public static List<ReflectionHelperFieldInfo> GetFields(Type type)
        {
            return fieldTable.GetOrAdd(type, CollectFields);
        }

        private static List<ReflectionHelperFieldInfo> CollectFields(Type type)
        {
            var type_chain = new List<Type>();
            for (var chain_type = type; chain_type != null && chain_type != typeof(object) && chain_type != typeof(ValueType); chain_type = chain_type.BaseType)
            {
                type_chain.Insert(0, chain_type);
            }

            var field_list = new List<ReflectionHelperFieldInfo>();
            foreach (var chain_type in type_chain)
            {
                var chain_fields = ReflectionHelper.GetSerializableFields(chain_type, true);
                if (chain_fields == null)
                {
                    continue;
                }
                foreach (var field in chain_fields)
                {
                    // GetSerializableFields also lists fields inherited from a base class, which
                    // that class's own turn of the loop already took.
                    if (field.fieldInfo.DeclaringType != chain_type ||
                        field.HasAttribute(typeof(NonSerializedAttribute)) ||
                        typeof(Delegate).IsAssignableFrom(field.FieldType) ||
                        typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    field_list.Add(field);
                }
            }
            return field_list;
        }

        /// <summary>
        /// The full name of type, with generic arguments named the same way and no assembly
        /// names: "RoomSetPiece", "System.Int32", "System.Collections.Generic.List`1[[Point]]".
        /// </summary>
        public static string GetTypeName(Type type)
        {
            if (type.IsArray)
            {
                int rank = type.GetArrayRank();
                return GetTypeName(type.GetElementType()) + (rank == 1 ? "[]" : "[" + new string(',', rank - 1) + "]");
            }
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                var argument_types = type.GetGenericArguments();
                var argument_names = new string[argument_types.Length];
                for (int a = 0; a < argument_types.Length; a++)
                {
                    argument_names[a] = "[" + GetTypeName(argument_types[a]) + "]";
                }
                return type.GetGenericTypeDefinition().FullName + "[" + string.Join(",", argument_names) + "]";
            }
            return type.FullName;
        }

        /// <summary>
        /// The type written under type_name by GetTypeName, searched in every loaded assembly, or
        /// null when none holds it.
        /// </summary>
        public static Type ResolveType(string type_name)
        {
            Type type;
            if (!typeTable.TryGetValue(type_name, out type))
            {
                type = Type.GetType(type_name, null, FindType, false);
                if (type != null)
                {
                    typeTable[type_name] = type;
                }
            }
            return type;
        }

        private static Type FindType(Assembly assembly, string type_name, bool ignore_case)
        {
            if (assembly != null)
            {
                return assembly.GetType(type_name, false, ignore_case);
            }
            var type = Type.GetType(type_name, false, ignore_case);
            if (type != null)
            {
                return type;
            }
            foreach (var loaded_assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = loaded_assembly.GetType(type_name, false, ignore_case);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
