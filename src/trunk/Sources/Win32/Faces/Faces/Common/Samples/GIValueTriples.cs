/*
 * Plain value types that pair an int Value with genuine and impostor figures, as counts in one and
 * as probabilities in the other.
 */
namespace Neurotec.Samples
{
	#region Data Types

	public struct GICountValueTriple
	{
		public int GenuineCount;
		public int ImpostorCount;
		public int Value;

		public GICountValueTriple(int genuineCount, int impostorCount, int value)
		{
			GenuineCount = genuineCount;
			ImpostorCount = impostorCount;
			Value = value;
		}
	}

	/// <summary>
	/// Same shape as GICountValueTriple, with doubles in place of the two counts.
	/// </summary>
	public struct GIProbabilityValueTriple
	{
		public double GenuineProbability;
		public double ImpostorProbability;
		public int Value;

		public GIProbabilityValueTriple(double genuineProbability, double impostorProbability, int value)
		{
			GenuineProbability = genuineProbability;
			ImpostorProbability = impostorProbability;
			Value = value;
		}
	}

	#endregion
}
