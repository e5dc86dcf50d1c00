// Stand-in for Unity's API (Instantiate's copying): only the members the game's scripts call; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // A copy gets new components (constructors and field initializers run), then the serialized
    // fields of the original: public or [SerializeField], not static, readonly, const, [NonSerialized]
    // or delegates. References into the copied hierarchy point at the copies, other Object
    // references are shared, serializable plain classes, lists, arrays and structs are deep-copied.
    // Other fields keep their defaults.
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, bool setPose, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                // An asset such as a ScriptableObject.
                Object asset = (Object)NewInstance(original.GetType());
                map[original] = asset;
                CopyFields(original, asset, map);
                asset.name = original.name + "(Clone)";
                return (T)asset;
            }

            bool hold = !Engine.Building;   // during a build the scene wakes the copies
            List<GameObject> made = new List<GameObject>();
            GameObject root = CopyObjects(source, map, made, hold);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    Component to = (Component)pair.Value;
                    if (from is Behaviour fromBehaviour)
                    {
                        ((Behaviour)to).enabledValue = fromBehaviour.enabledValue;
                    }
                    CopyFields(from, to, map);
                }
            }
            if (parent is not null)
            {
                root.transform.SetParent(parent, false);
            }
            if (setPose)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            if (hold)
            {
                Engine.Wake(made);
            }
            return (T)map[original];
        }

        // New objects and components (no fields yet), children under them, in the original's order.
        private static GameObject CopyObjects(GameObject source, Dictionary<object, object> map, List<GameObject> made, bool hold)
        {
            GameObject copy = new GameObject(source.name);
            if (hold)
            {
                copy.pending = true;
            }
            made.Add(copy);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            if (source.transform is RectTransform)
            {
                copy.CreateComponent(typeof(RectTransform));
            }
            copy.transform.CopyPose(source.transform);
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = copy.CreateComponent(c.GetType());
                if (cc is MonoBehaviour behaviour)
                {
                    Engine.Added(behaviour);   // held back: no message until woken
                }
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyObjects(child.gameObject, map, made, hold);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        private static bool IsCoreBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)
                || t == typeof(ValueType);
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = from.GetType(); !IsCoreBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (IsSerialized(f))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            bool serializeReference = f.IsDefined(typeof(SerializeReference), false);
            if (!f.IsPublic && !serializeReference && !f.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            if (serializeReference)
            {
                return !typeof(Delegate).IsAssignableFrom(f.FieldType);
            }
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType)
            {
                return true;
            }
            if (t.IsInterface || t.IsAbstract)
            {
                return false;
            }
            if (t.Assembly == typeof(Object).Assembly)
            {
                return true;   // the stand-in's own classes (UnityEvent, SerializedDictionary...)
            }
            if (t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System"))
            {
                return false;  // Dictionary, HashSet... are not serialized
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null field stays null in the copy, whereas Unity's serializer gives a plain
            // serializable class field a new default instance instead of null.
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate)
            {
                return value;
            }
            if (t.IsValueType)
            {
                // value is already a boxed copy: only its references need copying.
                CopyFields(value, value, map);
                return value;
            }
            // An object reached twice maps to one copy, so shared references and cycles survive
            // here. Unity's serializer, outside SerializeReference, duplicates shared plain-class
            // references and stops at a depth limit of 10.
            if (map.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array array)
            {
                Array newArray = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = newArray;
                for (int i = 0; i < array.Length; i++)
                {
                    newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return newArray;
            }
            if (value is IDictionary dictionary)
            {
                IDictionary newDictionary = (IDictionary)NewInstance(t);
                map[value] = newDictionary;
                foreach (DictionaryEntry entry in dictionary)
                {
                    newDictionary[CopyValue(entry.Key, map)] = CopyValue(entry.Value, map);
                }
                return newDictionary;
            }
            if (value is IList list)
            {
                IList newList = (IList)NewInstance(t);
                map[value] = newList;
                foreach (object item in list)
                {
                    newList.Add(CopyValue(item, map));
                }
                return newList;
            }
            object copy = NewInstance(t);
            map[value] = copy;
            CopyFields(value, copy, map);
            return copy;
        }

        // Through the parameterless constructor if there is one, else without running a constructor.
        private static object NewInstance(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
