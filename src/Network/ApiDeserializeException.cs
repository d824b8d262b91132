/*
 * Exception for deserialization failures, derived from InvalidOperationException, with an optional
 * message.
 */
using System;
using UnityEngine;

namespace Minerel.Network
{
	public class ApiDeserializeException : InvalidOperationException
	{
		public ApiDeserializeException () : base()
		{
		}
		public ApiDeserializeException (string message) : base(message)
		{
		}
	}
}
