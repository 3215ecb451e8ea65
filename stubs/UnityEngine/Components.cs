// Stand-in for Unity's built-in components (Unity 3 API): Camera, renderers and materials, meshes,
// textures, legacy particles, legacy Animation, audio as play/stop state. No rendering: state only,
// with blank placeholders where art is missing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Components hold state only: per-frame AdvanceAll methods move playing animation and audio
    /// states forward by Time.deltaTime, wrapping, clamping or stopping them at the clip's end, and
    /// Camera maps between screen and world with a pinhole projection from its field of view.
    /// Clips, textures and materials missing from the scene come as fixed-size blank placeholders.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        float tanHalf => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        /// <summary>
        /// The aspect is fixed at 960 by 640 whatever Screen reports, while Unity's camera takes
        /// its aspect from the screen.
        /// </summary>
        const float aspect = 960f / 640f;

        public static Camera main =>
            Engine.Live.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = 2f * p.x / Screen.width - 1f, ny = 2f * p.y / Screen.height - 1f;
            Quaternion r = transform.rotation;
            Vector3 dir = r * new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f);
            return new Ray(transform.position, dir);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (Math.Abs(l.z) < 1e-5f) l.z = 1e-5f;
            return new Vector3((l.x / (l.z * tanHalf * aspect) + 1f) * 0.5f * Screen.width, (l.y / (l.z * tanHalf) + 1f) * 0.5f * Screen.height, l.z);
        }
    }

    public class Texture : Object
    {
        public int width = 64, height = 64;
    }
    public sealed class Texture2D : Texture { }

    public class Material : Object
    {
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetColor(string prop, Color c) => colors[prop] = c;
        public void SetTextureOffset(string prop, Vector2 o) => offsets[prop] = o;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = { new Material { name = "material" } };
        public Material material { get => materials[0]; set => materials[0] = value; }
        /// <summary>
        /// Bounds come from a collider on the object, else from its position and scale; Unity's
        /// renderer bounds follow its mesh.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var c = GetComponent<Collider>();
                return c != null ? c.bounds : new Bounds(transform.position, transform.localScale);
            }
        }
        internal override void CopyFrom(Component source, Func<object, object> map) =>
            materials = ((Renderer)source).materials.Select(m => new Material { name = m.name }).ToArray();
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones;
        public Mesh sharedMesh;
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Matrix4x4[] bindposes = new Matrix4x4[0];
        public BoneWeight[] boneWeights = new BoneWeight[0];
        public Bounds bounds;
        int[][] submeshes = { new int[0] };
        public int subMeshCount => submeshes.Length;
        public int[] triangles { get => submeshes.SelectMany(s => s).ToArray(); set => submeshes = new[] { value }; }
        public int[] GetTriangles(int submesh) => submeshes[submesh];
        public void SetTriangles(int[] tris, int submesh)
        {
            if (submesh >= submeshes.Length) Array.Resize(ref submeshes, submesh + 1);
            submeshes[submesh] = tris;
            for (int i = 0; i < submeshes.Length; i++) submeshes[i] ??= new int[0];
        }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 lo = vertices[0], hi = vertices[0];
            foreach (var v in vertices)
            {
                lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
                hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
            }
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            var t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(vertices[t[i + 1]] - vertices[t[i]], vertices[t[i + 2]] - vertices[t[i]]);
                n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class GUIElement : Behaviour { }
    public sealed class GUITexture : GUIElement
    {
        public Texture texture;
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
        public int emitted;
        /// <summary>
        /// Only counts emissions; no particles are made.
        /// </summary>
        public void Emit() => emitted++;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationClip : Object
    {
        public float length = 1f;
    }

    public sealed class AnimationState
    {
        public string name;
        public float length = 1f, time, speed = 1f;
        public WrapMode wrapMode;
        internal bool playing;
        public bool enabled => playing;
        public float normalizedTime { get => length > 0 ? time / length : 1f; set => time = value * length; }
    }

    /// <summary>Legacy animation: named clips with lengths; a clip stops at its end unless it loops.</summary>
    public sealed class Animation : Behaviour
    {
        public WrapMode wrapMode;
        public AnimationClip clip;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        // A clip the scene did not give is a blank placeholder of one second.
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }
        public bool isPlaying => states.Values.Any(s => s.playing);
        public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.playing;
        public string Current => states.Values.FirstOrDefault(s => s.playing)?.name;

        public bool Play() => clip != null ? Play(clip.name) : false;
        /// <summary>
        /// Always returns true and makes a blank state for an unknown name, where Unity returns
        /// false.
        /// </summary>
        public bool Play(string name)
        {
            foreach (var s in states.Values) s.playing = false;
            var st = this[name];
            st.time = 0; st.playing = true;
            return true;
        }
        /// <summary>
        /// Switches at once with no blend, unlike Unity's timed fade.
        /// </summary>
        public void CrossFade(string name) => Play(name);
        public void Stop() { foreach (var s in states.Values) { s.playing = false; s.time = 0; } }

        internal static void AdvanceAll()
        {
            foreach (var a in Engine.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Animation>()).ToList())
                foreach (var s in a.states.Values.Where(s => s.playing))
                {
                    s.time += Time.deltaTime * s.speed;
                    var wrap = s.wrapMode != WrapMode.Default ? s.wrapMode : a.wrapMode;
                    if (s.time >= s.length)
                    {
                        // PingPong wraps forward like Loop here, while Unity plays it back and
                        // forth.
                        if (wrap == WrapMode.Loop || wrap == WrapMode.PingPong) s.time %= Math.Max(s.length, 1e-3f);
                        else if (wrap == WrapMode.ClampForever) s.time = s.length;
                        else { s.playing = false; s.time = 0; }
                    }
                }
        }
        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            foreach (var s in ((Animation)source).states.Values)
                states[s.name] = new AnimationState { name = s.name, length = s.length, speed = s.speed, wrapMode = s.wrapMode };
        }
    }

    public sealed class AudioClip : Object
    {
        public float length = 2f;
        public int frequency = 44100;
        public int samples => (int)(length * frequency);
        public bool isReadyToPlay => true;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake;
        public bool isPlaying { get; private set; }
        public int timeSamples;
        // A clip that played to its end is back at its beginning, as in Unity; a paused one resumes.
        public void Play()
        {
            if (clip == null) return;
            isPlaying = true;
        }
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; timeSamples = 0; }

        internal static void AdvanceAll()
        {
            foreach (var a in Engine.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<AudioSource>()).Where(a => a.isPlaying && a.clip != null).ToList())
            {
                a.timeSamples += (int)(Time.deltaTime * a.clip.frequency);
                if (a.timeSamples >= a.clip.samples)
                {
                    if (a.loop) a.timeSamples %= Math.Max(1, a.clip.samples);
                    else { a.timeSamples = 0; a.isPlaying = false; }
                }
            }
        }
    }
}
