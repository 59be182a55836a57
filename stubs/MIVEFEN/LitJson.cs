// Stand-in for the MIVEFEN.LitJson plug-in: its JsonMapper hands on to the LitJson package.
namespace MIVEFEN.LitJson {
    public static class JsonMapper {
        public static T ToObject<T>(string json) => global::LitJson.JsonMapper.ToObject<T>(json);
    }
}
