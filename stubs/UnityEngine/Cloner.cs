// Stand-in for Unity's Instantiate and for prefabs that the game's Resources folder does not hold.
// Instantiate deep-copies an object tree with its components' fields, pointing references inside the
// tree at the copies, as Unity does. A placeholder is a blank object standing in for missing art or a
// prefab: it answers GetComponent<T>() by adding a T, and fills an added script's empty engine fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go) return CloneTree(go, parent);
            if (original is Component c)
            {
                GameObject copy = CloneTree(c.gameObject, parent);
                int index = c.gameObject.components.IndexOf(c);
                return copy.components[index];
            }
            var clone = (Object)MemberwiseCopy(original);
            clone.destroyed = false;
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyObjects(original, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Value is Component comp && !(comp is Transform)) Remap(comp, map);
            root.name = original.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (root.activeInHierarchy) Host.Activated(root);
            return root;
        }

        private static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, false) { tag = original.tag, layer = original.layer, isPlaceholder = original.isPlaceholder };
            if (!original.activeSelf) copy.SetActive(false);
            map[original] = copy;
            Transform t = original.transform;
            Transform ct = t is RectTransform ? copy.AddComponent<RectTransform>() : copy.transform;
            ct.localPosition = t.localPosition;
            ct.localScale = t.localScale;
            ct.localRotation = t.localRotation;
            if (t is RectTransform rt) { var crt = (RectTransform)ct; crt.sizeDelta = rt.sizeDelta; crt.pivot = rt.pivot; crt.anchorMin = rt.anchorMin; crt.anchorMax = rt.anchorMax; }
            map[t] = ct;
            copy.SetActive(false);
            foreach (Component c in original.components.Skip(1))
            {
                var cc = (Component)MemberwiseCopy(c);
                cc.destroyed = false;
                if (cc is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
                copy.AddCloned(cc);
                map[c] = cc;
            }
            foreach (Transform child in t.children)
                CopyObjects(child.gameObject, map).transform.SetParent(ct, false);
            foreach (MonoBehaviour mb in copy.components.OfType<MonoBehaviour>()) Host.Register(mb);
            copy.SetActiveQuiet(original.activeSelf);
            return copy;
        }

        private static object MemberwiseCopy(object o)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }

        private static void Remap(Component comp, Dictionary<Object, Object> map)
        {
            for (Type t = comp.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(comp);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(comp, mapped);
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        f.SetValue(comp, copy);
                    }
                    else if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                        f.SetValue(comp, copy);
                    }
                }
            }
        }
    }

    internal static class Placeholders
    {
        /// <summary>A blank prefab or piece of art, outside the scene, named after its path.</summary>
        public static GameObject Create(string name)
        {
            return new GameObject(name, true) { isPlaceholder = true };
        }

        /// <summary>
        /// Fills an added script's null serialized fields of object types (GameObject, components,
        /// sprites, ...) with blank objects, as a prefab would have them wired; arrays and lists are
        /// empty rather than null, as Unity serializes them; a script field takes the script of that type
        /// on the object or above it when there is one. Fields hidden from the inspector, and those named
        /// with a leading underscore unless they hold a plain GameObject, are left to the script, and the
        /// filling stops a few levels down so that scripts pointing at each other do not go on for ever.
        /// </summary>
        public static void FillFields(Component comp)
        {
            if (depth > 3) return;
            depth++;
            try
            {
                for (Type t = comp.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsStatic || f.IsInitOnly || f.GetValue(comp) != null) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        Type ft = f.FieldType;
                        if (f.GetCustomAttribute<HideInInspector>() != null || (f.Name.StartsWith("_") && ft != typeof(GameObject))) continue;
                        if (ft.IsArray) f.SetValue(comp, Array.CreateInstance(ft.GetElementType(), 0));
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(comp, Activator.CreateInstance(ft));
                        else if (!typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract) continue;
                        else if (ft == typeof(GameObject)) f.SetValue(comp, Child(comp, f.Name));
                        else if (typeof(Component).IsAssignableFrom(ft)) f.SetValue(comp, Above(comp, ft) ?? Child(comp, f.Name).GetComponent(ft));
                        else if (ft.GetConstructor(Type.EmptyTypes) != null)
                        {
                            var art = (Object)Activator.CreateInstance(ft);
                            art.name = f.Name;
                            f.SetValue(comp, art);
                        }
                    }
                }
            }
            finally
            {
                depth--;
            }
        }

        [ThreadStatic] private static int depth;

        /// <summary>
        /// A script of the field's type on the object or above it: a prefab placed under a scene
        /// object has its references to that object's scripts wired to them.
        /// </summary>
        private static Component Above(Component owner, Type type)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(type)) return null;
            for (Transform t = owner.transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components)
                    if (c != owner && type.IsInstanceOfType(c)) return c;
            return null;
        }

        private static GameObject Child(Component owner, string name)
        {
            var child = new GameObject(name, owner.gameObject.isAsset) { isPlaceholder = true };
            child.transform.SetParent(owner.transform, false);
            return child;
        }
    }
}
