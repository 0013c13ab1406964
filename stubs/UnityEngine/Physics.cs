// Stand-in for Unity's engine API: sphere colliders and the physics queries the scripts make, and sound sources.
// Nothing is heard: an audio source only keeps what it plays and for how long.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        /// <summary>
        /// Any collider other than a sphere has zero-size bounds at its transform's position,
        /// unlike Unity, which gives the collider's world box.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }

        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public override Bounds bounds { get { return new Bounds(worldCenter, Vector3.one * (worldRadius * 2f)); } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        /// <summary>
        /// Only sphere colliders are queried here, whereas Unity's queries test every collider
        /// shape.
        /// </summary>
        private static IEnumerable<SphereCollider> colliders
        {
            get
            {
                foreach (GameObject go in Engine.liveObjects)
                {
                    SphereCollider c = go.GetComponent<SphereCollider>();
                    if (c != null && !go.m_destroyed) { yield return c; }
                }
            }
        }

        public static bool CheckSphere(Vector3 position, float radius)
        {
            foreach (SphereCollider c in colliders)
            {
                if (Vector3.Distance(c.worldCenter, position) <= c.worldRadius + radius) { return true; }
            }
            return false;
        }

        /// <summary>The nearest collider on the segment whose game object's layer is in the mask.</summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 direction = end - start;
            float length = direction.magnitude;
            bool found = false;
            foreach (SphereCollider c in colliders)
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) { continue; }
                Vector3 toCenter = c.worldCenter - start;
                float along = length > 0 ? Mathf.Clamp(Vector3.Dot(toCenter, direction) / length, 0, length) : 0;
                Vector3 closest = start + (length > 0 ? direction * (along / length) : Vector3.zero);
                float r = c.worldRadius, d = Vector3.Distance(closest, c.worldCenter);
                if (d > r) { continue; }
                // A segment that starts inside a sphere hits it at distance 0, whereas Unity's
                // Linecast does not report colliders its start lies inside.
                float entry = Mathf.Max(0, along - (float)System.Math.Sqrt(r * r - d * d));
                if (found && entry >= hitInfo.distance) { continue; }
                found = true;
                hitInfo = new RaycastHit { collider = c, distance = entry };
            }
            return found;
        }
    }

    public class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        private bool m_playing;
        private float m_startedAt;

        public bool isPlaying { get { return m_playing && clip != null && (loop || Time.realtimeSinceStartup - m_startedAt < clip.length); } }

        public void Play() { m_playing = true; m_startedAt = Time.realtimeSinceStartup; }
        public void Stop() { m_playing = false; }
    }
}
