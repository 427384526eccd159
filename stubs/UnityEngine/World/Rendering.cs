// Stand-in for UnityEngine's rendering types: renderers, particles, lights, LOD, cameras and render settings keep their values; nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                if (_materials.Length == 0)
                {
                    _materials = new Material[1];
                }
                _materials[0] = value;
            }
        }

        /// <summary>The renderer's first material; no per-renderer copy is made.</summary>
        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        /// <summary>A copy of the material array; assign it back to change the renderer.</summary>
        public Material[] materials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = (Material[])value.Clone(); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }
    }

    public class ParticleSystem : Component
    {
        private float _rateOverTimeMultiplier = 10f;
        private Color _startColor = Color.white;

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public float rateOverTimeMultiplier
            {
                get { return _system._rateOverTimeMultiplier; }
                set { _system._rateOverTimeMultiplier = value; }
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(_system._startColor); }
                set { _system._startColor = value.color; }
            }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }

    public class Light : Behaviour
    {
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;
    }

    public class LODGroup : Component
    {
        /// <summary>
        /// The levels are dropped in this stub and the bounds are never recomputed; Unity stores
        /// the levels on the group and switches its renderers by them.
        /// </summary>
        public void SetLODs(LOD[] lods)
        {
        }

        public void RecalculateBounds()
        {
        }
    }

    /// <summary>A perspective camera (60 degrees vertical field of view) over the fixed Screen.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The field of view is fixed in this stub; Unity cameras have a settable fieldOfView,
        /// whose default of 60 degrees this constant matches.
        /// </summary>
        private const float TanHalfFieldOfView = 0.57735027f;

        /// <summary>The first enabled camera, on an active object, tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            var local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * TanHalfFieldOfView * aspect,
                (position.y / Screen.height * 2f - 1f) * TanHalfFieldOfView,
                1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        /// <summary>Screen pixels in x and y; z is the depth in world units in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (local.z == 0f)
            {
                return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            }
            return new Vector3(
                (local.x / (local.z * TanHalfFieldOfView * aspect) + 1f) / 2f * Screen.width,
                (local.y / (local.z * TanHalfFieldOfView) + 1f) / 2f * Screen.height,
                local.z);
        }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }

        public static float fogDensity { get; set; } = 0.01f;

        public static Color fogColor { get; set; } = Color.gray;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// The index is ignored in this stub; Unity switches to that quality level.
        /// </summary>
        public static void SetQualityLevel(int index)
        {
        }
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
