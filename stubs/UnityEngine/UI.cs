// Stand-in for the Unity engine's UI (UnityEngine.UI, .Events, .EventSystems) and its rendering, animation and
// audio components: data and events only, nothing is drawn or played; what is asked is recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Components keep only their fields and record what is asked: sounds go to the log, animator
    /// parameters sit in a dictionary, and UI events keep lists of listeners. Button and Toggle act
    /// only when active, enabled and interactable.
    /// </summary>
    public class Sprite : Object { }
    public class Font : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component { }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] internal Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>
        /// Play does nothing here and parameters are only stored, unlike Unity, whose Animator runs
        /// its state machine from them.
        /// </summary>
        public void Play(string stateName) { }
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void Rebind() => parameters.Clear();
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() => Playing(true);
        public void Pause() => Playing(false);
        public void UnPause() => Playing(true);
        public void Stop() => Playing(false);
        // Nothing is heard: what plays is written to the log.
        public void PlayOneShot(AudioClip clip) { if (clip != null && !mute) Debug.Log("[Sound] " + clip.name); }
        void Playing(bool on)
        {
            if (on != isPlaying && clip != null) Debug.Log("[Sound] " + clip.name + (on ? " playing" : " paused"));
            isPlaying = on;
        }
    }

    public sealed class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        // The enabled camera tagged "MainCamera".
        public static Camera main =>
            Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        /// <summary>
        /// Draws nothing in this stub, unlike Unity.
        /// </summary>
        public void Render() { }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// ReadPixels and Apply do nothing here, so the texture holds no pixels, unlike Unity.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // A PNG of the texture's size; nothing is rendered, so the pixels are black.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", raw.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            BE(tail, 0, ~crc);
            s.Write(head); s.Write(data); s.Write(tail);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in calls.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public int pixelDragThreshold = 5;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public enum HorizontalWrapMode { Wrap, Overflow }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int resizeTextMaxSize = 40;
        public float lineSpacing = 1f;
        public bool supportRichText = true;
        public HorizontalWrapMode horizontalOverflow;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        // What a tap on the button does.
        void Press() { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(on); } }
        // What a tap on the toggle does.
        void InternalToggle() { if (isActiveAndEnabled && interactable) isOn = !isOn; }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChange = new OnChangeEvent();
        string value = "";
        public string text { get => value; set { if (this.value == (value ?? "")) return; this.value = value ?? ""; onValueChange.Invoke(this.value); } }
        // Ends the editing: onEndEdit gets the text.
        public void DeactivateInputField() => onEndEdit.Invoke(value);
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class ScrollRect : UIBehaviour { }
}
