/*
 * Lists launcher events, each with an image URL and a page URL. IsEmpty is true for a null or
 * empty list.
 */
using System;
using System.Collections.Generic;

namespace RaldaVio.Backend.Launcher.Events
{
	[Serializable]
	public class EventsItem
	{
		public string ImageUrl { get; set; }
		public string PageUrl { get; set; }
	}
	
	[Serializable]
	public class EventsList
	{
		public List<EventsItem> Events;

		public bool IsEmpty => Events == null || !(Events.Count > 0);
	}
}
