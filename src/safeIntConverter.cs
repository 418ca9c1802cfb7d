/*
 * Lets Json.NET store a safeInt as a plain JSON integer. WriteJson writes its Value, and ReadJson
 * converts the token to an int and casts it back to safeInt.
 */
using System;
using Newtonsoft.Json;

public class safeIntConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(safeInt);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        writer.WriteValue(((safeInt)value).Value);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        return (safeInt)Convert.ToInt32(reader.Value);
    }
}
