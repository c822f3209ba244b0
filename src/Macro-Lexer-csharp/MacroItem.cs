/*
 * Describes the names a macro can refer to and how each produces a value. A variable holds one
 * fixed value, takes no parameters, and reports that value's runtime type. A function wraps a
 * delegate: reflection over its method gives the return type and the parameter types, and Execute
 * invokes it with an argument array. MacroException carries the position in the macro code where a
 * problem was found.
 */
using System;
using System.Reflection;

namespace Neurotec.Samples
{
	/// <summary>
	/// A name that a macro can use: a variable or a function.
	/// </summary>
	public abstract class MacroItem
	{
		/// <summary>
		/// A null name is rejected with ArgumentNullException before anything is stored.
		/// </summary>
		protected MacroItem(string name)
		{
			if (name == null) throw new ArgumentNullException("name");

			Name = name;
		}

		public string Name { get; private set; }

		/// <summary>Type of the value the item gives.</summary>
		public abstract Type ItemType { get; }

		public abstract Type[] GetParameterTypes();

		public abstract object Execute(object[] parameters);
	}

	public class MacroVariable : MacroItem
	{
		private object value;

		public MacroVariable(string name, object value)
			: base(name)
		{
			// Null is refused because ItemType calls GetType() on the value.
			if (value == null) throw new ArgumentNullException("value");

			this.value = value;
		}

		public override Type ItemType
		{
			get
			{
				// The type comes from the stored value itself, so a variable holding a string
				// reports string.
				return value.GetType();
			}
		}

		public override Type[] GetParameterTypes()
		{
			// An empty array tells callers that a variable takes no arguments.
			return new Type[0];
		}

		public override object Execute(object[] parameters)
		{
			return value;
		}
	}

	public class MacroFunction : MacroItem
	{
		private Delegate method;

		public MacroFunction(string name, Delegate method)
			: base(name)
		{
			if (method == null) throw new ArgumentNullException("method");

			this.method = method;
		}

		public override Type ItemType
		{
			get
			{
				return method.Method.ReturnType;
			}
		}

		public override Type[] GetParameterTypes()
		{
			// The types come back in declaration order, so a Func<string, int, string> gives
			// [string, int].
			ParameterInfo[] parameters = method.Method.GetParameters();
			Type[] types = new Type[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				types[i] = parameters[i].ParameterType;
			}
			return types;
		}

		public override object Execute(object[] parameters)
		{
			try
			{
				// DynamicInvoke wraps any exception thrown by the target in a
				// TargetInvocationException.
				return method.DynamicInvoke(parameters);
			}
			catch (TargetInvocationException ex)
			{
				// Rethrowing the inner exception lets callers catch the target's own exception
				// type rather than the wrapper.
				throw ex.InnerException;
			}
		}
	}

	public class MacroException : Exception
	{
		public MacroException(string message, int index)
			: base(message)
		{
			Index = index;
		}

		public MacroException(string message, int index, Exception innerException)
			: base(message, innerException)
		{
			Index = index;
		}

		/// <summary>Index in the macro code where the error was found.</summary>
		public int Index { get; private set; }
	}
}
