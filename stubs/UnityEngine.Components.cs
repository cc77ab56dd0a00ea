// Stand-in for Unity's built-in components, assets and PlayerPrefs (UnityEngine). It is not Unity:
// the components only hold their values; nothing moves, renders or sounds. Clips and sprites are
// blank named placeholders.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1f;
        public float sleepThreshold = 0.005f;
    }

    public sealed class BoxCollider : Behaviour
    {
    }

    public sealed class FixedJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        /// <summary>
        /// Each clone gets its own Material.
        /// </summary>
        internal override void OnCloned()
        {
            material = new Material { color = material.color };
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f);
    }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor;

        /// <summary>
        /// The camera on the object tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool isPlaying;

        /// <summary>
        /// Records the clip as the one playing; a disabled source plays nothing.
        /// </summary>
        public void Play()
        {
            isPlaying = enabled && gameObject.activeSelf;
        }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public sealed class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }

    /// <summary>
    /// Kept in one text file, a key and its value a line, so that values last from one run to
    /// the next. The file is named by the PLAYERPREFS_FILE environment variable, else
    /// PlayerPrefs.txt in the working folder.
    /// </summary>
    public static class PlayerPrefs
    {
        static string path => System.Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

        public static string GetString(string key)
        {
            return Read().TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value;
            File.WriteAllLines(path, values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        static Dictionary<string, string> Read()
        {
            return File.Exists(path) ? File.ReadAllLines(path).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
        }
    }
}
