// Stand-in for UniRx's message broker (in-process publish/subscribe): own code written from what
// src/ calls, not the real library; it hands on to System.Reactive.
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace UniRx
{
    public class MessageBroker
    {
        public static readonly MessageBroker Default = new MessageBroker();

        readonly Subject<object> messages = new Subject<object>();

        /// <summary>Delivers the message, at once, to every subscriber of Receive of its type.</summary>
        public void Publish<T>(T message)
        {
            messages.OnNext(message);
        }

        public IObservable<T> Receive<T>()
        {
            return messages.OfType<T>();
        }
    }
}
