// Stand-in for the Unity engine's Instantiate: copies an object and its children. Engine components
// are copied field by field; the game's components get a fresh instance with their serialized
// fields (public or [SerializeField], not readonly) copied, as Unity does. References to objects
// inside the copied hierarchy are pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original)
        {
            switch (original)
            {
                case GameObject g: return CloneRoot(g);
                case Component c:
                    GameObject copy = CloneRoot(c.gameObject);
                    return copy.components[c.gameObject.components.IndexOf(c)];
                default:
                    var o = (Object)original.ShallowCopy();
                    o.destroyed = false;
                    return o;
            }
        }

        static GameObject CloneRoot(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            EngineHost.Suspend(true);
            GameObject root;
            try
            {
                root = CloneTree(original, map, pairs);
                root.name = original.name + "(Clone)";
                foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            }
            finally { EngineHost.Suspend(false); }
            EngineHost.Activated(root);
            return root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelfFlag = src.activeSelfFlag };
            if (src.transform is RectTransform sr)
            {
                dst.transform.BecomeRect();
                var dr = (RectTransform)dst.transform;
                dr.anchoredPosition = sr.anchoredPosition;
                dr.sizeDelta = sr.sizeDelta;
            }
            dst.transform.localPos = src.transform.localPos;
            dst.transform.localRot = src.transform.localRot;
            dst.transform.localScl = src.transform.localScl;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (Component c in src.components.Skip(1))
            {
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.gameObject = dst;
                dst.components.Add(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map, pairs);
                childCopy.transform.parentT = dst.transform;
                dst.transform.children.Add(childCopy.transform);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineType = t.Assembly == engine;
                    if (!engineType && !Serialized(f)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map, engineType));
                }
        }

        static bool Serialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && !f.IsLiteral
            && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(IDictionary).IsAssignableFrom(f.FieldType);

        static object Remap(object value, Dictionary<Object, Object> map, bool deep)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    Array copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, deep), i);
                    return copy;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object e in l) list.Add(Remap(e, map, deep));
                    return list;
                case UnityEventBase ev:
                    var evCopy = (UnityEventBase)Activator.CreateInstance(ev.GetType());
                    // Every listener in Listeners is carried to the copy, and one whose target
                    // lies inside the copied hierarchy is rebound to the matching copy; Unity's
                    // clone keeps only the persistent listeners set in the inspector, not those
                    // added at runtime with AddListener.
                    foreach (Delegate d in ev.Listeners)
                        evCopy.Listeners.Add(d.Target is Object target && map.TryGetValue(target, out Object nt)
                            ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d);
                    return evCopy;
                case IDictionary dict when deep:
                    var dcopy = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in dict) dcopy[e.Key] = e.Value;
                    return dcopy;
                default: return value;
            }
        }
    }
}
