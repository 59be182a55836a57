// Stand-in for the TBE.LitJson library: its JsonMapper hands on to the LitJson package.
namespace TBE.LitJson {
    public static class JsonMapper {
        public static T ToObject<T>(string json) => global::LitJson.JsonMapper.ToObject<T>(json);
    }
}
