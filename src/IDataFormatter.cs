/*
 * Writes class instances to a stream and reads them back, returning success as bool.
 */
using System.IO;

public interface IDataFormatter
{
    bool Serialize<T>(Stream stream, T value) where T : class;
    bool TryDeserialize<T>(Stream stream, out T value) where T : class;
}
