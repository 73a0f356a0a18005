// Stand-in for Unity's UI, event and analytics modules: UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems and UnityEngine.Analytics. Nothing is drawn or sent: UI components hold
// their state, and analytics calls are logged.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text;
        public int fontSize = 14;
    }

    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Sprite : Object {
    }

    public struct ColorBlock {
        public Color normalColor;
        public Color highlightedColor;
    }

    public class Button : Behaviour {
        public bool interactable = true;
        public ColorBlock colors;
    }

    public class Slider : Behaviour {
        public float value;
    }

    public class ScrollRect : Behaviour {
        public RectTransform content;
        public float horizontalNormalizedPosition;
    }

    public class HorizontalLayoutGroup : Behaviour {
        public RectOffset padding = new RectOffset();
        public float spacing;
    }

    public class VerticalLayoutGroup : Behaviour {
        public RectOffset padding = new RectOffset();
        public float spacing;
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            listeners.Add(call);
        }

        public void Invoke() {
            foreach (UnityAction call in listeners.ToArray()) {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
    }

    public interface IBeginDragHandler {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.Analytics {
    public static class Analytics {
        /// <summary>
        /// Returns nothing here, unlike Unity, whose CustomEvent returns an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string eventName) {
            Debug.Log("Analytics: " + eventName);
        }

        public static void CustomEvent(string eventName, IDictionary<string, object> eventData) {
            Debug.Log("Analytics: " + eventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }

        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) {
            Debug.Log("Analytics: transaction " + productId + " " + amount + " " + currency);
        }
    }
}
