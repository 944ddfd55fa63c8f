using UnityEngine;
using System.Collections.Generic;

// the clickable part of the menus: a click calls every handler added to it
[System.Serializable]
public class Button : MonoBehaviour
{
	public delegate void ClickEvent(Button btn);
	
	private List<ClickEvent> clickEvents = new List<ClickEvent>();
	
	public virtual void AddClickEvent(ClickEvent clickEvent)
	{
		clickEvents.Add(clickEvent);
	}
	
	public virtual void OnMouseUpAsButton()
	{
		// The copy lets a handler add handlers during a click without breaking the loop.
		foreach(ClickEvent clickEvent in clickEvents.ToArray()) {
			clickEvent(this);
		}
	}
}
