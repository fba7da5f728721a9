// Stands in for the Unity engine: the scene's objects and the frame loop that the example drives.
// A frame: Start for new scripts, physics and triggers, Update, coroutines, audio, then destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float StepSeconds = 1f / 60;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;

        private static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool loaded;

        /// <summary>
        /// Empties the scene and restores time, input and the layer settings.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            contacts.Clear();
            loaded = false;
            frame = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.Clear();
            Physics2D.ignored.Clear();
        }

        /// <summary>
        /// Ends the scene load: every active script gets Awake, in the order the objects were made.
        /// </summary>
        public static void Load()
        {
            loaded = true;
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToList())
                Awaken(root);
        }

        public static void Step()
        {
            frame++;
            Time.deltaTime = StepSeconds * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour script in ActiveScripts())
            {
                if (!script.started && script.gameObject.activeInHierarchy)
                {
                    script.started = true;
                    Send(script, "Start");
                }
            }

            foreach (GameObject o in objects.Where(o => o.activeInHierarchy).ToList())
                o.GetComponent<Rigidbody2D>()?.Move(Time.deltaTime);
            Triggers();

            foreach (MonoBehaviour script in ActiveScripts())
            {
                if (script.started && script.gameObject.activeInHierarchy)
                    Send(script, "Update");
            }

            foreach (Coroutine coroutine in coroutines.ToList())
                coroutine.Step();
            coroutines.RemoveAll(c => c.finished || c.owner.destroyed);

            foreach (AudioSource source in objects.SelectMany(o => o.components).OfType<AudioSource>().ToList())
                source.Advance(Time.deltaTime);

            foreach (var pending in pendingDestroys.Where(p => p.due <= Time.time).ToList())
            {
                pendingDestroys.Remove(pending);
                DestroyNow(pending.obj);
            }

            Input.Clear();
        }

        private static List<MonoBehaviour> ActiveScripts()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        internal static void Awaken(GameObject gameObject)
        {
            if (!loaded || !gameObject.activeInHierarchy)
                return;
            foreach (Component component in gameObject.components.ToList())
            {
                if (component.awoken)
                    continue;
                component.awoken = true;
                if (component is MonoBehaviour script)
                    Send(script, "Awake");
                else if (component is AudioSource source && source.playOnAwake)
                    source.Play();
            }
            foreach (Transform child in gameObject.transform.children.ToList())
                Awaken(child.gameObject);
        }

        /// <summary>
        /// Calls a message found by name on the script's own type, then up its base types, private
        /// ones included. An exception is logged and the frame goes on, as in the engine.
        /// </summary>
        private static void Send(MonoBehaviour script, string message, params object[] args)
        {
            Type type = script.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = FindMethod(type, message, args.Length);
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log("Exception: " + e.InnerException);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            MethodInfo method = null;
            for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
            }
            return method;
        }

        /// <summary>
        /// Unlike Unity, where trigger messages need a collider marked as a trigger and a
        /// Rigidbody2D on one side and are checked in physics steps, here any two overlapping
        /// active Collider2D boxes on layers not ignored get OnTriggerEnter2D and OnTriggerExit2D,
        /// checked once per frame.
        /// </summary>
        private static void Triggers()
        {
            List<Collider2D> colliders = objects.Where(o => o.activeInHierarchy)
                .Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (colliders[i].Overlaps(colliders[j])
                        && !Physics2D.GetIgnoreLayerCollision(colliders[i].gameObject.layer, colliders[j].gameObject.layer))
                        now.Add((colliders[i], colliders[j]));
                }
            }

            foreach (var (a, b) in contacts.Where(c => !now.Contains(c)).ToList())
            {
                SendTrigger(a, "OnTriggerExit2D", b);
                SendTrigger(b, "OnTriggerExit2D", a);
            }
            foreach (var (a, b) in now.Where(c => !contacts.Contains(c)).ToList())
            {
                SendTrigger(a, "OnTriggerEnter2D", b);
                SendTrigger(b, "OnTriggerEnter2D", a);
            }
            contacts = now;
        }

        private static void SendTrigger(Collider2D target, string message, Collider2D other)
        {
            foreach (MonoBehaviour script in target.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (target.gameObject.activeInHierarchy)
                    Send(script, message, other);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            pendingDestroys.Add((obj, Time.time + delay));
        }

        private static void DestroyNow(Object obj)
        {
            // Destroying a component here removes its whole GameObject, whereas Unity's Destroy on
            // a component removes only that component.
            if (obj is Component component)
                obj = component.gameObject;
            if (obj is not GameObject gameObject || gameObject.destroyed)
                return;
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            MarkDestroyed(gameObject);
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (Component component in gameObject.components)
                component.destroyed = true;
            foreach (Transform child in gameObject.transform.children)
                MarkDestroyed(child.gameObject);
        }

        /// <summary>
        /// Copies the object with its children and components; references inside the copy are
        /// pointed at the copy's own parts. The copy stands at the scene's root and is awake on
        /// return.
        /// </summary>
        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (Component component in map.Values.OfType<Component>())
                PointAtCopy(component, map);
            copy.transform.rotation = rotation;
            copy.transform.position = position;
            Awaken(copy);
            return (T)map[original];
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            if (!source.activeSelf)
                copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => c is not Transform))
            {
                Component clone = (Component)component.ShallowCopy();
                clone.gameObject = copy;
                clone.awoken = false;
                if (clone is MonoBehaviour script)
                    script.started = false;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void PointAtCopy(Component component, Dictionary<Object, Object> map)
        {
            if (component is Transform)
                return;
            for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value is Object obj && map.TryGetValue(obj, out Object mapped))
                    {
                        field.SetValue(component, mapped);
                    }
                    else if (value is Object[] array)
                    {
                        Array copy = Array.CreateInstance(field.FieldType.GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++)
                            copy.SetValue(array[i] != null && map.TryGetValue(array[i], out mapped) ? mapped : array[i], i);
                        field.SetValue(component, copy);
                    }
                }
            }
        }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore)
                ignored.Add(pair);
            else
                ignored.Remove(pair);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }
    }
}
