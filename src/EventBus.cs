using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Process-wide named event bus; listeners run in the order they were added.
/// </summary>
public class EventBus
{
    readonly Dictionary<string, List<Action<object>>> _dic = new Dictionary<string, List<Action<object>>>();
    static EventBus _instance;

    EventBus() { }

    public static EventBus GetInstance() {
        if(_instance == null) {
            _instance = new EventBus();
        }
        return _instance;
    }
    
    public void Emit(string eventName, object eventData = null) {
        if (_dic.ContainsKey(eventName))
        {
            // ForEach iterates a copy, so a listener may add or remove a listener for the same
            // event (a panel closing itself) while it is being emitted.
            new List<Action<object>>(_dic[eventName]).ForEach((Action<object> x) => {
                if(x != null) 
                    x(eventData);
            });
        }
    }
    
    public void EmitOnce(string eventName, object eventData = null) {
        if (_dic.ContainsKey(eventName))
        {
            // The listeners are taken out before they run, so one may remove itself or add a
            // listener for this event (kept for the next emit) while it is being emitted.
            List<Action<object>> listeners = _dic[eventName];
            RemoveAllListener(eventName);
            listeners.ForEach((Action<object> x) => {
                if(x != null) 
                    x(eventData);
            });
        }
    }

    public void AddListener(string eventName, Action<object> listener) {
        if (!(_dic.ContainsKey(eventName)))
        {
            _dic.Add(eventName, new List<Action<object>>());
        }
        // The same delegate can be added twice and is then called twice per emit.
        _dic[eventName].Add(listener);
    }

    public void RemoveListener(string eventName, Action<object> listener) {
        if (_dic.ContainsKey(eventName))
        {
            // Remove takes out only the first matching delegate, and an emptied list is kept under
            // its name.
            _dic[eventName].Remove(listener);
        }
    }

    public void RemoveAllListener(string eventName) {
        if (_dic.ContainsKey(eventName))
        {
            _dic.Remove(eventName);
        }
    }
}
