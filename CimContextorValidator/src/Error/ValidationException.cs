/*
 * An exception type that carries only a message, for validation failures.
 */
using System;

namespace CimContextor.Validator.Error
{
	public class ValidationException : Exception
	{
		public ValidationException(string message) : base(message)
		{ 
		}
    }
}
