using System;

namespace Agilent.SYVOTOR.NPR
{
	/// <summary>
	/// The levels of one notch measurement, lowest tone first, and whether the NPR reached the
	/// target.
	/// </summary>
	public class AgtNPRPerformance
	{
		private double[] frequencies;
		private double[] powers;
		private int count;
		private bool succeeded;

		public AgtNPRPerformance(double[] frequencies, double[] powers, int count, bool succeeded)
		{
			this.frequencies = frequencies;
			this.powers = powers;
			this.count = count;
			this.succeeded = succeeded;
		}

		public bool Succeeded
		{
			get { return succeeded; }
		}

		/// <summary>
		/// The number of tones measured; fewer than NotchWidth + 2 when the measurement was aborted.
		/// </summary>
		public int Count
		{
			get { return count; }
		}

		public double GetFrequency(int i)
		{
			return frequencies[i];
		}

		/// <summary>
		/// The level of tone i in dBm.
		/// </summary>
		public double GetPower(int i)
		{
			return powers[i];
		}
	}
}
