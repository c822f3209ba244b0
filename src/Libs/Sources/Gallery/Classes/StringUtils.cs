/*
 * String-slicing helpers where the sign of a count or index picks the direction: positive works
 * from the start, negative from the end or as an amount to drop. GetNumber and RemoveNumber share
 * one scan for the nth run of consecutive digits, forward for a positive index and backward for a
 * negative one. Every method returns null for a null string.
 */
using System;

namespace Neurotec.Samples
{
	public static class StringUtils
	{
		public static string GetLeft(string str, int count)
		{
			if (str == null)
				return null;

			int length = str.Length;
			// Clamps the count to the string length with its sign kept, so GetLeft("abc", 10)
			// gives "abc" instead of throwing.
			if (Math.Abs(count) > length)
				count = Math.Sign(count) * length;

			// A negative count drops that many leading characters: "abcdef" with -2 gives "cdef",
			// with 2 gives "ab".
			return (count >= 0) ? str.Substring(0, count) : str.Substring(-count);
		}

		public static string GetRight(string str, int count)
		{
			if (str == null)
				return null;

			int length = str.Length;
			if (Math.Abs(count) > length)
				count = Math.Sign(count) * length;

			// Mirror of GetLeft: "abcdef" with 2 gives "ef", and with -2 drops the last two to
			// give "abcd".
			return (count >= 0) ? str.Substring(length - count) : str.Substring(0, length + count);
		}

		public static string GetCenter(string str, int index, int count)
		{
			if (str == null)
				return null;

			// index is 1-based. if index is negative, it means from end of string.
			int length = str.Length;
			// An index of zero returns the whole string, whatever the count.
			if (index == 0)
			{
				return str;
			}
			else if (index < 0)
			{
				// Counts back from the end: length 6 and index -2 give zero-based start 4; an
				// index beyond the start clamps to 0.
				index = length + index;
				if (index < 0)
					index = 0;
			}
			else
			{
				--index;
				if (index > length)
					index = length;
			}

			// A negative count removes characters instead: "abcdef" with index 2 and count -2
			// keeps "a" and "def", giving "adef".
			return (count >= 0) ? str.Substring(index, Math.Min(count, length - index)) : str.Substring(0, index) + str.Substring(Math.Min(index - count, length));
		}

		public static string GetNumber(string str, int index)
		{
			if (str == null)
				return null;

			int length = str.Length;

			if (index > 0)
			{
				// Runs to past the end so a digit run that ends the string is closed by the i >=
				// length branch; "ab12cd345" with index 2 gives "345".
				for (int i = 0, start = -1; i <= length + 1; i++)
				{
					if (i < length && char.IsDigit(str[i]))
					{
						if (start == -1)
							start = i;
					}
					else if (start != -1)
					{
						if (0 == --index)
							return str.Substring(start, i - start);
						start = -1;
					}
				}
			}
			else if (index < 0)
			{
				// Walks back to -1 so a run at the very start is still closed; "ab12cd345" with
				// index -2 gives "12".
				for (int i = length - 1, end = -1; i >= -1; i--)
				{
					if (i >= 0 && char.IsDigit(str[i]))
					{
						if (end == -1)
							end = i;
					}
					else if (end != -1)
					{
						if (0 == ++index)
							return str.Substring(i + 1, end - i);
						end = -1;
					}
				}
			}

			// Index zero, or fewer digit runs than asked for, yields an empty string.
			return string.Empty;
		}

		public static string RemoveNumber(string str, int index)
		{
			if (str == null)
				return null;

			int length = str.Length;

			if (index > 0)
			{
				for (int i = 0, start = -1; i <= length + 1; i++)
				{
					if (i < length && char.IsDigit(str[i]))
					{
						if (start == -1)
							start = i;
					}
					else if (start != -1)
					{
						if (0 == --index)
							return str.Substring(0, start) + str.Substring(i);
						start = -1;
					}
				}
			}
			else if (index < 0)
			{
				for (int i = length - 1, end = -1; i >= -1; i--)
				{
					if (i >= 0 && char.IsDigit(str[i]))
					{
						if (end == -1)
							end = i;
					}
					else if (end != -1)
					{
						if (0 == ++index)
							return str.Substring(0, i + 1) + str.Substring(end + 1);
						end = -1;
					}
				}
			}

			// No matching digit run leaves the string unchanged.
			return str;
		}
	}
}
