/*
 * Declares two enums naming the same six encodation modes; only the public one has an undefined
 * value.
 */
using System.Text;

namespace IEC16022Sharp
{
    public enum EncodingType
    {
        NotDef,
        Ascii,
        C40,
        Text,
        X12,
        Edifact,
        Binary

    }
    enum EncType
    {
        E_ASCII,
        E_C40,
        E_TEXT,
        E_X12,
        E_EDIFACT,
        E_BINARY,
        /// <summary>
        /// E_MAX is 6, the number of modes listed before it.
        /// </summary>
        E_MAX
    }
}
