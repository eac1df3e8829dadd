/*
 * Declares the attribute type the C# compiler looks up by name to mark extension methods.
 */
using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Only methods may carry it, once each, and overrides don't inherit it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class ExtensionAttribute : Attribute
    {
    }
}
