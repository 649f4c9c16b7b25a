// Stand-in for the FullSerializer JSON library (parse text, fill an object's public string fields).
using System;
using System.Reflection;
using System.Text.Json;

namespace FullSerializer
{
    /// <summary>A parsed JSON value.</summary>
    public sealed class fsData
    {
        internal readonly JsonElement Element;

        internal fsData(JsonElement element)
        {
            Element = element;
        }

        public override string ToString() => Element.GetRawText();
    }

    public static class fsJsonParser
    {
        /// <summary>Parses JSON text; throws on null or on text that is not JSON.</summary>
        public static fsData Parse(string input)
        {
            using JsonDocument document = JsonDocument.Parse(input);
            return new fsData(document.RootElement.Clone());
        }
    }

    public struct fsResult
    {
        public bool Succeeded { get; }
        public bool Failed => !Succeeded;
        public string Message { get; }

        private fsResult(bool succeeded, string message)
        {
            Succeeded = succeeded;
            Message = message;
        }

        public static fsResult Success => new fsResult(true, null);
        public static fsResult Fail(string message) => new fsResult(false, message);

        public override string ToString() => Succeeded ? "Succeeded" : "Failed: " + Message;
    }

    public class fsSerializer
    {
        /// <summary>
        /// JSON null gives default(T). A JSON object gives a new T whose public string fields take the
        /// values of the keys with the same name (strings as they are, other values as their JSON text,
        /// null as null); other keys and fields of other types are left alone. Anything else fails.
        /// </summary>
        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            if (data == null)
                return fsResult.Fail("no data");
            JsonElement element = data.Element;
            if (element.ValueKind == JsonValueKind.Null)
            {
                instance = default;
                return fsResult.Success;
            }
            if (element.ValueKind != JsonValueKind.Object)
                return fsResult.Fail($"expected a JSON object for {typeof(T).Name}, got {element.ValueKind}");

            object result = Activator.CreateInstance(typeof(T));
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType != typeof(string) || !element.TryGetProperty(field.Name, out JsonElement value))
                    continue;
                string text = value.ValueKind switch
                {
                    JsonValueKind.String => value.GetString(),
                    JsonValueKind.Null => null,
                    _ => value.GetRawText(),
                };
                field.SetValue(result, text);
            }
            instance = (T)result;
            return fsResult.Success;
        }
    }
}
