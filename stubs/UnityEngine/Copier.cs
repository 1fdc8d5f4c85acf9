// Stand-in for Unity's Instantiate (no Unity here): it copies a whole hierarchy, every component's
// fields with it, and points the references inside the copied hierarchy at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // A field value that holds references to remap when its component is copied (a button's event).
    internal interface ICopiedWith
    {
        object CopyWith(Func<object, object> remap);
    }

    internal static class Copier
    {
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return (T)original.Copy();
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Engine.building++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (KeyValuePair<object, object> pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
                copy.name = source.name + "(Clone)";
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }
            }
            finally
            {
                Engine.building--;
            }
            Engine.ActiveChanged(copy, false);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            Transform from = source.transform;
            Transform to = copy.transform;
            to.localPos = from.localPos;
            to.localAngle = from.localAngle;
            to.scale = from.scale;
            map[source] = copy;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component added = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(added);
                    map[c] = added;
                }
            }
            foreach (Transform child in from.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(to, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field without [NonSerialized] is copied here, including private fields
                    // that lack [SerializeField]. Unity's Instantiate copies only the fields it
                    // serializes and leaves the rest at the values the new component's
                    // initializers give.
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object copy) ? copy : o;
            }
            if (value is ICopiedWith copied)
            {
                return copied.CopyWith(v => Remap(v, map));
            }
            if (value is Array array)
            {
                Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    newArray.SetValue(Remap(array.GetValue(i), map), i);
                }
                return newArray;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList newList = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    newList.Add(Remap(item, map));
                }
                return newList;
            }
            return value;
        }
    }
}
