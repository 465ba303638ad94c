// Stand-in for MiniJSON, the JSON helper that comes with the ShareSDK plugin (cannot be had here): hands on to LitJson.
namespace cn.sharesdk.unity3d
{
    public static class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return json == null ? "null" : LitJson.JsonMapper.ToJson(json);
        }
    }
}
