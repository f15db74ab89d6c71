// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): nothing is
// drawn; the components hold the values the game sets, and a button's listeners run when its
// onClick is invoked (the host's click).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private readonly List<UnityAction> m_listListener = new List<UnityAction>();

		public void AddListener(UnityAction a)
		{
			m_listListener.Add(a);
		}

		public void Invoke()
		{
			foreach (UnityAction listener in m_listListener.ToArray())
			{
				listener();
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public int pixelDragThreshold { get; set; } = 10;
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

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
		public float fillAmount { get; set; } = 1f;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		// Listeners added at run time stay with their own button: a clone gets a new event.
		[System.NonSerialized]
		private ButtonClickedEvent m_onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_onClick; }
		}
	}

	public class Toggle : Behaviour
	{
		public bool isOn { get; set; } = true;
	}

	public class InputField : Behaviour
	{
		public string text { get; set; } = "";
	}

	public class Shadow : Behaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow
	{
	}
}
