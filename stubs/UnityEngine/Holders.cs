// Stand-in for the Unity engine, not the engine: sound, particles, rendering, GUI and animation are
// plain holders of what the scripts set, so that a run can print it. Nothing is heard or drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>Every clip played, in order.</summary>
        public List<AudioClip> played = new List<AudioClip>();

        public void Play() { played.Add(clip); }
        /// <summary>
        /// Does nothing here, so the clip is still counted as played; Unity stops the playback.
        /// </summary>
        public void Stop() { }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
        /// <summary>
        /// The volume scale is ignored here and only the clip is recorded; Unity plays the clip at
        /// that scale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add(clip); }
        internal override Component Copy() { AudioSource a = (AudioSource)base.Copy(); a.played = new List<AudioClip>(); return a; }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
        public Texture mainTexture;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        internal Material Copy() { Material m = (Material)MemberwiseClone(); m.colors = new Dictionary<string, Color>(colors); return m; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material own;
        public Material material { get { return own ?? (own = new Material()); } }
        internal override Component Copy() { Renderer r = (Renderer)base.Copy(); r.own = own == null ? null : own.Copy(); return r; }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length) System.Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
    }

    public class ParticleEmitter : Component
    {
        public float minEmission, maxEmission;
        public bool emit;
    }

    public class Projector : Behaviour
    {
        public Material material = new Material();
        internal override Component Copy() { Projector p = (Projector)base.Copy(); p.material = material.Copy(); return p; }
    }

    public class Light : Behaviour { }
    public class GUIText : Behaviour { public string text; }
    public class GUITexture : Behaviour { public Color color = Color.white; }
    public class TextMesh : Component { public string text; }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Color fogColor;
        public static float fogStartDistance, fogEndDistance;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        /// <summary>The ray from the camera through a pixel of the screen.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / (float)System.Math.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 d = new Vector3((position.x * 2 / Screen.width - 1) * h * Screen.width / Screen.height, (position.y * 2 / Screen.height - 1) * h, 1);
            // The ray starts at the camera's position here; Unity starts it on the near clipping
            // plane.
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public float speed = 1, time, length = 1;
        public float normalizedTime { get { return time / length; } }
    }

    /// <summary>Clips by name; the current one advances with time × speed, then the queued ones follow.</summary>
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        /// <summary>The clip playing, and those lined up after it.</summary>
        public string current;
        public List<string> queued = new List<string>();

        public AnimationState this[string name] { get { return states[name]; } }
        /// <summary>
        /// The clip is ignored and every state's length stays 1, so normalizedTime reaches 1 after
        /// one second at speed 1; in Unity the length is the clip's.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState(); }
        public bool IsPlaying(string name) { return current == name; }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
        /// <summary>
        /// The fade length is ignored and the switch happens at once; Unity blends over fadeLength
        /// seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            queued.Clear();
            if (current != animation) Play(animation);
        }
        public void PlayQueued(string animation)
        {
            if (current == null) Play(animation);
            else queued.Add(animation);
        }
        void Play(string animation) { current = animation; states[animation].time = 0; }

        void Update()
        {
            if (current == null) return;
            AnimationState s = states[current];
            s.time += Time.deltaTime * s.speed;
            if (s.normalizedTime >= 1 && queued.Count > 0) { Play(queued[0]); queued.RemoveAt(0); }
        }

        internal override Component Copy()
        {
            Animation a = (Animation)base.Copy();
            a.states = states.ToDictionary(p => p.Key, p => new AnimationState { speed = p.Value.speed, length = p.Value.length });
            a.queued = new List<string>(queued);
            return a;
        }
    }
}
