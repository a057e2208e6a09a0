/*
 * A serializable exception type whose three constructors hand the message and inner exception to
 * Exception.
 */
namespace Saga
{
	using System;

	[Serializable]
	public class KeyNotException : Exception
	{

		public KeyNotException()
		{
		}

		public KeyNotException(string _message)
			: base(_message)
		{
		}


		public KeyNotException(string _message, Exception _innerException)
			: base(_message, _innerException)
		{
		}
	}
}
