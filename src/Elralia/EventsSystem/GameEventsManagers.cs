/*
 * Defines a type-keyed event bus. GameEvent subclasses UnityEvent only to give the events a common
 * base. EventsJunction is a singleton, created on first access, that maps each event type to a
 * multicast delegate: AddListener combines into it, RemoveListener removes from it and drops the
 * key when nothing is left, and Raise invokes the chain stored for T. Components in this document
 * subscribe in Awake or OnEnable and unsubscribe in OnDestroy or OnDisable. LevelModuleBossEvent
 * waits on a Chronos timeline and then prints a message.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using System.Collections;
using Chronos;

namespace Elralia.EventsSystem
{
    public class GameEvent : UnityEvent { }

    public class EventsJunction
    {
        //helper singleton get and construct
        private static EventsJunction _instance;

        public static EventsJunction instance
        {
            get
            {
                if (EventsJunction._instance == null)
                {
                    EventsJunction._instance = new EventsJunction();
                }
                return EventsJunction._instance;
            }
        }

        public delegate void EventDelegate<T>(T e) where T : GameEvent;

        /// <summary>
        /// Keys are the exact static type T, so a listener added for a base event type is not
        /// called when a subclass is raised as itself.
        /// </summary>
        readonly Dictionary<Type, Delegate> _delegates = new Dictionary<Type, Delegate>();

        public void AddListener<T>(EventDelegate<T> listener) where T : GameEvent
        {
            Delegate del;
            if (_delegates.TryGetValue(typeof(T), out del))
            {
                _delegates[typeof(T)] = Delegate.Combine(del, listener);
            }
            else
            {
                _delegates[typeof(T)] = listener;
            }
        }

        public void RemoveListener<T>(EventDelegate<T> listener) where T : GameEvent
        {
            Delegate del;
            if (_delegates.TryGetValue(typeof(T), out del))
            {
                Delegate currentDel = Delegate.Remove(del, listener);

                // Delegate.Remove returns null once the last listener is gone, and the key is then
                // deleted so that Raise finds nothing.
                if (currentDel == null)
                {
                    _delegates.Remove(typeof(T));
                }
                else
                {
                    _delegates[typeof(T)] = currentDel;
                }
            }
        }

        public void Raise<T>(T e) where T : GameEvent
        {
            // A null event is rejected with ArgumentException whose message is the parameter name.
            if (e == null)
            {
                throw new ArgumentException("e");
            }

            Delegate del;
            if (_delegates.TryGetValue(typeof(T), out del))
            {
                // The value under typeof(T) was built only from EventDelegate<T> listeners, so
                // this cast matches what was added for the same T.
                EventDelegate<T> callback = del as EventDelegate<T>;
                if (callback != null)
                {
                    callback(e);
                }
            }
        }
    }

    public class LevelModuleBossEvent : MonoBehaviour
    {
        [SerializeField]
        Timeline timeline;
        public float delay;
        public string message = "Text";

        void Start()
        {
            StartCoroutine(test(delay, message));
        }

        /// <summary>
        /// The delay counts on the Chronos timeline, so it follows that timeline's time scale.
        /// </summary>
        IEnumerator test(float del, string text)
        {
            yield return timeline.WaitForSeconds(del);
            print(text);
        }
    }
}
