// Stand-in for the Neurotechnology SDK's Neurotec.Biometrics (not served by any registry).
// Plain replacements for the SDK's algorithms: the extractor keeps a normalised, half-size
// ridge image of the finger as its template, and the matcher correlates two such templates
// over a range of shifts. Where the SDK counts minutiae, this counts blocks holding ridges.
using System;
using Neurotec.Images;

namespace Neurotec.Biometrics
{
	public enum NfeExtractionStatus
	{
		TemplateCreated,
		TooFewMinutiae,
		QualityCheckFailed,
		MatchingFailed
	}

	public enum NFPosition
	{
		Unknown
	}

	public enum NFImpressionType
	{
		LiveScanPlain
	}

	public class NMMatchDetails
	{
	}

	public class NFRecord : IDisposable
	{
		private const int HeaderSize = 6;
		internal readonly int Width, Height;
		internal readonly sbyte[] Cells;

		internal NFRecord(int width, int height, byte g, byte quality)
		{
			Width = width;
			Height = height;
			G = g;
			Quality = quality;
			Cells = new sbyte[width * height];
		}

		/// <summary>Reads a template made by <see cref="Save"/>.</summary>
		public NFRecord(byte[] template)
			: this(template[0] | template[1] << 8, template[2] | template[3] << 8, template[4], template[5])
		{
			Buffer.BlockCopy(template, HeaderSize, Cells, 0, Cells.Length);
		}

		public byte G { get; internal set; }
		public byte Quality { get; internal set; }

		public byte[] Save()
		{
			byte[] data = new byte[HeaderSize + Cells.Length];
			data[0] = (byte)Width;
			data[1] = (byte)(Width >> 8);
			data[2] = (byte)Height;
			data[3] = (byte)(Height >> 8);
			data[4] = G;
			data[5] = Quality;
			Buffer.BlockCopy(Cells, 0, data, HeaderSize, Cells.Length);
			return data;
		}

		public object Clone()
		{
			return new NFRecord(Save());
		}

		/// <summary>
		/// Disposing does nothing in this stub; the SDK's records wrap native objects that Dispose
		/// releases.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>The best normalised correlation (0..100) of two templates over shifts of up to MaxShift cells.</summary>
		internal static int Correlate(NFRecord a, NFRecord b)
		{
			const int MaxShift = 8;
			int aCount = 0, bCount = 0;
			foreach (sbyte v in a.Cells) if (v != 0) aCount++;
			foreach (sbyte v in b.Cells) if (v != 0) bCount++;
			int minOverlap = Math.Min(aCount, bCount) * 3 / 10;
			double best = 0;
			for (int dy = -MaxShift; dy <= MaxShift; dy++)
			{
				for (int dx = -MaxShift; dx <= MaxShift; dx++)
				{
					long ab = 0, aa = 0, bb = 0;
					int overlap = 0;
					for (int y = Math.Max(0, -dy); y < a.Height && y + dy < b.Height; y++)
					{
						for (int x = Math.Max(0, -dx); x < a.Width && x + dx < b.Width; x++)
						{
							int va = a.Cells[y * a.Width + x], vb = b.Cells[(y + dy) * b.Width + x + dx];
							if (va == 0 || vb == 0) continue;
							ab += va * vb;
							aa += va * va;
							bb += vb * vb;
							overlap++;
						}
					}
					if (overlap > 0 && overlap >= minOverlap) best = Math.Max(best, ab / Math.Sqrt((double)aa * bb));
				}
			}
			return (int)Math.Round(100 * best);
		}
	}

	public class NFExtractor : IDisposable
	{
		private const int BlockSize = 16;
		private const int MinRidgeBlocks = 12;
		private const double MinBlockDeviation = 12;
		/// <summary>Score below which impressions do not count as one finger in Generalize.</summary>
		private const int GeneralizationThreshold = 40;

		public bool UseQuality { get; set; }
		/// <summary>Quality (0..255) below which a template is refused when UseQuality is on.</summary>
		public byte QualityThreshold { get; set; }

		/// <summary>
		/// Makes a template from the image and leaves the processed (binarised) image in it.
		/// </summary>
		public NFRecord Extract(NGrayscaleImage image, NFPosition position, NFImpressionType impressionType, out NfeExtractionStatus status)
		{
			// This stub ignores position and impressionType and does not store them in the record,
			// unlike the SDK, whose records carry a finger position and impression type.
			int bw = image.Width / BlockSize, bh = image.Height / BlockSize;
			NFRecord record = new NFRecord(bw * BlockSize / 2, bh * BlockSize / 2, 0, 0);
			double[] means = new double[bw * bh], deviations = new double[bw * bh];
			int ridgeBlocks = 0;
			double contrast = 0;
			for (int b = 0; b < bw * bh; b++)
			{
				int x0 = b % bw * BlockSize, y0 = b / bw * BlockSize;
				double sum = 0, sum2 = 0;
				for (int y = y0; y < y0 + BlockSize; y++)
					for (int x = x0; x < x0 + BlockSize; x++)
					{
						sum += image[x, y];
						sum2 += image[x, y] * image[x, y];
					}
				means[b] = sum / (BlockSize * BlockSize);
				deviations[b] = Math.Sqrt(Math.Max(0, sum2 / (BlockSize * BlockSize) - means[b] * means[b]));
				if (deviations[b] >= MinBlockDeviation)
				{
					ridgeBlocks++;
					contrast += Math.Min(1, deviations[b] / 64);
				}
			}

			long changes = 0, cells = 0;
			for (int y = 0; y < bh * BlockSize; y++)
			{
				for (int x = 0; x < bw * BlockSize; x++)
				{
					int b = y / BlockSize * bw + x / BlockSize;
					bool ridge = deviations[b] >= MinBlockDeviation;
					if (x % 2 == 0 && y % 2 == 0 && ridge)
					{
						double v = (means[b] - (image[x, y] + image[x + 1, y] + image[x, y + 1] + image[x + 1, y + 1]) / 4.0) / deviations[b];
						sbyte cell = (sbyte)Math.Max(-120, Math.Min(120, Math.Round(v * 40)));
						record.Cells[y / 2 * record.Width + x / 2] = cell == 0 ? (sbyte)1 : cell;
					}
					byte processed = (byte)(ridge && image[x, y] < means[b] ? 0 : 255);
					if (x > 0 && ridge && processed != image[x - 1, y]) changes++;
					if (ridge) cells++;
					image[x, y] = processed;
				}
			}
			for (int y = 0; y < image.Height; y++)
				for (int x = 0; x < image.Width; x++)
					if (x >= bw * BlockSize || y >= bh * BlockSize) image[x, y] = 255;

			if (ridgeBlocks < MinRidgeBlocks)
			{
				status = NfeExtractionStatus.TooFewMinutiae;
				return null;
			}
			byte quality = (byte)Math.Round(255 * contrast / (bw * bh));
			if (UseQuality && quality < QualityThreshold)
			{
				status = NfeExtractionStatus.QualityCheckFailed;
				return null;
			}
			status = NfeExtractionStatus.TemplateCreated;
			record.G = (byte)Math.Min(255, 500 * changes / Math.Max(1, cells));
			record.Quality = quality;
			return record;
		}

		/// <summary>
		/// Picks the impression that matches the others best; fails when it does not match all of them.
		/// </summary>
		public NFRecord Generalize(NFRecord[] templates, out NfeExtractionStatus status, out int index)
		{
			int n = templates.Length;
			int[,] scores = new int[n, n];
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
					scores[i, j] = scores[j, i] = NFRecord.Correlate(templates[i], templates[j]);
			index = 0;
			int bestSum = -1;
			for (int i = 0; i < n; i++)
			{
				int sum = 0;
				for (int j = 0; j < n; j++) sum += scores[i, j];
				if (sum > bestSum)
				{
					bestSum = sum;
					index = i;
				}
			}
			for (int j = 0; j < n; j++)
			{
				if (j != index && scores[index, j] < GeneralizationThreshold)
				{
					status = NfeExtractionStatus.MatchingFailed;
					return null;
				}
			}
			status = NfeExtractionStatus.TemplateCreated;
			return (NFRecord)templates[index].Clone();
		}

		public void Dispose()
		{
		}
	}

	public class NMatcher : IDisposable
	{
		private NFRecord probe;

		public NMatcher()
		{
			MatchingThreshold = 40;
		}

		/// <summary>Scores below this count as no match (0).</summary>
		public int MatchingThreshold { get; set; }

		private int Score(NFRecord a, byte[] b)
		{
			int score = NFRecord.Correlate(a, new NFRecord(b));
			return score < MatchingThreshold ? 0 : score;
		}

		public int Verify(byte[] template1, byte[] template2, out NMMatchDetails matchDetails)
		{
			// In this stub matchDetails always comes back as an empty object, while the SDK's
			// NMMatchDetails carries details of the match.
			matchDetails = new NMMatchDetails();
			return Score(new NFRecord(template1), template2);
		}

		public void IdentifyStart(byte[] template)
		{
			probe = new NFRecord(template);
		}

		public int IdentifyNext(byte[] template)
		{
			if (probe == null) throw new InvalidOperationException("IdentifyStart was not called");
			return Score(probe, template);
		}

		public void IdentifyEnd()
		{
			probe = null;
		}

		public void Dispose()
		{
		}
	}
}
