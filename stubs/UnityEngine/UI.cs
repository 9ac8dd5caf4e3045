// Stand-in for Unity's UI components (UnityEngine is not available here): state and events only, nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        string _text = "";

        public string text { get => _text; set => _text = value ?? ""; }
    }

    public class Image : Graphic
    {
        float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [NonSerialized] public UnityEvent onClick = new UnityEvent();
    }

    // Setting value keeps it in minValue..maxValue (whole when wholeNumbers) and fires onValueChanged when it changes.
    public class Slider : Selectable
    {
        float _value, _min, _max = 1f;
        bool _whole;

        [NonSerialized] public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float minValue { get => _min; set { _min = value; Set(_value); } }
        public float maxValue { get => _max; set { _max = value; Set(_value); } }
        public bool wholeNumbers { get => _whole; set { _whole = value; Set(_value); } }
        public float value { get => _whole ? Mathf.Round(_value) : _value; set => Set(value); }

        void Set(float v)
        {
            v = Mathf.Clamp(v, _min, _max);
            if (_whole) v = Mathf.Round(v);
            if (v == _value) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }

    // value is kept in 0..1; onValueChanged fires when it changes.
    public class Scrollbar : Selectable
    {
        float _value;

        [NonSerialized] public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => _value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    // Setting text fires onValueChanged when it changes.
    public class InputField : Selectable
    {
        string _text = "";

        [NonSerialized] public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        public string text
        {
            get => _text;
            // Stores any string as given, null as empty; Unity's InputField also strips line
            // breaks in single-line mode and applies its character limit and content validation
            // before storing.
            set
            {
                string v = value ?? "";
                if (v == _text) return;
                _text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
