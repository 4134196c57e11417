/*
 * Declares a contract for writing some text form of a value into a caller-supplied StringBuilder.
 */
using System.Text;

namespace Calrefen.TORMEREX.Utils.Utils
{
    public interface ILogUtilsProvider
    {
        void GetString(StringBuilder sb, object value);
    }
}
