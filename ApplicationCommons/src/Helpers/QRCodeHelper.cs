/*
 * Maps a payload's byte length to the smallest fitting row of a fixed 40-row table, then turns
 * that row's ModuleSize into a whole-number scale for a given size. Callers pass the data to
 * GetQRResolutionDescription first. They then call GetOptimalScaleToFit on the result with the
 * available bounds, optionally adding a ceiling on the scaled width. The table is the only shared
 * state and is never modified.
 */
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalordriver.ApplicationCommons.Helpers
{
	/// <summary>
	/// One table row. Version is its number, ModuleSize is the side length divided into bounds when
	/// scaling, and BinaryCount is the largest data length the row accepts.
	/// </summary>
	public class QRResolutionDescription
	{
		public byte Version { get; set; }
		public int ModuleSize { get; set; }
		public int BinaryCount { get; set; }
	}

	public static class QRCodeHelper
	{
		/// <summary>
		/// ModuleSize rises by 4 per row, from 21 at version 1 to 177 at version 40, which is 17 +
		/// 4 × Version. BinaryCount rises strictly from row to row, so ordering by it keeps the
		/// list order, and the first match is also the smallest version.
		/// </summary>
		private static readonly List<QRResolutionDescription> QRResolutionRepository =
			new List<QRResolutionDescription>
				{
					new QRResolutionDescription {Version = 1, ModuleSize = 21, BinaryCount = 7},
					new QRResolutionDescription {Version = 2, ModuleSize = 25, BinaryCount = 14},
					new QRResolutionDescription {Version = 3, ModuleSize = 29, BinaryCount = 24},
					new QRResolutionDescription {Version = 4, ModuleSize = 33, BinaryCount = 34},
					new QRResolutionDescription {Version = 5, ModuleSize = 37, BinaryCount = 44},
					new QRResolutionDescription {Version = 6, ModuleSize = 41, BinaryCount = 58},
					new QRResolutionDescription {Version = 7, ModuleSize = 45, BinaryCount = 64},
					new QRResolutionDescription {Version = 8, ModuleSize = 49, BinaryCount = 84},
					new QRResolutionDescription {Version = 9, ModuleSize = 53, BinaryCount = 98},
					new QRResolutionDescription {Version = 10, ModuleSize = 57, BinaryCount = 119},
					new QRResolutionDescription {Version = 11, ModuleSize = 61, BinaryCount = 137},
					new QRResolutionDescription {Version = 12, ModuleSize = 65, BinaryCount = 155},
					new QRResolutionDescription {Version = 13, ModuleSize = 69, BinaryCount = 177},
					new QRResolutionDescription {Version = 14, ModuleSize = 73, BinaryCount = 194},
					new QRResolutionDescription {Version = 15, ModuleSize = 77, BinaryCount = 220},
					new QRResolutionDescription {Version = 16, ModuleSize = 81, BinaryCount = 250},
					new QRResolutionDescription {Version = 17, ModuleSize = 85, BinaryCount = 280},
					new QRResolutionDescription {Version = 18, ModuleSize = 89, BinaryCount = 310},
					new QRResolutionDescription {Version = 19, ModuleSize = 93, BinaryCount = 338},
					new QRResolutionDescription {Version = 20, ModuleSize = 97, BinaryCount = 382},
					new QRResolutionDescription {Version = 21, ModuleSize = 101, BinaryCount = 403},
					new QRResolutionDescription {Version = 22, ModuleSize = 105, BinaryCount = 439},
					new QRResolutionDescription {Version = 23, ModuleSize = 109, BinaryCount = 461},
					new QRResolutionDescription {Version = 24, ModuleSize = 113, BinaryCount = 511},
					new QRResolutionDescription {Version = 25, ModuleSize = 117, BinaryCount = 535},
					new QRResolutionDescription {Version = 26, ModuleSize = 121, BinaryCount = 593},
					new QRResolutionDescription {Version = 27, ModuleSize = 125, BinaryCount = 625},
					new QRResolutionDescription {Version = 28, ModuleSize = 129, BinaryCount = 658},
					new QRResolutionDescription {Version = 29, ModuleSize = 133, BinaryCount = 698},
					new QRResolutionDescription {Version = 30, ModuleSize = 137, BinaryCount = 742},
					new QRResolutionDescription {Version = 31, ModuleSize = 141, BinaryCount = 790},
					new QRResolutionDescription {Version = 32, ModuleSize = 145, BinaryCount = 842},
					new QRResolutionDescription {Version = 33, ModuleSize = 149, BinaryCount = 898},
					new QRResolutionDescription {Version = 34, ModuleSize = 153, BinaryCount = 958},
					new QRResolutionDescription {Version = 35, ModuleSize = 157, BinaryCount = 983},
					new QRResolutionDescription {Version = 36, ModuleSize = 161, BinaryCount = 1051},
					new QRResolutionDescription {Version = 37, ModuleSize = 165, BinaryCount = 1093},
					new QRResolutionDescription {Version = 38, ModuleSize = 169, BinaryCount = 1139},
					new QRResolutionDescription {Version = 39, ModuleSize = 173, BinaryCount = 1219},
					new QRResolutionDescription {Version = 40, ModuleSize = 177, BinaryCount = 1273}
				};

		/// <summary>
		/// The data array must not be null, because its Length is read inside the search.
		/// </summary>
		public static QRResolutionDescription GetQRResolutionDescription(byte[] data)
		{
			// Picks the smallest version whose BinaryCount holds the data length. For example,
			// 10 bytes gives version 2 (14), 7 bytes version 1 (7), and an empty array version 1.
			var qrResolutionDescription = QRResolutionRepository.OrderBy(x => x.BinaryCount).FirstOrDefault(x => x.BinaryCount >= data.Length);
			if (qrResolutionDescription == null)
			{
				// Beyond the last row nothing fits: data longer than 1273 bytes throws
				// NotSupportedException.
				throw new System.NotSupportedException();
			}

			return qrResolutionDescription;
		}

		public static int GetOptimalScaleToFit(this QRResolutionDescription source, int bounds)
		{
			// Integer division rounds down: bounds 200 with ModuleSize 25 gives 8, and bounds 210
			// also gives 8. Bounds below ModuleSize give 0, and the three-argument overload
			// returns that 0 unchanged because its loop only steps down while result is above 1.
			return bounds / source.ModuleSize;
		}

		/// <summary>
		/// Lowers the scale while the width exceeds maximumSize, never going below 1. Example:
		/// bounds 200, ModuleSize 25, maximum 150 checks 200, then 175, then 150, and returns 6.
		/// </summary>
		public static int GetOptimalScaleToFit(this QRResolutionDescription source, int bounds, int maximumSize)
		{
			var result = GetOptimalScaleToFit(source, bounds);
			// Width is recomputed after each decrement. The loop stops at 1 even if ModuleSize
			// alone exceeds maximumSize, so ModuleSize 177 with maximum 100 still returns 1, for a
			// width of 177.
			for (var width = result * source.ModuleSize; width > maximumSize && result > 1; width = result * source.ModuleSize)
			{
				--result;
			}
			return result;
		}
	}
}
