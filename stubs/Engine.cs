// Stand-in of the Unity engine, not the engine: the scene and its frame loop, which the host drives
// one frame at a time, with plain 2D trigger overlaps in place of a physics engine.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static int frame;

        /// <summary>
        /// Destroys every object of the last scene and sets the clock back to zero.
        /// </summary>
        public static void NewScene()
        {
            objects.ToList().ForEach(DestroyNow);
            coroutines.Clear();
            destroyQueue.Clear();
            touching.Clear();
            frame = 0;
        }

        /// <summary>
        /// An object outside the scene: it gets no calls and is not found by tag; its copies are.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            objects.Remove(prefab);
            return prefab;
        }

        /// <summary>
        /// One frame of Time.deltaTime: Start, FixedUpdate, physics, Update, coroutines, then the
        /// destroyed objects leave.
        /// </summary>
        public static void Frame()
        {
            frame++;
            foreach (var behaviour in Active<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }

            Active<MonoBehaviour>().ForEach(b => Call(b, "FixedUpdate"));
            Physics();
            Active<MonoBehaviour>().ForEach(b => Call(b, "Update"));

            foreach (var coroutine in coroutines.ToList().Where(c => c.Ready))
            {
                coroutine.Step();
            }

            coroutines.RemoveAll(c => c.done || c.stopped || c.owner.destroyed);

            foreach (var obj in destroyQueue.ToList())
            {
                if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                    component.destroyed = true;
                }
                else
                {
                    DestroyNow((GameObject) obj);
                }
            }

            destroyQueue.Clear();
        }

        private static List<T> Active<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        private static void Call(MonoBehaviour behaviour, string method, params object[] arguments)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, arguments);
        }

        /// <summary>
        /// Moves each body by its velocity, then calls OnTriggerEnter2D on both objects of each pair
        /// of colliders that overlap now and did not before.
        /// </summary>
        private static void Physics()
        {
            foreach (var body in Active<Rigidbody2D>())
            {
                body.transform.position += (Vector3) body.velocity * Time.deltaTime;
            }

            var colliders = Active<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if (colliders[i].Overlaps(colliders[j]) && now.Add(pair) && !touching.Contains(pair))
                    {
                        colliders[i].gameObject.components.OfType<MonoBehaviour>().ToList()
                            .ForEach(b => Call(b, "OnTriggerEnter2D", colliders[j]));
                        colliders[j].gameObject.components.OfType<MonoBehaviour>().ToList()
                            .ForEach(b => Call(b, "OnTriggerEnter2D", colliders[i]));
                    }
                }
            }

            touching = now;
        }

        private static void DestroyNow(GameObject obj)
        {
            obj.transform.children.ToList().ForEach(child => DestroyNow(child.gameObject));
            obj.transform.SetParent(null, false);
            obj.components.ForEach(c => c.destroyed = true);
            obj.destroyed = true;
            objects.Remove(obj);
        }
    }
}
