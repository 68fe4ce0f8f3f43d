using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// Manages the connection between publiser and subscriber.
    /// </summary>
    public class EventAggregator
    {
        /// <summary>
        /// One lock guards the subscriber table and stays held while handlers run in Publish.
        /// </summary>
        private readonly object lockObj = new object();

        /// <summary>
        /// Saves all subscribers of different message types.
        /// </summary>
        private Dictionary<Type, IList> subscriber;

        /// <summary>
        /// Initialize the default constructor.
        /// </summary>
        public EventAggregator()
        {
            // Keyed by message type. Each value is a List<Subscription<T>> for that same T, which
            // the cast in Publish relies on.
            subscriber = new Dictionary<Type, IList>();
        }

        /// <summary>
        /// Publish a message on the event aggregator.
        /// </summary>
        /// <typeparam name="T">Defines the message type.</typeparam>
        /// <param name="message">Defines the message.</param>
        public void Publish<T>(T message)
        {
            // Handlers run inside the lock. A handler that subscribes from another thread waits
            // until publishing ends; on the same thread the reentrant lock lets it proceed.
            lock (lockObj)
            {
                // The lookup uses the static type T, not the runtime type. A message published as
                // a base type reaches only subscribers of that base type.
                Type type = typeof(T);
                if (subscriber.ContainsKey(type))
                {
                    // Iterates over a copy, so handlers may add or remove subscriptions without
                    // breaking the enumeration.
                    IList subscribers = new List<Subscription<T>>(subscriber[type].Cast<Subscription<T>>());

                    // Only EventAggregatorMessage instances are filtered by subscription details.
                    // Every other message goes to all subscribers of T.
                    if (message is EventAggregatorMessage)
                    {
                        // An exception from a handler leaves Publish, and the remaining
                        // subscribers are not called.
                        foreach (Subscription<T> sub in subscribers)
                        {
                            if (( message as EventAggregatorMessage ).SubscriptionDetailsMatch(sub.subscriptionDetails))
                            {
                                var action = sub.CreatAction();
                                // A null action skips that subscriber.
                                action?.Invoke(message);
                            }
                        }
                    }
                    else
                    {
                        foreach (Subscription<T> sub in subscribers)
                        {
                            Action<T> action = sub.CreatAction();
                            action?.Invoke(message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a subscriber.
        /// </summary>
        /// <typeparam name="T">Defines the message type</typeparam>
        /// <param name="action">Defines the action to perform.</param>
        public Subscription<T> Subscribe<T>(Action<T> action)
        {
            lock (lockObj)
            {
                var t = typeof(T);
                IList subscribers;

                // Duplicates are not detected. Subscribing the same action twice delivers each
                // message twice.
                var newSub = new Subscription<T>(action, this);
                if (!subscriber.TryGetValue(t, out subscribers))
                {
                    subscribers = new List<Subscription<T>>();
                    subscribers.Add(newSub);
                    subscriber.Add(t, subscribers);
                }
                else
                {
                    subscribers.Add(newSub);
                }
                return newSub;
            }
        }

        /// <summary>
        /// Subscribes a subscriber.
        /// </summary>
        /// <typeparam name="T">Defines the message type</typeparam>
        /// <param name="action">Defines the action to perform.</param>
        /// <returns>Returns a nullable a subscription.</returns>
        public Subscription<T> Subscribe<T>(Action<T> action, ISubscription subscriptionDetails)
        {
            lock (lockObj)
            {
                var t = typeof(T);
                IList subscribers;

                // The details given here are what Publish tests against the publication details of
                // an EventAggregatorMessage.
                var newSub = new Subscription<T>(action, this, subscriptionDetails);
                if (!subscriber.TryGetValue(t, out subscribers))
                {
                    subscribers = new List<Subscription<T>>();
                    subscribers.Add(newSub);
                    subscriber.Add(t, subscribers);
                }
                else
                {
                    subscribers.Add(newSub);
                }
                return newSub;
            }
        }

        /// <summary>
        /// Removal is by subscription instance. An unknown type or subscription is ignored.
        /// </summary>
        public void UnSubscribe<T> ( Subscription<T> SubscriptionObject , Action<T> action )
        {
            lock ( lockObj )
            {
                Type t = typeof(T);
                IList subscribers;

                if(subscriber.TryGetValue ( t , out subscribers ) )
                {
                    subscribers.Remove(SubscriptionObject);
                }
            }
        }

        /// <summary>
        /// Unsubscribes a subscriber.
        /// </summary>
        /// <typeparam name="T">Defines the message type</typeparam>
        /// <param name="subscription">Defines the subscription object.</param>
        public void UnSubscribe<T>(Subscription<T> subscription)
        {
            // Removing a subscription that is not in the list does nothing.
            lock (lockObj)
            {
                Type t = typeof(T);
                if (subscriber.ContainsKey(t))
                {
                    subscriber[t].Remove(subscription);
                    subscription = null;
                }
            }
        }
    }
}
