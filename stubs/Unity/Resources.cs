// Stand-in for UnityEngine.Resources: loads the game's Resources folder; art and sound are blank placeholders.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static bool loadingAsset;
        private static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(root, path + ".json");
            if (typeof(T) == typeof(TextAsset))
            {
                // Only a .json file at the path counts here; Unity's Resources.Load<TextAsset>
                // also finds text assets such as .txt or .bytes files.
                return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T : null;
            }

            if (typeof(T) == typeof(GameObject))
            {
                return File.Exists(file) ? Build(Path.GetFileName(path), JObject.Parse(File.ReadAllText(file)), true) as T : null;
            }

            // Any other type yields a fresh blank object named by the path even when nothing
            // exists there; Unity returns null for a missing asset.
            var placeholder = (T)Activator.CreateInstance(typeof(T));
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        /// <summary>
        /// Builds a prefab: the named components, list fields filled with N children, and every other
        /// empty Component or GameObject field given a child of its own, as the prefab's wiring would.
        /// </summary>
        internal static GameObject Build(string name, JObject spec, bool asset)
        {
            loadingAsset = asset;
            try
            {
                var go = new GameObject(name) { prefabSpec = spec };
                AddComponents(go, spec);
                return go;
            }
            finally
            {
                loadingAsset = false;
            }
        }

        private static void AddComponents(GameObject go, JObject spec)
        {
            foreach (var property in spec?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                var type = FindType(property.Name);
                Wire(go.GetComponent(type) ?? go.AddComponent(type), property.Value as JObject);
            }
        }

        private static void Wire(Component component, JObject spec)
        {
            foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var value = spec?[field.Name];
                var type = field.FieldType;
                if (value?.Type == JTokenType.Integer && typeof(IList).IsAssignableFrom(type))
                {
                    var list = (IList)(field.GetValue(component) ?? Activator.CreateInstance(type));
                    for (int i = 0; i < (int)value; i++)
                    {
                        list.Add(Child(component.gameObject, $"{field.Name}[{i}]", type.GetGenericArguments()[0], null));
                    }

                    field.SetValue(component, list);
                }
                else if (IsSceneType(type) && field.GetValue(component) == null)
                {
                    field.SetValue(component, Child(component.gameObject, field.Name, type, value as JObject));
                }
                else if (value != null && !IsSceneType(type))
                {
                    field.SetValue(component, value.ToObject(type));
                }
            }

            foreach (var property in spec?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                var settable = component.GetType().GetProperty(property.Name);
                settable?.SetValue(component, property.Value.ToObject(settable.PropertyType));
            }
        }

        private static object Child(GameObject parent, string name, Type type, JObject extra)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            if (type == typeof(GameObject))
            {
                AddComponents(child, extra);
                return child;
            }

            var component = child.GetComponent(type) ?? child.AddComponent(type);
            if (extra?[type.Name] == null)
            {
                Wire(component, null);
            }

            AddComponents(child, extra);
            return component;
        }

        private static bool IsSceneType(Type type) => typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject);

        private static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(assembly => assembly.GetTypes())
            .First(type => type.Name == name && typeof(Component).IsAssignableFrom(type));
    }
}
