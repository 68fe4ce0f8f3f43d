/*
 * Serializes an object by appending to a caller-supplied StringBuilder, and the bool reports the
 * outcome.
 */
using System.Text;

namespace NLog
{
    internal interface IJsonConverter
    {
        bool SerializeObject(object value, StringBuilder builder);
    }
}
