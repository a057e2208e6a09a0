/*
 * Carries a socket error message with an integer code or an exception; SocketClient's close
 * handler uses the code for the count of dropped pooled requests.
 */
using System;

namespace Saga
{
	public class SocketErrorEventArgs : EventArgs
	{
		public SocketErrorEventArgs(string _message, int _code = 0)
		{
			Message = _message;
			ErrorCode = _code;
		}
		public SocketErrorEventArgs(string _message, Exception _exception)
		{
			Message = _message;
			Exception = _exception;
			ErrorCode = 0;
		}
		
		public string Message { get; set; }
		public Exception Exception { get; set; }
		public int ErrorCode { get; set; }
	}
}
