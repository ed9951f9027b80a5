// Stand-in for the Fabric audio middleware: events are posted by name and only logged; nothing plays.
using UnityEngine;

namespace Fabric
{
    public enum EventAction { PlaySound, StopSound, SetVolume, PauseSound, UnpauseSound }

    public class EventManager
    {
        public static EventManager Instance { get; } = new EventManager();

        public bool PostEvent(string eventName) => PostEvent(eventName, EventAction.PlaySound, null);
        public bool PostEvent(string eventName, EventAction action) => PostEvent(eventName, action, null);
        public bool PostEvent(string eventName, EventAction action, GameObject parent)
        {
            Debug.Log("Sound " + action + " " + eventName + (parent ? " on " + parent.name : ""));
            return true;
        }
    }
}
