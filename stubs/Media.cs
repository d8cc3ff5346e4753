// Stand-in for Unity, not Unity: camera, renderers, sound and UI. Nothing is drawn; each sound played
// prints one line naming its clip, the stand-in's speaker.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        /// <summary>A ray through a point of the screen, with a 60 degree view up and down; the centre is the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float perPixel = MathF.Tan(30 * Mathf.Deg2Rad) / (Screen.height / 2f);
            var direction = new Vector3((pos.x - Screen.width / 2f) * perPixel, (pos.y - Screen.height / 2f) * perPixel, 1);
            return new Ray(transform.position, transform.rotation * direction.normalized);
        }
    }

    public class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : default;
        public override string ToString() => string.Join(" ", colors.Select(p => p.Key + "=" + p.Value));
    }

    public class MeshRenderer : Behaviour
    {
        public Material material = new Material();
    }

    /// <summary>A blank placeholder: a name and a length, no sound in it.</summary>
    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float time;
        bool playing;
        float end;

        /// <summary>From Play until the clip's length has passed, unless looping or stopped.</summary>
        public bool isPlaying => playing && (loop || Time.time < end);

        public void Play()
        {
            playing = true;
            end = Time.time + (clip == null ? 0 : clip.length) - time;
            Engine.Print($"sound {clip} from {name}");
        }

        public void Stop() => playing = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.Print($"sound {clip} at {position}");
    }

    public class Canvas : Behaviour
    {
        public float planeDistance = 100;
    }

    public class CanvasRenderer : Component
    {
        public float alpha = 1;

        public void SetAlpha(float alpha) => this.alpha = alpha;
        public float GetAlpha() => alpha;
    }
}

namespace UnityEngine.UI
{
    /// <summary>CrossFadeAlpha moves the CanvasRenderer alpha on the same object frame by frame; a new call replaces the running one.</summary>
    public class Graphic : MonoBehaviour
    {
        float from, to, duration, elapsed;
        bool fading;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            from = GetComponent<CanvasRenderer>().GetAlpha();
            to = alpha;
            this.duration = duration;
            elapsed = 0;
            fading = true;
        }

        protected void Update()
        {
            if (!fading)
                return;
            elapsed += Time.deltaTime;
            GetComponent<CanvasRenderer>().SetAlpha(duration > 0 ? Mathf.Lerp(from, to, elapsed / duration) : to);
            fading = elapsed < duration;
        }
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic { }
}
