// Stand-in for Best HTTP's JSON helper (BestHTTP.JSON.Json): Encode hands on to LitJson.
namespace BestHTTP.JSON
{
    public static class Json
    {
        public static string Encode(object json) { return LitJson.JsonMapper.ToJson(json); }
    }
}
