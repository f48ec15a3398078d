// Stand-in for Best HTTP's BestHTTP.Authentication.AuthenticationTypes, used by src/BestHTTP/Authentication/Credentials.cs.
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes { Unknown, Basic, Digest }
}
