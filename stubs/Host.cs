// Stand-in for the Unity engine's own part (not Unity's code): the frame loop that sends the scripts their
// messages, runs coroutines, moves bodies, advances animators, finds trigger overlaps and applies Destroy and
// LoadScene, and what a host does beside the scripts: load a scene's objects, set serialized fields, press a
// control, step frames and reset everything.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, float resumeAt)> routines =
            new List<(MonoBehaviour, IEnumerator, float)>();
        private static readonly List<(Object target, float at)> doomed = new List<(Object, float)>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private static bool loading;
        internal static int sceneIndex;
        internal static int? nextScene;

        // Builds a scene the way Unity loads one: every object first, then Awake and OnEnable.
        public static void Load(Action build)
        {
            loading = true;
            build();
            loading = false;
            foreach (GameObject go in Active().ToArray())
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awake).ToArray())
                    Wake(behaviour);
        }

        // Sets a serialized field, as the scene file does.
        public static T Set<T>(this T target, string field, object value) where T : Object
        {
            FieldInfo info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info.SetValue(target, value);
            return target;
        }

        // A pressed control performs every enabled action bound to it.
        public static void Press(string binding)
        {
            foreach (InputAction action in InputAction.enabledActions.Where(a => a.binding == binding).ToArray())
                action.Perform();
        }

        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var due = routines.Where(r => r.resumeAt <= Time.time).ToArray();
            MonoBehaviour[] behaviours = Live<MonoBehaviour>().Where(b => b.enabled).ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b && b.enabled && b.gameObject.activeInHierarchy))
                Send(behaviour, "Update");
            foreach (var routine in due)
            {
                routines.Remove(routine);
                Run(routine.owner, routine.routine);
            }
            // Bodies move and triggers fire after Update and coroutines here, whereas Unity runs
            // its physics step and trigger messages before Update.
            foreach (Rigidbody2D body in Live<Rigidbody2D>()) body.transform.position += body.linearVelocity * deltaTime;
            foreach (Animator animator in Live<Animator>()) animator.Advance(deltaTime);
            Triggers();
            foreach (var entry in doomed.Where(d => d.at <= Time.time).ToArray())
            {
                doomed.Remove(entry);
                Remove(entry.target);
            }
            if (nextScene.HasValue)
            {
                foreach (GameObject go in objects.ToArray()) Remove(go);
                sceneIndex = nextScene.Value;
                nextScene = null;
            }
        }

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            touching.Clear();
            InputAction.enabledActions.Clear();
            PlayerPrefs.values.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Input.mousePosition = Vector3.zero;
            sceneIndex = 0;
            nextScene = null;
        }

        internal static IEnumerable<GameObject> Active() => objects.Where(o => o.activeInHierarchy);

        internal static IEnumerable<T> Live<T>() => Active().SelectMany(o => o.components.OfType<T>()).ToArray();

        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }

        internal static void Wake(Component component)
        {
            if (loading || !(component is MonoBehaviour behaviour)) return;
            if (!behaviour.awake)
            {
                behaviour.awake = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled) Send(behaviour, "OnEnable");
        }

        internal static void Wake(GameObject go)
        {
            foreach (Component component in go.components.ToArray()) Wake(component);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Wake(child.gameObject);
        }

        internal static void Sleep(GameObject go)
        {
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
            {
                routines.RemoveAll(r => r.owner == behaviour);
                if (behaviour.awake && behaviour.enabled) Send(behaviour, "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Sleep(child.gameObject);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner || !owner.gameObject.activeInHierarchy || !routine.MoveNext()) return;
            // Only WaitForSeconds delays; any other yielded value, such as a nested coroutine or
            // WaitUntil, just resumes on the next step, where Unity would wait for it.
            float wait = routine.Current is WaitForSeconds seconds ? seconds.seconds : 0f;
            routines.Add((owner, routine, Time.time + wait));
        }

        internal static void Destroy(Object target, float delay)
        {
            if (target) doomed.Add((target, Time.time + delay));
        }

        // The scripts destroy only game objects, with their children.
        private static void Remove(Object target)
        {
            // Destroy on a component does nothing here, while Unity removes that component.
            if (!(target is GameObject go) || !go) return;
            if (go.activeInHierarchy) Sleep(go);
            go.transform.SetParent(null);
            foreach (Transform t in go.transform.Subtree())
            {
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(t.gameObject);
            }
        }

        private static void Triggers()
        {
            // Every overlapping pair of enabled box colliders gets trigger messages, with no
            // Rigidbody2D or isTrigger needed, and OnTriggerExit2D is never sent, unlike Unity.
            BoxCollider2D[] colliders = Live<BoxCollider2D>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    if (!a.Overlaps(b)) continue;
                    now.Add((a, b));
                    string message = touching.Contains((a, b)) || touching.Contains((b, a)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    foreach (MonoBehaviour behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(behaviour, message, b);
                    foreach (MonoBehaviour behaviour in b.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(behaviour, message, a);
                }
            touching = now;
        }

        // Instantiate: copies the object and its children; a copied reference into the original points to the copy's part.
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            // Fields of a class type that is neither a list nor an Object, such as a serializable
            // plain class, are not copied and keep the new instance's own initial value, where
            // Unity would copy them.
            var map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, position - original.transform.position, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                            {
                                object value = field.GetValue(from);
                                if (value is IList || value is Object || value is string || value is ValueType || value == null)
                                    field.SetValue(pair.Value, MapValue(value, map));
                            }
            clone.transform.rotation = rotation;
            clone.transform.SetParent(parent);
            return clone;
        }

        private static GameObject Copy(GameObject source, Vector3 offset, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, activeSelf = false };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.position = source.transform.position + offset;
            go.transform.rotation = source.transform.rotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, offset, map).transform.SetParent(go.transform);
            go.activeSelf = source.activeSelf;
            return go;
        }

        private static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (!(value is IList list)) return value;
            IList result = value is Array array
                ? Array.CreateInstance(array.GetType().GetElementType(), array.Length)
                : (IList)Activator.CreateInstance(value.GetType());
            for (int i = 0; i < list.Count; i++)
                if (result.IsFixedSize) result[i] = MapValue(list[i], map);
                else result.Add(MapValue(list[i], map));
            return result;
        }
    }
}
