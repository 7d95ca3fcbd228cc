// Stand-in for UnityEngine.UI: Graphic, Text, Image, Button, Slider, Scrollbar, InputField, Dropdown, ScrollRect, LayoutElement.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color _color = Color.white;
        UnityAction _onDirtyVertices;
        public Color color { get => _color; set { if (_color != value) { _color = value; SetVerticesDirty(); } } }
        public RectTransform rectTransform => transform as RectTransform;

        public void RegisterDirtyVerticesCallback(UnityAction action) => _onDirtyVertices += action;
        // As in Unity: listeners hear of changes only while active, and once more on OnEnable.
        protected void SetVerticesDirty() { if (IsActive()) _onDirtyVertices?.Invoke(); }
        protected virtual void OnEnable() => SetVerticesDirty();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string _text = "";
        int _fontSize = 14;
        public string text { get => _text; set { value ??= ""; if (_text != value) { _text = value; SetVerticesDirty(); } } }
        public int fontSize { get => _fontSize; set { if (_fontSize != value) { _fontSize = value; SetVerticesDirty(); } } }
    }

    public class Image : MaskableGraphic
    {
        Sprite _sprite;
        public Sprite sprite { get => _sprite; set { if (!ReferenceEquals(_sprite, value)) { _sprite = value; SetVerticesDirty(); } } }
        public void SetNativeSize()
        {
            if (_sprite == null || rectTransform == null) return;
            var r = _sprite.rect;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(r.width, r.height);
            SetVerticesDirty();
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float _value, _max = 1;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float maxValue { get => _max; set { _max = value; Set(_value); } }
        public float value { get => _value; set => Set(value); }
        void Set(float v)
        {
            // The lower bound is fixed at 0 here; Unity clamps between minValue and maxValue.
            v = Mathf.Clamp(v, 0, _max);
            if (_value == v) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        float _value;
        /// <summary>
        /// Setting the value only clamps it here; Unity's Scrollbar also invokes its onValueChanged
        /// event.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        string _text = "";
        public Text textComponent; // shows the text, as Unity's label does
        public string text
        {
            get => _text;
            set { _text = value ?? ""; if (textComponent != null) textComponent.text = _text; }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class OptionData { public string text; }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        int _value;
        public Text captionText;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public int value
        {
            get => _value;
            set
            {
                if (options.Count == 0) return;
                value = Mathf.Clamp(value, 0, options.Count - 1);
                if (_value == value) return;
                _value = value;
                RefreshShownValue();
                onValueChanged.Invoke(value);
            }
        }
        public void RefreshShownValue() { if (captionText != null) captionText.text = _value < options.Count ? options[_value].text ?? "" : ""; }
        public void ClearOptions() { options.Clear(); _value = 0; RefreshShownValue(); }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight { get; set; } = -1;
    }
}
