// Stand-in for Unity's UI components, events, event system and scene management.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T>(T arg);

    public class UnityEvent<T>
    {
        readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();

        public void AddListener(UnityAction<T> call) => listeners.Add(call);

        public void Invoke(T arg)
        {
            foreach (UnityAction<T> listener in listeners.ToArray())
                listener(arg);
        }
    }
}

namespace UnityEngine.EventSystems
{
    // Keeps the selected object: text typed by the host goes to it.
    public class EventSystem
    {
        public static GameObject currentSelectedGameObject { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    // The project imports the namespace only; the host loads and unloads the one scene (Host.Quit).
    public static class SceneManager
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
    }

    public class InputField : Behaviour
    {
        string _text = "";

        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();

        // As in Unity, a change of the text raises onValueChanged.
        public string text
        {
            get => _text;
            set
            {
                if (_text == value)
                    return;
                _text = value ?? "";
                onValueChanged.Invoke(_text);
            }
        }

        public void Select() => EventSystem.currentSelectedGameObject = gameObject;
    }

    public class ToggleGroup : Behaviour
    {
    }

    public class Toggle : Behaviour
    {
        bool _isOn;

        public ToggleGroup group { get; set; }

        // A toggle turned on turns off the others of its group.
        public bool isOn
        {
            get => _isOn;
            set
            {
                _isOn = value;
                if (value && group != null)
                    foreach (Toggle other in Object.FindObjectsOfType<Toggle>().Where(t => t.group == group && t != this))
                        other._isOn = false;
            }
        }
    }

    public class Slider : Behaviour
    {
        float _value;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => _value;
            set
            {
                if (_value == value)
                    return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
