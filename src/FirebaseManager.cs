/*
 * Subscribes to Firebase Cloud Messaging events when the component starts, then logs each
 * registration token and the sender of each incoming message; nothing else is done with either.
 */
using UnityEngine;
using Firebase.Messaging;

public class FirebaseManager : MonoBehaviour
{
    public void Start()
    {
        LogManager.Log("FirebaseManager START");

        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        LogManager.Log("Received Registration Token: " + token.Token);
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        LogManager.Log("Received a new message from: " + e.Message.From);
    }
}
