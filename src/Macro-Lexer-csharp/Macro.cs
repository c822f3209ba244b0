/*
 * Expands a template string. Execute copies the code text to the output and replaces each "$(...)"
 * expression with its evaluated value. It also turns "$$" into '$', "//" into '/' and a lone '/'
 * into a backslash. GetArguments parses each expression with a character-by-character state
 * machine: it reads a parenthesised, comma-separated list of literals, variables and nested
 * function calls, converts each value to the declared parameter type, and calls itself for nested
 * calls. Variables and functions share one name-sorted item list owned by the Macro. The Variables
 * and Functions collections are filtered views over that list, so names are unique across both
 * kinds and a change made through any view shows in all three.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Neurotec.Samples
{
	public class Macro
	{
		#region Private Fields

		/// <summary>
		/// Never null: it starts empty and the setter rejects null, so Execute and GetArguments can
		/// read Length without checks.
		/// </summary>
		private string code;
		/// <summary>
		/// Kept sorted by name by MacroItemCollection.Add; GetArguments resolves identifiers by
		/// looking them up here.
		/// </summary>
		private MacroItemCollection items;
		/// <summary>
		/// Both typed views are given this Macro and read and write its items list; they store
		/// nothing of their own.
		/// </summary>
		private MacroVariableCollection variables;
		private MacroFunctionCollection functions;

		#endregion

		#region Constructors

		public Macro()
		{
			code = string.Empty;

			items = new MacroItemCollection();
			variables = new MacroVariableCollection(this);
			functions = new MacroFunctionCollection(this);
		}

		#endregion

		#region Public Properties

		public string Code
		{
			get
			{
				return code;
			}

			set
			{
				if (value == null) throw new ArgumentNullException();

				code = value;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Throws every time it is called, so statements after its calls run only when the
		/// character was accepted.
		/// </summary>
		private static void ThrowUnexpectedCharacter(char value, int index)
		{
			throw new MacroException(string.Format("Unexpected character '{0}'", value), index);
		}

		/// <summary>
		/// Parses "(arg, arg, ...)" starting at index, with leading whitespace allowed, and returns
		/// one value per entry of paramTypes, converted to that type. On return, index is one past
		/// the closing ')'. Syntax, count, type and evaluation errors throw MacroException with a
		/// code position. Example: "(1, \"a\")" with types {double, string} returns {1.0, "a"}.
		/// </summary>
		private object[] GetArguments(ref int index, Type[] paramTypes)
		{
			if (paramTypes == null) throw new ArgumentNullException("paramTypes");
			if (index < 0) throw new ArgumentOutOfRangeException("index", index, "Code index is less than zero");
			int length = code.Length;
			// index equal to length is allowed; the loop then does not run and "Arguments not
			// found" is thrown.
			if (index > length) throw new ArgumentOutOfRangeException("index", index, "Code index is greater than length");

			int paramCount = paramTypes.Length;
			object[] values = new object[paramCount];

			// Zero-based number of the argument being read; it stays -1 until the first argument
			// starts, so "()" reaches ')' with nothing to type-check.
			int parsed = -1;
			Type type = null;
			// True for values whose type is exact (strings, chars, bools, floats, doubles,
			// variables, function results); cleared only for integer literals and null, which the
			// conversion table may narrow or reinterpret.
			bool fixedType = false;
			object value = null;

			MacroStatus status = MacroStatus.Uninitialized;
			int start = index;
			// Number-scanner flags: a digit seen, '.', exponent 'e', exponent sign, exponent
			// digits, and a trailing 'f'; they are reset when each new number starts.
			bool digits = false;
			bool decimalSeparator = false;
			bool exponent = false;
			bool sign = false;
			bool exponentDigits = false;
			bool float32 = false;

			// After the iteration that sets Finished, the index++ still runs before the condition
			// stops the loop, which leaves index just past ')'.
			for (; index < length && status != MacroStatus.Finished; index++)
			{
				char c = code[index];
				bool c_isWhiteSpace = Char.IsWhiteSpace(c);
				bool c_isSeparator = c == ',';
				bool c_isDecimalSeparator = c == '.';
				bool c_isStart = c == '(';
				bool c_isEnd = c == ')';
				// Marks the punctuation ',', '(' and ')', which ends a name or a number.
				bool c_isName = c_isSeparator || c_isStart || c_isEnd;
				bool c_isBoundary = c_isWhiteSpace || c_isName;
				bool c_isLetter = Char.IsLetter(c);
				bool c_isDigit = Char.IsDigit(c);
				bool c_isLetterOrDigit = c_isLetter || c_isDigit;
				bool c_isSign = c == '-' || c == '+';
				bool c_isNumberSign = c_isDigit || c_isSign;
				bool c_is_ = c == '_';
				bool c_isID = c_isLetter || c_is_;
				bool c_isNumberID = c_isLetterOrDigit || c_is_;
				bool c_isStringBoundary = (c == '"');
				bool c_isCharBoundary = (c == '\'');
				bool c_isE = c == 'e' || c == 'E';
				bool c_isF = c == 'f';

				switch (status)
				{
					case MacroStatus.Uninitialized:
						// Only whitespace may come before the opening parenthesis.
						if (!c_isWhiteSpace)
						{
							if (c_isStart)
							{
								status = MacroStatus.Waiting;
							}
							else
							{
								ThrowUnexpectedCharacter(c, index);
							}
						}
						break;
					case MacroStatus.Waiting:
						if (c_isEnd)
						{
							status = MacroStatus.WaitingSeparator;
							// Stepping back makes the next iteration see the same ')' in
							// WaitingSeparator, which checks the count and finishes; "()" with no
							// parameters finishes with parsed still -1.
							index--;
						}
						else
						{
							if (!c_isWhiteSpace)
							{
								if (paramCount == 0) throw new MacroException("No parameters expected", index);

								if (c_isID)
								{
									status = MacroStatus.InName;
								}
								else if (c_isNumberSign)
								{
									status = MacroStatus.InNumber;
									// A leading '-' leaves digits false, so whitespace after it is
									// skipped instead of ending the number; a digit or '+' sets
									// it.
									digits = (c != '-');

									decimalSeparator = false;
									exponent = false;
									sign = false;
									exponentDigits = false;
									float32 = false;
								}
								else if (c_isStringBoundary)
								{
									status = MacroStatus.InString;
								}
								else if (c_isCharBoundary)
								{
									status = MacroStatus.InChar;
								}
								else
								{
									ThrowUnexpectedCharacter(c, index);
								}

								// Each new argument clears its type and marks it as fixed. Literal
								// branches clear fixedType where a conversion is allowed, and
								// start records where the argument begins for error messages.
								parsed++;
								type = null;
								fixedType = true;
								start = index;
							}
						}
						break;
					case MacroStatus.WaitingSeparator:
						// Reached after each complete value; only a comma or ')' may follow it.
						if (!c_isWhiteSpace)
						{
							if (c_isSeparator)
							{
								// Checked at the comma, so a surplus argument is reported where it
								// begins.
								if (parsed + 1 == paramCount) throw new MacroException(string.Format("Too many parameters (expected {0})", paramCount), index);

								status = MacroStatus.Waiting;
							}
							else
							{
								if (c_isEnd)
								{
									if (parsed + 1 < paramCount) throw new MacroException(string.Format("Too few parameters (expected {0})", paramCount), index);

									status = MacroStatus.Finished;
								}
								else
								{
									ThrowUnexpectedCharacter(c, index);
								}
							}

							// The value just completed is checked and stored only once a comma or
							// ')' has been accepted; parsed == -1 means the list was empty.
							if (status != MacroStatus.WaitingSeparator && parsed != -1)
							{
								Type paramType = paramTypes[parsed];
								// Exact or assignable types pass directly, for example any value
								// for an object parameter; anything else goes through the table
								// below.
								bool compatible = paramType.IsAssignableFrom(type);
								if (!compatible)
								{
									if (!paramType.IsValueType)
									{
										// The null literal is accepted for any reference-type
										// parameter; no value-type branch handles it, so value
										// types reject it.
										if (type == typeof(object) && fixedType == false && value == null)
										{
											compatible = true;
										}
									}
									else
									{
										// Each conversion first unboxes to the exact found type,
										// as a boxed value can only be unboxed to its own type,
										// then casts. Every integer type and float widens to
										// double.
										if (paramType == typeof(double))
										{
											if (type == typeof(byte))
											{
												value = (double)(byte)value;
												compatible = true;
											}
											else if (type == typeof(sbyte))
											{
												value = (double)(sbyte)value;
												compatible = true;
											}
											else if (type == typeof(ushort))
											{
												value = (double)(ushort)value;
												compatible = true;
											}
											else if (type == typeof(short))
											{
												value = (double)(short)value;
												compatible = true;
											}
											else if (type == typeof(uint))
											{
												value = (double)(uint)value;
												compatible = true;
											}
											else if (type == typeof(int))
											{
												value = (double)(int)value;
												compatible = true;
											}
											else if (type == typeof(ulong))
											{
												value = (double)(ulong)value;
												compatible = true;
											}
											else if (type == typeof(long))
											{
												value = (double)(long)value;
												compatible = true;
											}
											else if (type == typeof(float))
											{
												value = (double)(float)value;
												compatible = true;
											}
										}
										else if (paramType == typeof(float))
										{
											// Only integer types of 32 bits or less widen to
											// float.
											if (type == typeof(byte))
											{
												value = (float)(byte)value;
												compatible = true;
											}
											else if (type == typeof(sbyte))
											{
												value = (float)(sbyte)value;
												compatible = true;
											}
											else if (type == typeof(ushort))
											{
												value = (float)(ushort)value;
												compatible = true;
											}
											else if (type == typeof(short))
											{
												value = (float)(short)value;
												compatible = true;
											}
											else if (type == typeof(uint))
											{
												value = (float)(uint)value;
												compatible = true;
											}
											else if (type == typeof(int))
											{
												value = (float)(int)value;
												compatible = true;
											}
										}
										else if (paramType == typeof(ulong))
										{
											// Unsigned types widen to ulong; sbyte, short and long
											// are not accepted.
											if (type == typeof(byte))
											{
												value = (ulong)(byte)value;
												compatible = true;
											}
											else if (type == typeof(ushort))
											{
												value = (ulong)(ushort)value;
												compatible = true;
											}
											else if (type == typeof(uint))
											{
												value = (ulong)(uint)value;
												compatible = true;
											}
											else if (type == typeof(int) && fixedType == false && (int)value >= 0)
											{
												value = (ulong)(int)value;
												compatible = true;
											}
										}
										else if (paramType == typeof(long))
										{
											// Signed and unsigned types up to 32 bits widen to
											// long.
											if (type == typeof(byte))
											{
												value = (long)(byte)value;
												compatible = true;
											}
											else if (type == typeof(sbyte))
											{
												value = (long)(sbyte)value;
												compatible = true;
											}
											else if (type == typeof(ushort))
											{
												value = (long)(ushort)value;
												compatible = true;
											}
											else if (type == typeof(short))
											{
												value = (long)(short)value;
												compatible = true;
											}
											else if (type == typeof(uint))
											{
												value = (long)(uint)value;
												compatible = true;
											}
											else if (type == typeof(int))
											{
												value = (long)(int)value;
												compatible = true;
											}
										}
										else if (paramType == typeof(uint))
										{
											if (type == typeof(byte))
											{
												value = (uint)(byte)value;
												compatible = true;
											}
											else if (type == typeof(ushort))
											{
												value = (uint)(ushort)value;
												compatible = true;
											}
											else if (type == typeof(int) && fixedType == false && (int)value >= 0)
											{
												value = (uint)(int)value;
												compatible = true;
											}
										}
										else if (paramType == typeof(int))
										{
											// Only types up to 16 bits widen to int; uint is not
											// accepted.
											if (type == typeof(byte))
											{
												value = (int)(byte)value;
												compatible = true;
											}
											else if (type == typeof(sbyte))
											{
												value = (int)(sbyte)value;
												compatible = true;
											}
											else if (type == typeof(ushort))
											{
												value = (int)(ushort)value;
												compatible = true;
											}
											else if (type == typeof(short))
											{
												value = (int)(short)value;
												compatible = true;
											}
										}
										else if (paramType == typeof(ushort))
										{
											if (type == typeof(byte))
											{
												value = (ushort)(byte)value;
												compatible = true;
											}
											else if (type == typeof(int) && fixedType == false && (int)value >= 0 && (int)value <= ushort.MaxValue)
											{
												value = (ushort)(int)value;
												compatible = true;
											}
										}
										else if (paramType == typeof(short))
										{
											if (type == typeof(byte))
											{
												value = (short)(byte)value;
												compatible = true;
											}
											else if (type == typeof(sbyte))
											{
												value = (short)(sbyte)value;
												compatible = true;
											}
											else if (type == typeof(int) && fixedType == false && (int)value >= short.MinValue && (int)value <= short.MaxValue)
											{
												value = (short)(int)value;
												compatible = true;
											}
										}
										else if (paramType == typeof(byte))
										{
											// Example: literal 200 becomes (byte)200; 256 or -1 is
											// incompatible.
											if (type == typeof(int) && fixedType == false && (int)value >= byte.MinValue && (int)value <= byte.MaxValue)
											{
												value = (byte)(int)value;
												compatible = true;
											}
										}
										else if (paramType == typeof(sbyte))
										{
											if (type == typeof(int) && fixedType == false && (int)value >= sbyte.MinValue && (int)value <= sbyte.MaxValue)
											{
												value = (sbyte)(int)value;
												compatible = true;
											}
										}
									}
								}

								// The reported parameter number is zero-based and the position is
								// where that argument began.
								if (!compatible) throw new MacroException(string.Format("Incompatible types for parameter {0}: excpected {1}, found {2}", parsed, paramType, type), start);

								// The stored value is the converted one, so callers receive
								// exactly the declared parameter types.
								values[parsed] = value;
							}
						}
						break;
					case MacroStatus.InName:
						// Identifiers start with a letter or '_' and continue with letters, digits
						// or '_' until whitespace, ',', '(' or ')'.
						if (c_isBoundary)
						{
							status = MacroStatus.WaitingSeparator;

							// The name runs from start up to, but not including, the boundary
							// character.
							string name = code.Substring(start, index - start);
							if (name == "true" || name == "false")
							{
								type = typeof(bool);
								value = name == "true";
							}
							else if (name == "null")
							{
								type = typeof(object);
								fixedType = false;
								value = null;
							}
							else
							{
								// Lookup is by exact name; apart from true, false and null, an
								// unknown name is an error.
								MacroItem item = items[name];
								if (item == null) throw new MacroException(string.Format("Macro function or variable named \"{0}\" not found", name), start);

								object[] funcValues;
								if (item is MacroVariable)
								{
									funcValues = new object[0];
								}
								else
								{
									try
									{
										// Arguments are parsed by a recursive call starting at the
										// boundary character. That call skips whitespace, requires
										// '(' and leaves index just past the inner ')'.
										funcValues = GetArguments(ref index, item.GetParameterTypes());
									}
									catch (MacroException ex)
									{
										throw new MacroException(string.Format("Error parsing function \"{0}\" arguments", name), start, ex);
									}
								}

								// The parameter check compares the item's declared type, not the
								// runtime type of what Execute returns.
								type = item.ItemType;
								try
								{
									// Any exception from the item is wrapped with the position of
									// its name.
									value = item.Execute(funcValues);
								}
								catch (Exception ex)
								{
									throw new MacroException(string.Format("Error executing function \"{0}\"", name), start, ex);
								}
							}
							// Steps back so the loop increment lands on the next unread character.
							// For a variable that is the boundary itself, handled in
							// WaitingSeparator; for a function it is the character after the inner
							// ')'.
							index--;
						}
						else
						{
							if (!c_isNumberID)
							{
								ThrowUnexpectedCharacter(c, index);
							}
						}
						break;
					case MacroStatus.InNumber:
						// A number ends at ',', '(' or ')', or at whitespace once a digit has been
						// read.
						if ((digits && c_isWhiteSpace) || c_isName)
						{
							if (exponent && !exponentDigits) throw new MacroException("Exponent without digits in number", start);

							status = MacroStatus.WaitingSeparator;
							// A trailing 'f' is removed from the text before parsing.
							string str = code.Substring(start, index - start - (float32 ? 1 : 0));
							try
							{
								// 'f' selects float only when there is a '.' or an exponent, so
								// "5f" parses as the int 5. Example: "-1.5e+3f" gives the float
								// -1500.
								if (decimalSeparator || exponent)
								{
									if (float32)
									{
										type = typeof(float);
										value = float.Parse(str, CultureInfo.InvariantCulture);
									}
									else
									{
										type = typeof(double);
										value = double.Parse(str, CultureInfo.InvariantCulture);
									}
								}
								else
								{
									// Integer literals are marked as convertible so the table
									// above can narrow or widen them.
									type = typeof(int);
									fixedType = false;
									value = int.Parse(str);
								}
							}
							catch (FormatException ex)
							{
								throw new MacroException("Invalid number constant", start, ex);
							}
							catch (OverflowException ex)
							{
								// For example "3000000000" exceeds the int range.
								throw new MacroException("Too big number constant", start, ex);
							}
							// Steps back so the terminator is handled in WaitingSeparator.
							index--;
						}
						else
						{
							// Nothing but a terminator may follow the 'f' suffix.
							if (float32)
							{
								ThrowUnexpectedCharacter(c, index);
							}

							bool expected = false;

							if (c_isDecimalSeparator)
							{
								// One '.' only, after at least one digit; "-.5" is rejected here.
								if (!(digits && !decimalSeparator)) ThrowUnexpectedCharacter(c, index);

								decimalSeparator = true;

								expected = true;
							}
							else if (c_isE)
							{
								// One exponent only, after at least one digit.
								if (!(digits && !exponent)) ThrowUnexpectedCharacter(c, index);

								exponent = true;

								expected = true;
							}
							else if (c_isSign)
							{
								// A sign is allowed only directly after 'e', before any exponent
								// digit.
								if (!(exponent && !sign && !exponentDigits)) ThrowUnexpectedCharacter(c, index);

								sign = true;

								expected = true;
							}
							else if (c_isDigit)
							{
								digits = true;
								if (exponent)
								{
									exponentDigits = true;
								}

								expected = true;
							}
							else if (c_isF)
							{
								// 'f' needs a digit and, if an exponent is present, at least one
								// exponent digit.
								if (!(!float32 && digits && (!exponent || exponentDigits)))
								{
									ThrowUnexpectedCharacter(c, index);
								}

								float32 = true;

								expected = true;
							}
							else if (c_isWhiteSpace)
							{
								// Whitespace reaches this branch only before the first digit, that
								// is, after a leading '-'.
								expected = true;
							}

							if (!expected)
							{
								ThrowUnexpectedCharacter(c, index);
							}
						}
						break;
					case MacroStatus.InString:
						// There are no escapes: the string runs to the next '"', so a string
						// cannot contain a double quote.
						if (c_isStringBoundary)
						{
							status = MacroStatus.WaitingSeparator;
							type = typeof(string);
							value = code.Substring(start + 1, index - start - 1);
						}
						break;
					case MacroStatus.InChar:
						if (c_isCharBoundary)
						{
							status = MacroStatus.WaitingSeparator;
							try
							{
								type = typeof(char);
								// char.Parse requires exactly one character, so '' or 'ab' becomes
								// "Invalid char constant".
								value = char.Parse(code.Substring(start + 1, index - start - 1));
							}
							catch (FormatException ex)
							{
								throw new MacroException("Invalid char constant", start, ex);
							}
						}
						break;
				}
			}

			// Nothing but whitespace, or nothing at all, followed the starting position.
			if (status == MacroStatus.Uninitialized) throw new MacroException("Arguments not found", index);
			// The text ended inside the argument list.
			if (status != MacroStatus.Finished) throw new MacroException("Missing ')'", index);

			return values;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Builds the expansion without changing code. Example: "a$$b/c//d" gives "a$b\c/d", and
		/// "$(x)" appends the value of x.
		/// </summary>
		public string Execute()
		{
			StringBuilder sb = new StringBuilder();

			int length = code.Length;
			for (int index = 0; index < length; index++)
			{
				char c = code[index];
				if (c == '$')
				{
					// "$$" emits a single '$'.
					if (index < length - 1 && code[index + 1] == c)
					{
						sb.Append(c);
						index++;
					}
					else
					{
						object[] args;
						try
						{
							// Parsing starts after the '$', so whitespace may come before '('; the
							// single object parameter accepts any value, including null.
							index++;
							args = GetArguments(ref index, new Type[] { typeof(object) });
						}
						catch (MacroException ex)
						{
							throw new MacroException("Error parsing macro", index, ex);
						}
						// StringBuilder.Append(object) appends the value's ToString text, or
						// nothing for null.
						sb.Append(args[0]);
						// GetArguments left index past ')'; stepping back offsets the loop
						// increment.
						index--;
					}
				}
				else if (c == '/')
				{
					// "//" emits a single '/'.
					if (index < length - 1 && code[index + 1] == c)
					{
						sb.Append(c);
						index++;
					}
					else if (!(sb.Length > 0 && sb[sb.Length - 1] == '\\'))
					{
						sb.Append('\\');
					}
				}
				else
				{
					sb.Append(c);
				}
			}

			return sb.ToString();
		}

		#endregion

		#region Public Properties

		public MacroItemCollection Items
		{
			get
			{
				return items;
			}
		}

		public MacroVariableCollection Variables
		{
			get
			{
				return variables;
			}
		}

		public MacroFunctionCollection Functions
		{
			get
			{
				return functions;
			}
		}

		#endregion

		#region Inner Classes

		/// <summary>
		/// Owns the single item list, kept ordered by String.CompareTo on names.
		/// </summary>
		public class MacroItemCollection : ICollection<MacroItem>
		{
			#region Private Fields

			private List<MacroItem> items;

			#endregion

			#region Constructors

			internal MacroItemCollection()
			{
				items = new List<MacroItem>();
			}

			#endregion

			#region Public Methods

			public void Add(MacroItem item)
			{
				if (item == null) throw new ArgumentNullException("item");

				// Finds the first name that compares greater, scanning linearly: inserting "b"
				// into [a, c] gives index 1. An equal comparison rejects the item as a duplicate.
				int index = 0;
				foreach (MacroItem i in items)
				{
					int c = i.Name.CompareTo(item.Name);
					if (c == 0) throw new ArgumentException("Item with the same name already exists", "item");
					if (c > 0) break;

					index++;
				}

				items.Insert(index, item);
			}

			public void Clear()
			{
				items.Clear();
			}

			public bool Contains(MacroItem item)
			{
				return items.Contains(item);
			}

			public void CopyTo(MacroItem[] array, int arrayIndex)
			{
				items.CopyTo(array, arrayIndex);
			}

			public int Count
			{
				get
				{
					return items.Count;
				}
			}

			bool ICollection<MacroItem>.IsReadOnly
			{
				get
				{
					return false;
				}
			}

			public bool Remove(MacroItem item)
			{
				return items.Remove(item);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public IEnumerator<MacroItem> GetEnumerator()
			{
				return items.GetEnumerator();
			}

			#endregion

			#region Public Properties

			public int IndexOf(MacroItem item)
			{
				return items.IndexOf(item);
			}

			public void RemoveAt(int index)
			{
				items.RemoveAt(index);
			}

			public MacroItem this[int index]
			{
				get
				{
					return items[index];
				}
			}

			public MacroItem this[string name]
			{
				get
				{
					foreach (MacroItem item in items)
					{
						// Linear scan with ordinal equality, independent of the sort order; null
						// when the name is absent, which GetArguments turns into a "not found"
						// error.
						if (item.Name == name) return item;
					}

					return null;
				}
			}

			#endregion
		}

		/// <summary>
		/// A view over the owner's items that exposes only MacroVariable instances.
		/// </summary>
		public class MacroVariableCollection : ICollection<MacroVariable>
		{
			#region Private Fields

			private Macro macro;

			#endregion

			#region Constructors

			internal MacroVariableCollection(Macro macro)
			{
				if (macro == null) throw new ArgumentNullException("macro");

				this.macro = macro;
			}

			#endregion

			#region Public Methods

			public void Add(MacroVariable item)
			{
				// Goes into the shared list, so it is sorted in and rejected if any variable or
				// function already uses the name.
				macro.items.Add(item);
			}

			public void Clear()
			{
				// Walks backwards so RemoveAt never shifts an entry not yet visited; functions
				// stay in place.
				for (int i = macro.items.Count - 1; i >= 0; i--)
				{
					if (macro.items[i] is MacroVariable) macro.items.RemoveAt(i);
				}
			}

			public bool Contains(MacroVariable item)
			{
				return macro.items.Contains(item);
			}

			public void CopyTo(MacroVariable[] array, int arrayIndex)
			{
				if (array == null) throw new ArgumentNullException("array");
				if (arrayIndex < 0) throw new ArgumentException("Array index is less than zero", "arrayIndex");

				foreach (MacroItem item in macro.items)
				{
					if (item is MacroVariable)
					{
						// Throws once the array is full; entries copied before that stay written.
						if (arrayIndex == array.Length) throw new ArgumentException("Array index plus number of items is greater than length of the array");

						array[arrayIndex++] = (MacroVariable)item;
					}
				}
			}

			public int Count
			{
				get
				{
					int count = 0;
					foreach (MacroItem item in macro.items)
					{
						// Each read scans the whole shared list.
						if (item is MacroVariable) count++;
					}

					return count;
				}
			}

			bool ICollection<MacroVariable>.IsReadOnly
			{
				get
				{
					return false;
				}
			}

			public bool Remove(MacroVariable item)
			{
				return macro.items.Remove(item);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public IEnumerator<MacroVariable> GetEnumerator()
			{
				// Wraps the shared list's enumerator, so changing the items during enumeration
				// fails the same way it does for List<T>.
				return new MacroVariableCollectionEnumerator(macro.items.GetEnumerator());
			}

			#endregion

			#region Public Properties

			public MacroVariable this[string name]
			{
				get
				{
					foreach (MacroItem item in macro.items)
					{
						if (item is MacroVariable && item.Name == name) return (MacroVariable)item;
					}

					return null;
				}
			}

			#endregion

			#region Inner Classes

			private class MacroVariableCollectionEnumerator : IEnumerator<MacroVariable>
			{
				#region Private Fields

				private IEnumerator<MacroItem> enumerator;

				#endregion

				#region Constructors

				public MacroVariableCollectionEnumerator(IEnumerator<MacroItem> enumerator)
				{
					if (enumerator == null) throw new ArgumentNullException("enumerator");

					this.enumerator = enumerator;
				}

				#endregion

				#region IEnumerator<MacroVariable> Members

				object IEnumerator.Current
				{
					get
					{
						return Current;
					}
				}

				public bool MoveNext()
				{
					// Advances past non-variables until a variable is current or the list ends.
					while (true)
					{
						if (!enumerator.MoveNext())
						{
							return false;
						}
						else if (enumerator.Current is MacroVariable)
						{
							return true;
						}
					}
				}

				public void Reset()
				{
					enumerator.Reset();
				}

				public MacroVariable Current
				{
					get
					{
						return (MacroVariable)enumerator.Current;
					}
				}

				#endregion

				#region IDisposable Members

				public void Dispose()
				{
				}

				#endregion
			}

			#endregion
		}

		/// <summary>
		/// The same filtered view as the variables collection, for MacroFunction instances.
		/// </summary>
		public class MacroFunctionCollection : ICollection<MacroFunction>
		{
			#region Private Fields

			private Macro macro;

			#endregion

			#region Constructors

			internal MacroFunctionCollection(Macro macro)
			{
				if (macro == null) throw new ArgumentNullException("macro");

				this.macro = macro;
			}

			#endregion

			#region Public Methods

			public void Add(MacroFunction item)
			{
				macro.items.Add(item);
			}

			public void Clear()
			{
				// Walks backwards so removals do not shift unvisited entries; variables stay in
				// place.
				for (int i = macro.items.Count - 1; i >= 0; i--)
				{
					if (macro.items[i] is MacroFunction) macro.items.RemoveAt(i);
				}
			}

			public bool Contains(MacroFunction item)
			{
				return macro.items.Contains(item);
			}

			public void CopyTo(MacroFunction[] array, int arrayIndex)
			{
				if (array == null) throw new ArgumentNullException("array");
				if (arrayIndex < 0) throw new ArgumentException("Array index is less than zero", "arrayIndex");

				foreach (MacroItem item in macro.items)
				{
					if (item is MacroFunction)
					{
						if (arrayIndex == array.Length) throw new ArgumentException("Array index plus number of items is greater than length of the array");

						array[arrayIndex++] = (MacroFunction)item;
					}
				}
			}

			public int Count
			{
				get
				{
					int count = 0;
					foreach (MacroItem item in macro.items)
					{
						if (item is MacroFunction) count++;
					}

					return count;
				}
			}

			bool ICollection<MacroFunction>.IsReadOnly
			{
				get
				{
					return false;
				}
			}

			public bool Remove(MacroFunction item)
			{
				return macro.items.Remove(item);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public IEnumerator<MacroFunction> GetEnumerator()
			{
				return new MacroFunctionCollectionEnumerator(macro.items.GetEnumerator());
			}

			#endregion

			#region Public Properties

			public MacroFunction this[string name]
			{
				get
				{
					foreach (MacroItem item in macro.items)
					{
						if (item is MacroFunction && item.Name == name) return (MacroFunction)item;
					}

					return null;
				}
			}

			#endregion

			#region Inner Classes

			private class MacroFunctionCollectionEnumerator : IEnumerator<MacroFunction>
			{
				#region Private Fields

				private IEnumerator<MacroItem> enumerator;

				#endregion

				#region Constructors

				public MacroFunctionCollectionEnumerator(IEnumerator<MacroItem> enumerator)
				{
					if (enumerator == null) throw new ArgumentNullException("enumerator");

					this.enumerator = enumerator;
				}

				#endregion

				#region IEnumerator<MacroFunction> Members

				object IEnumerator.Current
				{
					get
					{
						return Current;
					}
				}

				public bool MoveNext()
				{
					// Advances past non-functions until a function is current or the list ends.
					while (true)
					{
						if (!enumerator.MoveNext())
						{
							return false;
						}
						else if (enumerator.Current is MacroFunction)
						{
							return true;
						}
					}
				}

				public void Reset()
				{
					enumerator.Reset();
				}

				public MacroFunction Current
				{
					get
					{
						return (MacroFunction)enumerator.Current;
					}
				}

				#endregion

				#region IDisposable Members

				public void Dispose()
				{
				}

				#endregion
			}

			#endregion
		}

		/// <summary>
		/// GetArguments states: Uninitialized until '(', Waiting for an argument to start, InName,
		/// InNumber, InString or InChar while reading one, WaitingSeparator for ',' or ')', and
		/// Finished after ')'.
		/// </summary>
		private enum MacroStatus
		{
			Uninitialized,
			Waiting,
			WaitingSeparator,
			InName,
			InNumber,
			InString,
			InChar,
			Finished
		}

		#endregion
	}
}
