// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): no push service here, so the two events are never
// raised.
using System;

#pragma warning disable CS0067 // the events are never raised
namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public string From { get; }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
