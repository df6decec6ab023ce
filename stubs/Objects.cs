// Stand-in of the Unity engine, not the engine: objects, components, transforms and behaviours,
// written from what the game's scripts and the host call. No renderer, no physics engine, no audio.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects for a 2D scene: transforms compose position, z angle and scale through the parent
    /// chain, Instantiate goes through Copy, and coroutines queue for the engine's frames.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (a is null ? b.destroyed : b is null && a.destroyed);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static GameObject Instantiate(GameObject original, Transform parent, bool instantiateInWorldSpace)
        {
            GameObject copy = original.Copy();
            copy.transform.SetParent(parent, instantiateInWorldSpace);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy();
            copy.transform.position = position;
            copy.transform.eulerAngles = rotation.eulerAngles;
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.destroyQueue.Add(obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";

        /// <summary>
        /// Joins the scene. Of the component types only RectTransform is read: it replaces the
        /// Transform, as on a UI object.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform) Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy =>
            activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            return (T) Attach(new T());
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag never declared matches nothing here and gives an empty array, where Unity
            // throws for an undefined tag.
            return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Copy()
        {
            // The copy is always active and gets no children, unlike Unity, which keeps the
            // original's active state and copies its whole hierarchy.
            var copy = new GameObject(name) { tag = tag };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            copy.transform.localScale = transform.localScale;
            foreach (var component in components.Where(c => c != transform))
            {
                // Each component is a shallow member copy: fields that point at objects of the
                // original still point there, and a behaviour that had already started is not
                // started again, whereas Unity points such references at the copy and runs Start
                // on each copy.
                copy.Attach((Component) component.Clone());
            }

            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// 2D only: rotation is about z, in degrees, counter-clockwise.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        private float localAngle;

        public Transform parent { get; private set; }

        public Vector3 localEulerAngles
        {
            get => new Vector3(0, 0, localAngle);
            set => localAngle = value.z;
        }

        private float angle => (parent == null ? 0 : parent.angle) + localAngle;

        public Vector3 lossyScale => parent == null
            ? localScale
            : new Vector3(parent.lossyScale.x * localScale.x, parent.lossyScale.y * localScale.y, localScale.z);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, ((angle % 360) + 360) % 360);
            set => localAngle = value.z - (angle - localAngle);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 oldPosition = position;
            float oldAngle = angle;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                // Only position and angle are kept; Unity also changes localScale so the world
                // scale stays.
                position = oldPosition;
                localAngle += oldAngle - angle;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            return position + Rotate(new Vector3(point.x * scale.x, point.y * scale.y, point.z), angle);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            Vector3 local = Rotate(point - position, -angle);
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z);
        }

        /// <summary>
        /// The angle turns counter-clockwise about Vector3.forward and clockwise about Vector3.back.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float degrees)
        {
            float turn = degrees * axis.z;
            position = point + Rotate(position - point, turn);
            localAngle += turn;
        }

        private static Vector3 Rotate(Vector3 v, float degrees)
        {
            double radians = degrees * Math.PI / 180;
            return new Vector3((float) (v.x * Math.Cos(radians) - v.y * Math.Sin(radians)),
                (float) (v.x * Math.Sin(radians) + v.y * Math.Cos(radians)), v.z);
        }
    }

    public class RectTransform : Transform
    {
    }

    /// <summary>
    /// The engine calls Start, FixedUpdate, Update and OnTriggerEnter2D by name.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator) method.Invoke(this, new[] { value }));
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.coroutines.Where(c => c.routine == routine).ToList().ForEach(c => c.stopped = true);
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.Where(c => c.owner == this).ToList().ForEach(c => c.stopped = true);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal bool stopped;
        private object wait;
        private int frame;
        private float until;

        /// <summary>
        /// null waits a frame, WaitForSeconds its time, a Coroutine until it has finished.
        /// </summary>
        internal bool Ready => !done && !stopped && !owner.destroyed && frame < Engine.frame && (wait is WaitForSeconds
            ? Time.time >= until - 0.0001f
            : !(wait is Coroutine inner) || inner.done);

        internal void Step()
        {
            done = !routine.MoveNext();
            wait = routine.Current;
            frame = Engine.frame;
            until = Time.time + ((wait as WaitForSeconds)?.seconds ?? 0);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
