// Stand-in for the engine's rendering types (Camera, Canvas, Light, Animator, ParticleSystem, Renderer, Material...): state only, plus camera projection maths.
using System;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in EngineHost.objects)
                    if (!g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy && !g.IsAsset)
                    {
                        Camera c = g.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        float HalfHeight { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); } }
        float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
            float nx = v.x / (z * HalfHeight * Aspect), ny = v.y / (z * HalfHeight);
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x * 2f - 1f) * HalfHeight * Aspect * position.z, (position.y * 2f - 1f) * HalfHeight * position.z, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public float planeDistance = 100f;
        public Camera worldCamera;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Animator : Behaviour
    {
        public string currentState;

        /// <summary>
        /// This only records the state name and animates nothing, whereas Unity's Animator starts
        /// playing that state.
        /// </summary>
        public void Play(string stateName, int layer = -1) { currentState = stateName; }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// This only sets the flag, and no particles are simulated or emitted as they are in Unity.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Projector : Behaviour { }

    public class Renderer : Component
    {
        public Material material;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public bool receiveShadows = true;
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Sprite : Object { }
}
