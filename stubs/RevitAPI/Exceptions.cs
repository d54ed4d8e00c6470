// Stand-in for the Revit API (Autodesk.Revit.Exceptions): written from how PribeDex calls it.
using System;

namespace Autodesk.Revit.Exceptions
{
	/// <summary>
	/// Revit's exception types, each built here from a message alone.
	/// </summary>
	public class ApplicationException(string message) : Exception(message) { }
	public class ArgumentException(string message) : ApplicationException(message) { }
	public class ArgumentsInconsistentException(string message) : ArgumentException(message) { }
	public class ArgumentOutOfRangeException(string message) : ArgumentException(message) { }
	public class InvalidOperationException(string message) : ApplicationException(message) { }
	public class InternalException(string message) : ApplicationException(message) { }
	public class InapplicableDataException(string message) : ArgumentException(message) { }
}
