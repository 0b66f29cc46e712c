// Stand-in for the engine's event system (UnityEngine.EventSystems): event data, EventTrigger entries, UIBehaviour.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData { }
	public class BaseEventData : AbstractEventData { }

	/// <summary>
	/// PointerClick is 2 here; Unity numbers it 4.
	/// </summary>
	public enum EventTriggerType { PointerEnter, PointerExit, PointerClick }

	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> delegates = new List<Entry>();
	}
}
