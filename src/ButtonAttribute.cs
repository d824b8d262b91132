/*
 * Declares a field attribute that records a function name, a display name and optional arguments;
 * several may be stacked on one field.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public sealed class ButtonAttribute : PropertyAttribute
{
	public string Function { get; private set; }
	public string Name { get; private set; }
	public object[] Parameters { get; private set; }

	public ButtonAttribute(string function, string name, params object[] parameters)
	{
		this.Function = function;
		this.Name = name;
		this.Parameters = parameters;
	}
}
