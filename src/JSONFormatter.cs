/*
 * Converts objects to and from UTF-8 JSON text on a caller-supplied stream with Newtonsoft.Json.
 * Every exception is caught, logged through Unity and reported as false.
 */
using System;
using System.IO;
using System.Text;

using UnityEngine;
using Newtonsoft.Json;

public class JSONFormatter : IDataFormatter
{
    public bool TryDeserialize<T>(Stream stream, out T value) where T : class
    {
        try
        {
            // The reader is not disposed, so the stream stays open and the caller remains
            // responsible for closing it.
            StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
            string json = streamReader.ReadToEnd();

            // Success means only that no exception was thrown. A null result still returns true,
            // which is why callers check the result afterwards.
            value = JsonConvert.DeserializeObject<T>(json);

            return true;
        }
        catch (Exception)
        {
            value = default(T);
            LogDeserializeError<T>();
            return false;
        }
    }

    public bool Serialize<T>(Stream stream, T value) where T : class
    {
        try
        {
            StreamWriter streamWriter = new StreamWriter(stream, Encoding.UTF8);

            string json = JsonConvert.SerializeObject(value);
            streamWriter.Write(json);
            // Flush pushes the writer's buffered text into the stream before the caller disposes
            // it. Without it, the output could stay in the writer's buffer.
            streamWriter.Flush();

            return true;
        }
        catch (Exception exception)
        {
            LogSerializeError(value, exception);
            return false;
        }
    }

    void LogSerializeError<U>(U obj, Exception e)
    {
        LogError("Could not serialize {0}. Exception =\n{1}", obj, e);
    }

    void LogDeserializeError<U>()
    {
        LogError("Could not deserialize {0}", typeof(U));
    }

    protected void LogError(string format, params object[] args)
    {
        Debug.LogError( String.Format("[{0}] {1}", "JSONFormatter", String.Format(format, args)));
    }
}
