// Working replacement of LitJson.JsonException: thrown for JSON text that cannot be read or mapped.
using System;

namespace LitJson
{
    public class JsonException : ApplicationException
    {
        public JsonException(string message) : base(message)
        {
        }

        public JsonException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
