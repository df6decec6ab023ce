// Stand-in of the Unity engine, not the engine: the built-in components that the game's scripts
// use, holding their values. Nothing is drawn and no sound is made.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color32 color;
    }

    public class Camera : Component
    {
        public float orthographicSize;
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class CanvasGroup : Component
    {
        private float value = 1;
        public bool interactable = true;

        public float alpha
        {
            get => value;
            set => this.value = Math.Clamp(value, 0, 1);
        }
    }

    /// <summary>
    /// Mass 1 and no gravity: the engine moves the body by its velocity each frame.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public void AddForce(Vector2 force)
        {
            velocity = new Vector2(velocity.x + force.x * Time.deltaTime, velocity.y + force.y * Time.deltaTime);
        }
    }

    /// <summary>
    /// Every collider is a trigger. Overlaps are tested in world space.
    /// </summary>
    public abstract class Collider2D : Component
    {
        internal abstract bool Overlaps(Collider2D other);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float worldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));

        internal override bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D circle)
            {
                return (circle.transform.position - transform.position).magnitude <= worldRadius + circle.worldRadius;
            }

            return other.Overlaps(this);
        }
    }

    /// <summary>
    /// Only circles are tested against a polygon; two polygons never overlap here.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points;

        internal override bool Overlaps(Collider2D other)
        {
            if (!(other is CircleCollider2D circle))
            {
                return false;
            }

            Vector3 c = circle.transform.position;
            Vector3[] w = points.Select(p => transform.TransformPoint(p)).ToArray();
            bool inside = false;
            float nearest = float.MaxValue;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
            {
                if ((w[i].y > c.y) != (w[j].y > c.y) &&
                    c.x < (w[j].x - w[i].x) * (c.y - w[i].y) / (w[j].y - w[i].y) + w[i].x)
                {
                    inside = !inside;
                }

                Vector3 edge = w[i] - w[j];
                float t = Math.Clamp(((c.x - w[j].x) * edge.x + (c.y - w[j].y) * edge.y) / (edge.x * edge.x + edge.y * edge.y), 0, 1);
                nearest = Math.Min(nearest, (w[j] + edge * t - c).magnitude);
            }

            return inside || nearest <= circle.worldRadius;
        }
    }
}
