using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Tests
{
    // Small scene pieces: fields set as a scene would, splines, platforms, a spawner, a camera (T2's, shared).
    static class T2
    {
        // Sets a field as a scene or prefab would (private serialized fields included).
        public static void Set(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new System.MissingFieldException(target.GetType().Name, field);
        }

        // A straight spline from a to b (one bezier segment).
        public static BezierSplineComponent Line(Vector3 a, Vector3 b, BaseSpline.SplineWrapMode wrap)
        {
            var go = new GameObject("Spline");
            var c = go.AddComponent<BezierSplineComponent>();
            Set(c.Spline, "points", new[] { a, Vector3.Lerp(a, b, 1f / 3), Vector3.Lerp(a, b, 2f / 3), b });
            Set(c.Spline, "wrapMode", wrap);
            return c;
        }

        // A kinematic body with a box collider and the platform component T, under parent if given.
        public static T Platform<T>(Vector2 pos, Vector2 size, bool active = true, Transform parent = null) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            go.transform.SetParent(parent);
            go.transform.position = pos;
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            go.AddComponent<BoxCollider2D>().size = size;
            var p = go.AddComponent<T>();
            if (active) go.SetActive(true);
            return p;
        }

        // Main camera (orthographic size 5 at z -10, 1280x720: 72 px a unit, centre 640,360) with a 2D
        // raycaster, and an EventSystem.
        public static Camera Camera()
        {
            var go = new GameObject("Camera");
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -10);
            var cam = go.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 5;
            go.AddComponent<Physics2DRaycaster>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            return cam;
        }

        // A spawner placing copies of an empty Spawnable at (4, 2); a pool holds two.
        public static Spawner Spawner(bool usePool, float spawnByTime)
        {
            var prefab = new GameObject("Enemy");
            var point = new GameObject("Point").transform;
            point.position = new Vector3(4, 2, 0);
            var go = new GameObject("Spawner");
            go.SetActive(false);
            var spawner = go.AddComponent<Spawner>();
            spawner.prefabObject = prefab.AddComponent<Spawnable>();
            spawner.spawnPoint = point;
            spawner.usePool = usePool;
            spawner.poolInstanceCount = 2;
            spawner.spawnByTime = spawnByTime;
            go.SetActive(true);
            return spawner;
        }

        // Where a world point shows on the main camera's screen.
        public static Vector2 Screen(Vector2 world)
        {
            return UnityEngine.Camera.main.WorldToScreenPoint(world);
        }
    }
}
