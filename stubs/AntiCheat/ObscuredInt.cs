// Stand-in for Anti-Cheat Toolkit's ObscuredInt (CodeStage.AntiCheat.ObscuredTypes): an int field type with implicit
// conversions both ways. The value is kept as is (no in-memory obfuscation) and written to JSON as a plain number.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    [JsonConverter(typeof(ObscuredIntJsonConverter))]
    public struct ObscuredInt
    {
        [UnityEngine.SerializeField] private int hiddenValue;

        private ObscuredInt(int value) { hiddenValue = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.hiddenValue; }

        public override string ToString() { return hiddenValue.ToString(); }
    }

    public class ObscuredIntJsonConverter : JsonConverter<ObscuredInt>
    {
        public override void WriteJson(JsonWriter writer, ObscuredInt value, JsonSerializer serializer) { writer.WriteValue((int)value); }

        public override ObscuredInt ReadJson(JsonReader reader, Type objectType, ObscuredInt existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            return reader.TokenType == JsonToken.Null ? 0 : Convert.ToInt32(reader.Value);
        }
    }
}
