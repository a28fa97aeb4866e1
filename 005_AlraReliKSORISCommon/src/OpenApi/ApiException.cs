/*
 * Defines an exception that carries only a text message, passed to the base Exception.
 */
using System;

namespace AlraRel.iKSORIS.Common.OpenApi
{
	public class ApiException : Exception
	{
		public ApiException(string message) : base(message) { }
	}
}
