// Stand-in for the engine (UnityEngine.UI): UI controls as plain holders of their values that raise their events.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {

    public abstract class Graphic : MonoBehaviour {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic {
        private float fill = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01( value ); } }
    }

    public class Text : Graphic {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour {
        public bool interactable { get; set; } = true;

        internal bool Usable { get { return isActiveAndEnabled && interactable; } }
    }

    /// <summary>A click (from the pointer) raises onClick while the button is usable.</summary>
    public class Button : Selectable, IPointerClickHandler {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick( PointerEventData eventData ) {
            if ( Usable ) onClick.Invoke();
        }
    }

    /// <summary>isOn raises onValueChanged when it changes; a click flips it while the toggle is usable.</summary>
    public class Toggle : Selectable, IPointerClickHandler {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool on;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn {
            get { return on; }
            set {
                if ( on == value ) return;
                on = value;
                onValueChanged.Invoke( value );
            }
        }

        public void OnPointerClick( PointerEventData eventData ) {
            if ( Usable ) isOn = !isOn;
        }
    }

    /// <summary>value is kept between minValue and maxValue.</summary>
    public class Slider : Selectable {
        private float current;

        public RectTransform fillRect { get; set; }
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public float value { get { return current; } set { current = Mathf.Clamp( value, minValue, maxValue ); } }
    }
}
