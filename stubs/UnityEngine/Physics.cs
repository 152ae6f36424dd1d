// Stand-in for the Unity engine (not the engine): colliders, the flat terrain, rays cast straight
// down from the camera, the layer settings, Rigidbody and the input that the start feeds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    /// <summary>The terrain's collider: a flat plane at its object's height.</summary>
    public class TerrainCollider : Collider { }

    public class Terrain : Behaviour
    {
        public float SampleHeight(Vector3 worldPosition) { return transform.position.y; }
    }

    /// <summary>A ray cast straight down from its origin.</summary>
    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled collider of an active object in the layer mask under a ray cast
        /// straight down, as Camera.ScreenPointToRay gives them.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            foreach (var c in Engine.Colliders(layerMask))
            {
                var center = c.transform.position;
                float top = center.y;
                if (c is SphereCollider sphere)
                {
                    float dx = ray.origin.x - center.x, dz = ray.origin.z - center.z;
                    float h = sphere.radius * sphere.radius - dx * dx - dz * dz;
                    if (h < 0) { continue; }
                    top += MathF.Sqrt(h);
                }

                float distance = ray.origin.y - top;
                if (distance >= 0 && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo = new RaycastHit { point = new Vector3(ray.origin.x, top, ray.origin.z), collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Engine.Colliders(layerMask).OfType<SphereCollider>().Where(c => Vector3.Distance(position, c.transform.position) <= radius + c.radius).ToArray();
        }
    }

    public struct LayerMask
    {
        static string[] names;

        /// <summary>The project's layer settings, one name a line from layer 0.</summary>
        static string[] Names { get { return names ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt")); } }

        public static int NameToLayer(string layerName) { return Array.IndexOf(Names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < Names.Length ? Names[layer] : ""; }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;

        /// <summary>Torque in the object's own space, added as an acceleration over one step.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += transform.rotation * torque * Time.deltaTime;
            if (angularVelocity.magnitude > maxAngularVelocity) { angularVelocity = angularVelocity.normalized * maxAngularVelocity; }
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); } }

        /// <summary>Straight down from the camera's height at world x = screen x, z = screen y.</summary>
        public Ray ScreenPointToRay(Vector3 pos) { return new Ray { origin = new Vector3(pos.x, transform.position.y, pos.y) }; }
    }

    public enum KeyCode { Space, C, E, H, Q, R, W, UpArrow, DownArrow, Mouse0 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>For the start: a key goes down (and is down this frame) or comes up.</summary>
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown && held.Add(key)) { down.Add(key); }
            if (!isDown) { held.Remove(key); }
        }
    }
}
