// Stand-in for the UnityEngine.Networking namespace: the game imports it but uses nothing from it (it uses WWW).
namespace UnityEngine.Networking
{
    public static class NetworkingNamespace { }
}
