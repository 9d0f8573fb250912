// Stand-in for Unity's UI (UnityEngine.UI): Graphic/Text/Image and Selectable/Button/Toggle/Slider/Scrollbar keep values, draw nothing.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        CanvasRenderer _canvasRenderer;
        public Color color = new Color(1f, 1f, 1f, 1f);
        public RectTransform rectTransform => transform as RectTransform;
        // Unity's Graphic requires a CanvasRenderer on its object; it is added here when first asked for.
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (_canvasRenderer == null) _canvasRenderer = GetComponent<CanvasRenderer>();
                if (_canvasRenderer == null) _canvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                return _canvasRenderer;
            }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        float _fillAmount = 1f;
        public Sprite sprite;
        public float fillAmount { get => _fillAmount; set { _fillAmount = Mathf.Clamp01(value); FillSet = true; } }
        // Whether a script or the view set the fill (a fill meter): the host's show prints only those.
        public bool FillSet { get; private set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        // What Unity checks before it passes input on: the component is enabled, its object active, and interactable.
        public bool IsUsable() => interactable && isActiveAndEnabled;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        // The host's click: invokes onClick if the button is usable; returns whether it did.
        public bool Click()
        {
            if (!IsUsable()) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool _isOn;
        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }
        // The host's click: flips isOn (firing onValueChanged) if the toggle is usable; returns whether it did.
        public bool Click()
        {
            if (!IsUsable()) return false;
            isOn = !isOn;
            return true;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        float _value;
        // Setting a value clamps it to [minValue, maxValue] and fires onValueChanged when it changes.
        public float value
        {
            get => _value;
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (_value == v) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        float _size;
        public float size { get => _size; set => _size = Mathf.Clamp01(value); }
    }
}
