// Stand-in for the NotificationCenter community script (Unify wiki observer broadcaster, with Notification nested), written from the game's callers.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter
{
	static NotificationCenter defaultCenter;

	// Observers by notification name, in the order they were added.
	readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	public static NotificationCenter DefaultCenter
	{
		get
		{
			if (defaultCenter == null)
			{
				defaultCenter = new NotificationCenter();
			}
			return defaultCenter;
		}
	}

	public void AddObserver(Component observer, string name)
	{
		List<Component> list;
		if (!observers.TryGetValue(name, out list))
		{
			list = new List<Component>();
			observers[name] = list;
		}
		if (!list.Contains(observer))
		{
			list.Add(observer);
		}
	}

	public void PostNotification(Component sender, string name)
	{
		PostNotification(sender, name, null);
	}

	// Calls the method called <name> on each observer's GameObject with a Notification; destroyed observers are dropped.
	public void PostNotification(Component sender, string name, Hashtable data)
	{
		List<Component> list;
		if (!observers.TryGetValue(name, out list))
		{
			return;
		}
		list.RemoveAll(o => o == null);
		var notification = new Notification(sender, name, data);
		foreach (Component observer in list.ToArray())
		{
			if (observer != null)
			{
				observer.SendMessage(name, notification, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class Notification
	{
		public Component sender;
		public string name;
		public Hashtable data;

		public Notification(Component sender, string name, Hashtable data)
		{
			this.sender = sender;
			this.name = name;
			this.data = data;
		}
	}
}
