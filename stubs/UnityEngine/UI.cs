// Stand-in for the engine's UI controls (UnityEngine.UI), their events (UnityEngine.Events) and the
// event system's press (UnityEngine.EventSystems), which the host uses for a tap on a control.
// Nothing is drawn; what the scripts set is kept and readable.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		public void Invoke()
		{
			foreach (var call in calls.ToArray())
				call();
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in calls.ToArray())
				call(arg0);
		}
	}

	public class UnityEvent<T0, T1>
	{
		readonly List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();

		public void AddListener(UnityAction<T0, T1> call) { calls.Add(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (var call in calls.ToArray())
				call(arg0, arg1);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Outline : MonoBehaviour
	{
		public Color effectColor;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	/// <summary>A change of isOn invokes onValueChanged with the new value.</summary>
	public class Toggle : Selectable
	{
		bool on;

		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn
		{
			get { return on; }
			set
			{
				if (value != on)
				{
					on = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; }
	}
}

namespace UnityEngine.EventSystems
{
	using UnityEngine.UI;

	public static class EventSystem
	{
		/// <summary>A tap on the object: an active, interactable Button is clicked, or a Toggle flipped; an exception is logged.</summary>
		public static bool Press(GameObject target)
		{
			if (target == null || !target.activeInHierarchy)
				return false;

			Selectable control = target.GetComponent<Button>();
			control = control ?? target.GetComponent<Toggle>();
			if (control == null || !control.enabled || !control.interactable)
				return false;

			try
			{
				if (control is Toggle toggle)
					toggle.isOn = !toggle.isOn;
				else
					((Button)control).onClick.Invoke();
			}
			catch (System.Exception e)
			{
				Debug.LogError(e);
			}
			return true;
		}
	}
}
