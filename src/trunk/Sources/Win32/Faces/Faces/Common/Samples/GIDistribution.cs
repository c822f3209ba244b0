/*
 * Turns a pair of score distributions, genuine and impostor, into error counts and rates at
 * integer threshold values. Each count (Fac, Frc, Trc, Tac) is one comparison query on one
 * distribution, and the polarity flag picks which comparison is used. The rate methods scale those
 * counts through the same distribution's CountToProbability. The threshold searches walk the
 * integer range one step at a time looking for a sign change, and the EER and weighted-error
 * methods build on them. The plot methods walk the same ranges but emit only the points where a
 * value changes, plus the two ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Neurotec.Samples
{
	public class GIDistribution
	{
		/// <summary>
		/// Flips the comparison used by every count method and the direction of every scan; set
		/// once in the constructor and never reassigned.
		/// </summary>
		private bool reversePolarity;
		private Distribution genuines;
		private Distribution impostors;

		public GIDistribution(Distribution genuineDistribution, Distribution impostorDistribution, bool reversePolarity)
		{
			if (genuineDistribution == null) throw new ArgumentNullException("genuineDistribution");
			if (impostorDistribution == null) throw new ArgumentNullException("impostorDistribution");
			this.genuines = genuineDistribution;
			this.impostors = impostorDistribution;
			this.reversePolarity = reversePolarity;
		}

		/// <summary>
		/// Builds both distributions from raw item lists, each paired with its own minimum
		/// argument, then defers to the null-checking constructor.
		/// </summary>
		public GIDistribution(IList<int> genuineItems, int genuinesMin, IList<int> impostorsItems, int impostorsMin, bool reversePolarity)
			: this(new Distribution(genuineItems, genuinesMin), new Distribution(impostorsItems, impostorsMin), reversePolarity)
		{
		}

		public bool ReversePolarity
		{
			get { return reversePolarity; }
		}

		public Distribution Genuines
		{
			get { return this.genuines; }
		}

		public Distribution Impostors
		{
			get { return this.impostors; }
		}

		public int ValueCount
		{
			get { return this.genuines.ValueCount + this.impostors.ValueCount; }
		}

		/// <summary>
		/// CommonMin and CommonMax bound the overlap of the two ranges; CommonMin greater than
		/// CommonMax means they do not overlap, a case the search and plot methods handle
		/// separately.
		/// </summary>
		public int CommonMin
		{
			get { return Math.Max(this.genuines.Min, this.impostors.Min); }
		}

		public int CommonMax
		{
			get { return Math.Min(this.genuines.Max, this.impostors.Max); }
		}

		/// <summary>
		/// True when either side is empty, not only when both are.
		/// </summary>
		public bool IsEmpty
		{
			get { return this.genuines.IsEmpty || this.impostors.IsEmpty; }
		}

		/// <summary>
		/// Fac and Trc query the impostors with opposite comparisons, and Frc and Tac do the same
		/// on the genuines; the Trc and Tac plot methods rely on this by subtracting from
		/// ValueCount.
		/// </summary>
		public int GetFac(int value)
		{
			return this.reversePolarity ? this.impostors.GetLTECount(value) : this.impostors.GetGTECount(value);
		}

		public int GetFrc(int value)
		{
			return this.reversePolarity ? this.genuines.GetGTCount(value) : this.genuines.GetLTCount(value);
		}

		public int GetTrc(int value)
		{
			return this.reversePolarity ? this.impostors.GetGTCount(value) : this.impostors.GetLTCount(value);
		}

		public int GetTac(int value)
		{
			return this.reversePolarity ? this.genuines.GetLTECount(value) : this.genuines.GetGTECount(value);
		}

		/// <summary>
		/// Each rate is its count converted by the distribution the count came from.
		/// </summary>
		public double GetFar(int value)
		{
			return this.impostors.CountToProbability(this.GetFac(value));
		}

		public double GetFrr(int value)
		{
			return this.genuines.CountToProbability(this.GetFrc(value));
		}

		public double GetTrr(int value)
		{
			return this.impostors.CountToProbability(this.GetTrc(value));
		}

		public double GetTar(int value)
		{
			return this.genuines.CountToProbability(this.GetTac(value));
		}

		/// <summary>
		/// Rate arguments are fractions from 0 to 1 inclusive, not percentages.
		/// </summary>
		private static void CheckPercent(double value)
		{
			if (value < 0 | value > 1) throw new ArgumentOutOfRangeException("value", "value is less than zero or greater than one");
		}

		#region Get x (far, frr)

		/// <summary>
		/// Walks the impostor range one step at a time, upward from Min or downward from Max when
		/// polarity is reversed, tracking f = far - GetFar(value) until f changes sign or reaches
		/// zero between two neighbouring values.
		/// </summary>
		public int GetValueAtFar(double far)
		{
			CheckPercent(far);
			int min = this.impostors.Min;
			int max = this.impostors.Max;
			int startValue, endValue, stepValue;
			if (this.reversePolarity)
			{
				startValue = max;
				endValue = min - 1;
				stepValue = -1;
			}
			else
			{
				startValue = min;
				endValue = max + 1;
				stepValue = 1;
			}
			double a0 = this.GetFar(startValue);
			double f0 = far - a0;
			int value = startValue + stepValue;
			while (value != endValue)
			{
				double a1 = this.GetFar(value);
				double f1 = far - a1;
				if (f0 * f1 <= 0)
				{
					// If the previous value matched exactly, it is returned; otherwise the current
					// one is, since the return subtracts a step. With FAR 0.5, 0.2, 0.0 at 10, 11,
					// 12 and far 0.1, f runs -0.4, -0.1, 0.1, so 12 is returned; with far 0.2, f
					// is 0 at 11 and 11 is returned.
					if (f0 != 0) value += stepValue;
					break;
				}
				a0 = a1;
				f0 = f1;
				value += stepValue;
			}
			// With no crossing the loop stops at endValue, so the last value of the range is
			// returned.
			return value - stepValue;
		}

		/// <summary>
		/// Same sign-change search on the genuine side with GetFrr, but it scans from the opposite
		/// end: from Max downward under normal polarity.
		/// </summary>
		public int GetValueAtFrr(double frr)
		{
			CheckPercent(frr);
			int min = this.genuines.Min;
			int max = this.genuines.Max;
			int startValue, endValue, stepValue;
			if (this.reversePolarity)
			{
				startValue = min;
				endValue = max + 1;
				stepValue = 1;
			}
			else
			{
				startValue = max;
				endValue = min - 1;
				stepValue = -1;
			}
			double a0 = this.GetFrr(startValue);
			double f0 = frr - a0;
			int value = startValue + stepValue;
			while (value != endValue)
			{
				double a1 = this.GetFrr(value);
				double f1 = frr - a1;
				if (f0 * f1 <= 0)
				{
					if (f0 != 0) value += stepValue;
					break;
				}
				a0 = a1;
				f0 = f1;
				value += stepValue;
			}
			return value - stepValue;
		}

		/// <summary>
		/// Treats TRR as 1 - FAR at the same value, so the FAR search is reused.
		/// </summary>
		public double GetValueAtTrr(double trr)
		{
			return this.GetValueAtFar(1 - trr);
		}

		public double GetValueAtTar(double tar)
		{
			return this.GetValueAtFrr(1 - tar);
		}

		#endregion

		#region Get y (trr, tar)

		/// <summary>
		/// Each method maps a rate to a threshold with one of the searches and reads the other rate
		/// there; the true-rate variants go through 1 - x.
		/// </summary>
		public double GetFarAtFrr(double frr)
		{
			return this.GetFar(this.GetValueAtFrr(frr));
		}

		public double GetFrrAtFar(double far)
		{
			return this.GetFrr(this.GetValueAtFar(far));
		}

		public double GetFarAtTar(double tar)
		{
			return this.GetFarAtFrr(1 - tar);
		}

		public double GetTarAtFar(double far)
		{
			return 1 - this.GetFrrAtFar(far);
		}

		public double GetTrrAtFrr(double frr)
		{
			return 1 - this.GetFarAtFrr(frr);
		}

		public double GetFrrAtTrr(double trr)
		{
			return this.GetFrrAtFar(1 - trr);
		}

		public double GetTrrAtTar(double tar)
		{
			return 1 - this.GetFarAtFrr(1 - tar);
		}

		public double GetTarAtTrr(double trr)
		{
			return 1 - this.GetFrrAtFar(1 - trr);
		}

		#endregion

		#region Get x (farFrrRatio)

		public double GetFarFrrRatio(int value)
		{
			// Double division: an FRR of zero gives Infinity, or NaN when FAR is zero too.
			return this.GetFar(value) / this.GetFrr(value);
		}

		/// <summary>
		/// Finds the first value, in scan order over the overlap of the two ranges, where FAR/FRR
		/// falls to or below the target.
		/// </summary>
		public int GetValueAtFarFrrRatio(double farFrrRatio)
		{
			if (this.IsEmpty) return 0;
			if (this.genuines.IsEmpty) return this.reversePolarity ? this.impostors.Max : this.impostors.Min;
			if (this.impostors.IsEmpty) return this.reversePolarity ? this.genuines.Max : this.genuines.Min;

			int min = this.CommonMin;
			int max = this.CommonMax;
			// The ranges do not overlap, so the midpoint of the gap is returned. Under normal
			// polarity the extra 1 rounds it up: CommonMin 7 and CommonMax 4 give 12 / 2 = 6,
			// while reversed polarity gives 11 / 2 = 5.
			if (min > max) return (min + max + (this.reversePolarity ? 0 : 1)) / 2;

			int startValue, endValue, stepValue;
			if (this.reversePolarity)
			{
				startValue = max;
				endValue = min - 1;
				stepValue = -1;
			}
			else
			{
				startValue = min;
				endValue = max + 1;
				stepValue = 1;
			}

			double a0 = this.GetFar(startValue);
			double r0 = this.GetFrr(startValue);
			// Where FRR is zero the ratio is Infinity and f is -Infinity, which keeps its sign in
			// the product test. If both rates are zero the ratio is NaN, and any comparison with
			// NaN is false, so that step never counts as a crossing.
			double f0 = farFrrRatio - a0 / r0;
			int value = startValue + stepValue;
			while (value != endValue)
			{
				double a1 = this.GetFar(value);
				double r1 = this.GetFrr(value);
				double f1 = farFrrRatio - a1 / r1;
				if (f0 * f1 <= 0)
				{
					// Same return rule as GetValueAtFar: the exact match, or else the current
					// value.
					if (f0 != 0) value += stepValue;
					break;
				}
				a0 = a1;
				r0 = r1;
				f0 = f1;
				value += stepValue;
			}
			return value - stepValue;
		}

		#endregion

		#region Get y (ratio, eer, wer)

		/// <summary>
		/// Value at equal error rate
		/// </summary>
		public int GetValueAtEer()
		{
			// A ratio of 1 is where FAR equals FRR.
			return this.GetValueAtFarFrrRatio(1);
		}

		/// <summary>
		/// Equal error rate
		/// </summary>
		public double GetEer()
		{
			int value = this.GetValueAtEer();
			// Integer thresholds rarely make the two rates exactly equal, so their mean at the
			// chosen value is taken.
			return (this.GetFar(value) + this.GetFrr(value)) / 2;
		}

		/// <summary>
		/// Weighted error rate
		/// </summary>
		public double GetWer(int value)
		{
			double frr = this.GetFrr(value);
			double far = this.GetFar(value);
			// Each rate is weighted by its own share: FRR 0.3 and FAR 0.1 give (0.09 + 0.01) / 0.4
			// = 0.25. If both are zero the result is 0/0, which is NaN.
			return (frr * frr + far * far) / (frr + far);
		}

		public double GetWer(int value, double farFrrRatio)
		{
			double frr = this.GetFrr(value);
			double far = this.GetFar(value);
			// A ratio of 1 gives the plain mean; a ratio of 2 with FRR 0.3 and FAR 0.1 gives (0.3
			// + 0.2) / 3, about 0.167.
			return (frr + farFrrRatio * far) / (1 + farFrrRatio);
		}

		public double GetWer(int value, GIDistribution priorGIDistribution)
		{
			if (priorGIDistribution == null) throw new ArgumentNullException("priorGIDistribution");
			// The weight is the other distribution's FAR/FRR at the same value.
			return this.GetWer(value, priorGIDistribution.GetFarFrrRatio(value));
		}

		public double GetWerForRatio(double farFrrRatio)
		{
			// At the threshold found, FAR is taken as ratio times FRR; putting that into (frr +
			// r·far) / (1 + r) gives frr·(1 + r²) / (1 + r).
			return this.GetFrr(this.GetValueAtFarFrrRatio(farFrrRatio)) * (1 + farFrrRatio * farFrrRatio) / (1 + farFrrRatio);
		}

		#endregion

		#region Plots

		/// <summary>
		/// Yields the Fac step curve in scan order, keeping the first and last points and the
		/// points on both sides of each change.
		/// </summary>
		public IEnumerable<CountValuePair> GetFacPoints()
		{
			if (impostors.IsEmpty) yield break;
			int min = impostors.Min;
			int max = impostors.Max;
			int startValue, endValue, stepValue;
			if (reversePolarity)
			{
				startValue = max;
				endValue = min - 1;
				stepValue = -1;
			}
			else
			{
				startValue = min;
				endValue = max + 1;
				stepValue = 1;
			}

			int lastCount = 0;
			bool isFirst = false;
			// The stop condition is one step past endValue, so endValue itself, one beyond the
			// data range, is also visited.
			for (int value = startValue; value != endValue + stepValue; value += stepValue)
			{
				int count = GetFac(value);
				if (value == startValue || value == endValue || count != lastCount)
				{
					// isFirst is true when the previous value was skipped as unchanged; the last
					// point of that run is emitted first so the plot keeps a square corner. Counts
					// 4, 4, 4, 2, 2, 0 at values 1 to 6 yield (4,1), (4,3), (2,4), (2,5), (0,6).
					if (isFirst)
					{
						yield return new CountValuePair(lastCount, value - stepValue);
					}
					yield return new CountValuePair(count, value);
					isFirst = false;
				}
				else
				{
					isFirst = true;
				}
				lastCount = count;
			}
		}

		/// <summary>
		/// Same walk as GetFacPoints, over the genuine range with GetFrc.
		/// </summary>
		public IEnumerable<CountValuePair> GetFrcPoints()
		{
			if (genuines.IsEmpty) yield break;
			int min = genuines.Min;
			int max = genuines.Max;
			int startValue, endValue, stepValue;
			if (reversePolarity)
			{
				startValue = max;
				endValue = min - 1;
				stepValue = -1;
			}
			else
			{
				startValue = min;
				endValue = max + 1;
				stepValue = 1;

			}
			int lastCount = 0;
			bool isFirst = false;
			for (int value = startValue; value != endValue + stepValue; value += stepValue)
			{
				int count = GetFrc(value);
				if (value == startValue || value == endValue || count != lastCount)
				{
					if (isFirst)
					{
						yield return new CountValuePair(lastCount, value - stepValue);
					}
					yield return new CountValuePair(count, value);
					isFirst = false;
				}
				else
				{
					isFirst = true;
				}
				lastCount = count;
			}
		}

		/// <summary>
		/// Turns each Fac point into its complement within the impostor total at the same value, so
		/// no second walk is needed.
		/// </summary>
		public IEnumerable<CountValuePair> GetTrcPoints()
		{
			int last = impostors.ValueCount;
			foreach (CountValuePair point in GetFacPoints())
			{
				yield return new CountValuePair(last - point.Count, point.Value);
			}
		}

		public IEnumerable<CountValuePair> GetTacPoints()
		{
			int last = genuines.ValueCount;
			foreach (CountValuePair point in GetFrcPoints())
			{
				yield return new CountValuePair(last - point.Count, point.Value);
			}
		}

		public IEnumerable<ProbabilityValuePair> GetFarPoints()
		{
			// last is a double so the division is floating-point; with an int it would truncate.
			double last = impostors.ValueCount;
			foreach (CountValuePair point in GetFacPoints())
			{
				yield return new ProbabilityValuePair(point.Count / last, point.Value);
			}
		}

		public IEnumerable<ProbabilityValuePair> GetFrrPoints()
		{
			double last = genuines.ValueCount;
			foreach (CountValuePair point in GetFrcPoints())
			{
				yield return new ProbabilityValuePair(point.Count / last, point.Value);
			}
		}

		public IEnumerable<ProbabilityValuePair> GetTrrPoints()
		{
			double last = impostors.ValueCount;
			foreach (CountValuePair point in GetTrcPoints())
			{
				yield return new ProbabilityValuePair(point.Count / last, point.Value);
			}
		}

		public IEnumerable<ProbabilityValuePair> GetTarPoints()
		{
			double last = genuines.ValueCount;
			foreach (CountValuePair point in GetTacPoints())
			{
				yield return new ProbabilityValuePair(point.Count / last, point.Value);
			}
		}

		/// <summary>
		/// Yields GetWer at each value of the common range plus one past each end, collapsed the
		/// same way as GetFacPoints.
		/// </summary>
		public IEnumerable<ProbabilityValuePair> GetWerPoints()
		{
			if (IsEmpty) yield break;

			int min = CommonMin;
			int max = CommonMax;
			// When the ranges do not overlap, only three points are yielded: the thresholds for
			// FAR zero, for EER and for FRR zero.
			if (max < min)
			{
				int value0 = this.GetValueAtFar(0);
				int value1 = this.GetValueAtEer();
				int value2 = this.GetValueAtFrr(0);
				yield return new ProbabilityValuePair(this.GetWer(value0), value0);
				yield return new ProbabilityValuePair(this.GetWer(value1), value1);
				yield return new ProbabilityValuePair(this.GetWer(value2), value2);
				yield break;
			}

			int startValue, endValue, stepValue;
			if (reversePolarity)
			{
				startValue = max;
				endValue = min - 1;
				stepValue = -1;
			}
			else
			{
				startValue = min;
				endValue = max + 1;
				stepValue = 1;
			}
			double lastWer = 0;
			bool isFirst = false;
			for (int value = startValue; value != endValue + stepValue; value += stepValue)
			{
				double wer = this.GetWer(value);
				if (value == startValue || value == endValue || wer != lastWer)
				{
					if (isFirst)
					{
						yield return new ProbabilityValuePair(lastWer, value - stepValue);
					}
					yield return new ProbabilityValuePair(wer, value);
					isFirst = false;
				}
				else
				{
					isFirst = true;
				}
				lastWer = wer;
			}
		}

		public IEnumerable<ProbabilityValuePair> GetWerPoints(GIDistribution priorGIDistribution)
		{
			// In an iterator this null check runs only when enumeration starts, not at the call.
			if (priorGIDistribution == null) throw new ArgumentNullException("priorGIDistribution");
			if (IsEmpty) yield break;

			int min = CommonMin;
			int max = CommonMax;
			if (max < min)
			{
				int value0 = this.GetValueAtFar(0);
				int value1 = this.GetValueAtEer();
				int value2 = this.GetValueAtFrr(0);
				yield return new ProbabilityValuePair(this.GetWer(value0), value0);
				yield return new ProbabilityValuePair(this.GetWer(value1), value1);
				yield return new ProbabilityValuePair(this.GetWer(value2), value2);
				yield break;
			}

			int startValue, endValue, stepValue;
			if (reversePolarity)
			{
				startValue = max;
				endValue = min - 1;
				stepValue = -1;
			}
			else
			{
				startValue = min;
				endValue = max + 1;
				stepValue = 1;
			}
			double lastWer = 0;
			bool isFirst = false;
			for (int value = startValue; value != endValue + stepValue; value += stepValue)
			{
				// The weight is the prior distribution's FAR/FRR at each value.
				double wer = this.GetWer(value, priorGIDistribution.GetFarFrrRatio(value));
				if (value == startValue || value == endValue || wer != lastWer)
				{
					if (isFirst)
					{
						yield return new ProbabilityValuePair(lastWer, value - stepValue);
					}
					yield return new ProbabilityValuePair(wer, value);
					isFirst = false;
				}
				else
				{
					isFirst = true;
				}
				lastWer = wer;
			}
		}

		/// <summary>
		/// Walks both counts together and emits a point when either one changes; each triple puts
		/// the genuine (Frc) count first and the impostor (Fac) count second.
		/// </summary>
		public IEnumerable<GICountValueTriple> GetFacAgainstFrcPoints()
		{
			if (IsEmpty) yield break;
			int min = CommonMin;
			int max = CommonMax;
			if (max < min)
			{
				int value0 = this.GetValueAtFar(0);
				int value1 = this.GetValueAtEer();
				int value2 = this.GetValueAtFrr(0);
				yield return new GICountValueTriple(GetFrc(value0), GetFac(value0), value0);
				yield return new GICountValueTriple(GetFrc(value1), GetFac(value1), value1);
				yield return new GICountValueTriple(GetFrc(value2), GetFac(value2), value2);
				yield break;
			}
			int startValue, endValue, stepValue;
			if (reversePolarity)
			{
				startValue = max;
				endValue = min - 1;
				stepValue = -1;
			}
			else
			{
				startValue = min;
				endValue = max + 1;
				stepValue = 1;
			}
			int lastFac = 0;
			int lastFrc = 0;
			bool isFirst = false;
			for (int value = startValue; value != endValue + stepValue; value += stepValue)
			{
				int fac = GetFac(value);
				int frc = GetFrc(value);
				if (value == startValue || value == endValue || fac != lastFac || frc != lastFrc)
				{
					if (isFirst)
					{
						yield return new GICountValueTriple(lastFrc, lastFac, value - stepValue);
					}
					yield return new GICountValueTriple(frc, fac, value);
					isFirst = false;
				}
				else
				{
					isFirst = true;
				}
				lastFac = fac;
				lastFrc = frc;
			}
		}

		/// <summary>
		/// Replaces the genuine count with its complement from the genuine total; the impostor
		/// count and value stay unchanged.
		/// </summary>
		public IEnumerable<GICountValueTriple> GetFacAgainstTacPoints()
		{
			int value = genuines.ValueCount;
			foreach (GICountValueTriple point in GetFacAgainstFrcPoints())
			{
				yield return new GICountValueTriple(value - point.GenuineCount, point.ImpostorCount, point.Value);
			}
		}

		public IEnumerable<GICountValueTriple> GetTrcAgainstFrcPoints()
		{
			int value = impostors.ValueCount;
			foreach (GICountValueTriple point in GetFacAgainstFrcPoints())
			{
				yield return new GICountValueTriple(point.GenuineCount, value - point.ImpostorCount, point.Value);
			}
		}

		public IEnumerable<GICountValueTriple> GetTrcAgainstTacPoints()
		{
			int genuinesValue = genuines.ValueCount;
			int impostorsValue = impostors.ValueCount;
			foreach (GICountValueTriple point in GetFacAgainstFrcPoints())
			{
				// Both counts are complemented from their own totals.
				yield return new GICountValueTriple(genuinesValue - point.GenuineCount, impostorsValue - point.ImpostorCount, point.Value);
			}
		}

		public IEnumerable<GIProbabilityValueTriple> GetFarAgainstFrrPoints()
		{
			foreach (GICountValueTriple point in GetFacAgainstFrcPoints())
			{
				// The casts to double make each count a fraction of its own distribution's total.
				yield return new GIProbabilityValueTriple((double)point.GenuineCount / genuines.ValueCount, (double)point.ImpostorCount / impostors.ValueCount, point.Value);
			}
		}

		public IEnumerable<GIProbabilityValueTriple> GetFarAgainstTarPoints()
		{
			foreach (GICountValueTriple point in GetFacAgainstTacPoints())
			{
				yield return new GIProbabilityValueTriple((double)point.GenuineCount / genuines.ValueCount, (double)point.ImpostorCount / impostors.ValueCount, point.Value);
			}
		}

		public IEnumerable<GIProbabilityValueTriple> GetTrrAgainstFrrPoints()
		{
			foreach (GICountValueTriple point in GetTrcAgainstFrcPoints())
			{
				yield return new GIProbabilityValueTriple((double)point.GenuineCount / genuines.ValueCount, (double)point.ImpostorCount / impostors.ValueCount, point.Value);
			}
		}

		public IEnumerable<GIProbabilityValueTriple> GetTrrAgainstTarPoints()
		{
			foreach (GICountValueTriple point in GetTrcAgainstTacPoints())
			{
				yield return new GIProbabilityValueTriple((double)point.GenuineCount / genuines.ValueCount, (double)point.ImpostorCount / impostors.ValueCount, point.Value);
			}
		}

		#endregion
	}
}
