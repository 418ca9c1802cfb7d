/*
 * Lets Json.NET store a safeFloat as a plain JSON number. WriteJson writes its Value, and ReadJson
 * converts the token to a float with the invariant culture before casting it back to safeFloat.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

public class safeFloatConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(safeFloat);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        writer.WriteValue(((safeFloat)value).Value);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        return (safeFloat)Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
    }
}
