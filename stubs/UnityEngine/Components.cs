// Stand-in for Unity's renderer-side components and editor types (no Unity here): they keep their
// state and draw nothing, so the host and tests can read what the scripts asked of them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here, while Unity's HeaderAttribute keeps it in its header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Linear between its keys, held flat before the first and after the last.</summary>
    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    // Unity interpolates between keys along their tangents, so values between keys
                    // can differ from the engine's. At the keys themselves they agree.
                    float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, t);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>A true perspective projection over the Screen, looking along its forward.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(0.5f + local.x / halfWidth * 0.5f, 0.5f + local.y / halfHeight * 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();

        /// <summary>
        /// Unity sets a trigger parameter that a state transition consumes. Here the name is only
        /// appended, so repeated calls stay listed.
        /// </summary>
        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public class Animation : Behaviour
    {
        public int playCount;

        /// <summary>
        /// This always reports success, whereas Unity's Animation.Play returns false when there is
        /// no default clip.
        /// </summary>
        public bool Play()
        {
            playCount++;
            return true;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Plays nothing; remembers the clips it was asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPaused;
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPaused = false;
            if (clip != null)
            {
                played.Add(clip);
            }
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            played.Add(oneShot);
        }

        public void Pause()
        {
            isPaused = true;
        }

        public void UnPause()
        {
            isPaused = false;
        }
    }

    public class Material : Object
    {
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string property, Color color)
        {
            colors[property] = color;
        }
    }

    /// <summary>Its material is its own copy once read, as the engine's renderer.material is.</summary>
    public class Renderer : Component
    {
        Material current;
        bool ownCopy;

        public Material material
        {
            get
            {
                if (!ownCopy)
                {
                    // The copy keeps the source's name, whereas Unity's instanced material has "
                    // (Instance)" appended.
                    var copy = new Material { name = current == null ? "Default-Material" : current.name };
                    if (current != null)
                    {
                        foreach (var pair in current.colors)
                        {
                            copy.colors[pair.Key] = pair.Value;
                        }
                    }
                    current = copy;
                    ownCopy = true;
                }
                return current;
            }
            set
            {
                current = value;
                ownCopy = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool loop;
        public float emissionRate = 10f;
        public float startDelay;
        public float startLifetime = 5f;
        public float duration = 5f;
    }

    /// <summary>Remembers what was drawn and in which colour, as the editor would show it.</summary>
    public static class Gizmos
    {
        public static readonly List<string> drawn = new List<string>();
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        /// <summary>
        /// Size is not recorded, so cubes of different sizes at one point give the same entry.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size)
        {
            drawn.Add("cube " + matrix.MultiplyPoint3x4(center) + " " + color);
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
            drawn.Add("wirecube " + matrix.MultiplyPoint3x4(center) + " " + color);
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
            drawn.Add("sphere " + matrix.MultiplyPoint3x4(center) + " " + radius + " " + color);
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Label remembers the frame's labels for the host to show.</summary>
    public static class GUILayout
    {
        public static readonly List<string> labels = new List<string>();

        /// <summary>
        /// The style is ignored, whereas Unity draws the label with its font size and text colour.
        /// </summary>
        public static void Label(string text, GUIStyle style)
        {
            labels.Add(text);
        }
    }
}
