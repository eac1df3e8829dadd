/*
 * Two exception types that only carry a message and an optional inner exception; neither adds
 * members of its own.
 */
namespace TagTool;

using System;

public class WrongBoxModeException : Exception
{
    public WrongBoxModeException(string message) : base(message) { }
    public WrongBoxModeException(string message, Exception innerException) : base(message, innerException) { }
}

public class UnsuccessfulCommand : Exception
{
    public UnsuccessfulCommand(string message) : base(message) { }
    public UnsuccessfulCommand(string message, Exception innerException) : base(message, innerException) { }
}
