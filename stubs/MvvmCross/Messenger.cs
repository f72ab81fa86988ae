// Stand-in for MvvmCross 6's Messenger plugin: typed publish/subscribe with tokens. A weak
// subscription lives as long as its token is referenced, as in MvvmCross.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender) => Sender = sender;

        public object Sender { get; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _disposeMe;
        // Keeps the subscriber's action alive while the token is referenced.
        private readonly object _listener;

        public MvxSubscriptionToken(Guid id, Action disposeMe, object listener)
        {
            Id = id;
            _disposeMe = disposeMe;
            _listener = listener;
        }

        public Guid Id { get; }

        public void Dispose() => _disposeMe();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
        void Publish(MvxMessage message);
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Guid, (Type MessageType, Func<Action<object>> Listener)> _subscriptions
            = new Dictionary<Guid, (Type, Func<Action<object>>)>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
        {
            var id = Guid.NewGuid();
            Func<Action<object>> listener;
            if (reference == MvxReference.Strong)
                listener = () => message => deliveryAction((TMessage)message);
            else
            {
                var weak = new WeakReference<Action<TMessage>>(deliveryAction);
                listener = () => weak.TryGetTarget(out var action) ? message => action((TMessage)message) : (Action<object>)null;
            }
            lock (_subscriptions)
                _subscriptions[id] = (typeof(TMessage), listener);
            return new MvxSubscriptionToken(id, () => Remove(id), deliveryAction);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
            => Remove(subscriptionToken.Id);

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage => Publish((MvxMessage)message);

        /// <summary>Delivers to the subscribers of the message's type, on the caller's thread.</summary>
        public void Publish(MvxMessage message)
        {
            List<KeyValuePair<Guid, (Type MessageType, Func<Action<object>> Listener)>> subscriptions;
            lock (_subscriptions)
                subscriptions = _subscriptions.Where(s => s.Value.MessageType.IsInstanceOfType(message)).ToList();
            foreach (var subscription in subscriptions)
            {
                var action = subscription.Value.Listener();
                if (action == null)
                    Remove(subscription.Key);
                else
                    action(message);
            }
        }

        private void Remove(Guid id)
        {
            lock (_subscriptions)
                _subscriptions.Remove(id);
        }
    }
}
