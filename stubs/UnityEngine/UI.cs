// Stand-in for the engine's UI system (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// plain components holding their data; the host plays the pointer and the event system.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal List<Delegate> listeners = new List<Delegate>();

		/// <summary>A copy whose listeners are re-pointed by remap (Instantiate points them at the copy).</summary>
		internal UnityEventBase Copy(Func<object, object> remap)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (var d in listeners)
			{
				object target = remap(d.Target);
				copy.listeners.Add(target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
			}
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction d in listeners.ToList()) d(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in listeners.ToList()) d(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
	}

	public class EventSystem : UIBehaviour
	{
		public int pixelDragThreshold = 10;
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public enum MoveDirection { Left, Up, Right, Down, None }

	public class AxisEventData : BaseEventData
	{
		public MoveDirection moveDir;
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Image image;

		/// <summary>Interactable unless switched off here or by a CanvasGroup above it.</summary>
		public bool IsInteractable()
		{
			// The walk always goes up to the root; Unity stops at a CanvasGroup with
			// ignoreParentGroups set, a flag this stub's CanvasGroup lacks.
			for (Transform t = transform; t != null; t = t.parent)
				foreach (var g in t.gameObject.components.OfType<CanvasGroup>())
					if (!g.interactable) return false;
			return interactable;
		}
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Slider : Selectable
	{
		public float minValue = 0f, maxValue = 1f;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		float current;

		public float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		/// <summary>
		/// Setting it only stores the value and never moves content, while Unity's ScrollRect
		/// repositions its content.
		/// </summary>
		public Vector2 normalizedPosition;
		public float horizontalNormalizedPosition
		{
			get { return normalizedPosition.x; }
			set { normalizedPosition = new Vector2(value, normalizedPosition.y); }
		}
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	/// <summary>
	/// No layout is done: children keep their own positions and sizes, while Unity's layout groups
	/// arrange them using padding.
	/// </summary>
	public class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
	}

	public class VerticalLayoutGroup : LayoutGroup { }

	public class ContentSizeFitter : UIBehaviour { }

	public class LayoutElement : UIBehaviour
	{
		public float preferredWidth, preferredHeight;
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}
}
