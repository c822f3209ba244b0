/*
 * Holds a histogram of integer scores in which the count at index i belongs to score min + i. The
 * constructor copies the input list, rejects negative counts and totals them once. The comparison
 * counts build on each other: less-than sums a prefix of buckets, less-or-equal adds the exact
 * bucket, and the greater-than counts subtract one of these from the total. CountToProbability
 * divides a count by that total.
 */
using System;
using System.Collections.Generic;

namespace Neurotec.Samples
{
	#region Data Types

	public struct CountValuePair
	{
		public int Count;
		public int Value;

		public CountValuePair(int count, int value)
		{
			Count = count;
			Value = value;
		}
	}

	public struct ProbabilityValuePair
	{
		public double Probability;
		public int Value;

		public ProbabilityValuePair(double probability, int value)
		{
			Probability = probability;
			Value = value;
		}
	}

	#endregion

	/// <summary>
	/// A histogram of scores: items[i] scores of value min + i.
	/// </summary>
	public class Distribution
	{
		private int[] items;
		private int min;
		private int valueCount;

		public Distribution(IList<int> items, int min)
		{
			if (items == null) throw new ArgumentNullException("items");
			this.items = new int[items.Count];
			items.CopyTo(this.items, 0);
			this.min = min;
			foreach (int count in this.items)
			{
				if (count < 0) throw new ArgumentException("A count is less than zero", "items");
				valueCount += count;
			}
		}

		/// <summary>Number of scores in the histogram.</summary>
		public int ValueCount
		{
			get { return valueCount; }
		}

		public int Min
		{
			get { return min; }
		}

		public int Max
		{
			get { return min + items.Length - 1; }
		}

		public bool IsEmpty
		{
			get { return valueCount == 0; }
		}

		/// <summary>Number of scores less than value.</summary>
		public int GetLTCount(int value)
		{
			int count = 0;
			// The loop stops at the first bucket whose score reaches value, so a value at or below
			// min gives 0 and a value above Max gives the whole total.
			for (int i = 0; i < items.Length && min + i < value; i++) count += items[i];
			return count;
		}

		public int GetLTECount(int value)
		{
			return GetLTCount(value) + GetEQCount(value);
		}

		public int GetGTCount(int value)
		{
			return valueCount - GetLTECount(value);
		}

		public int GetGTECount(int value)
		{
			return valueCount - GetLTCount(value);
		}

		private int GetEQCount(int value)
		{
			int i = value - min;
			// With min 10 and three buckets, value 13 gives i = 3, which is outside the array, so
			// the result is 0 and not an exception.
			return i >= 0 && i < items.Length ? items[i] : 0;
		}

		public double CountToProbability(int count)
		{
			// When the histogram is empty, this divides by zero in floating point, giving NaN for
			// a count of 0 and infinity otherwise.
			return (double)count / valueCount;
		}
	}
}
