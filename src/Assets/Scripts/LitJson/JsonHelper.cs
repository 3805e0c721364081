/*
 * Declares delegates for converting values and for creating IJsonWrapper instances, plus a struct
 * of reflection metadata for a member.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;

namespace LitJson
{
	internal delegate object ImporterFunc(object input);

	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);

	internal struct PropertyMetadata {
		public MemberInfo Info;
		public bool IsField;
		public Type Type;
	}

	public delegate IJsonWrapper WrapperFactory ();
}
