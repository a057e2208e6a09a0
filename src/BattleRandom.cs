/*
 * Shared battle random source. Init seeds it so the sequence can be repeated. If either Next runs
 * first, it seeds itself from four cryptographic random bytes, so the results then differ from run
 * to run.
 */
using System;
using System.Security.Cryptography;

namespace Saga
{
		public static class BattleRandom
		{
				// Signiture
				private static System.Random random;

				// Function
				public static void Init (int _seed)
				{
						random = new System.Random (_seed);
				}

				public static int Next (int _inclusiveLowerBound, int _exclusiveUpperBound)
				{
						if (random == null) {
								byte[] naiveRandom = new byte[4];
								RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider ();
								rng.GetBytes (naiveRandom);
								int naiveSeed = BitConverter.ToInt32 (naiveRandom, 0);

								random = new System.Random (naiveSeed);
						}

						return random.Next (_inclusiveLowerBound, _exclusiveUpperBound);
				}

				public static float Next (float _inclusiveLowerBound, float _inclusiveUpperBound)
				{
						if (random == null) {
								byte[] naiveRandom = new byte[4];
								RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider ();
								rng.GetBytes (naiveRandom);
								int naiveSeed = BitConverter.ToInt32 (naiveRandom, 0);

								random = new System.Random (naiveSeed);
						}

						// Works in hundredths: bounds 0.5 and 1.5 become Next(50, 151), which
						// gives 0.50 to 1.50 inclusive in 0.01 steps.
						int val_min = (int)(_inclusiveLowerBound * 100);
						int val_max = (int)(_inclusiveUpperBound * 100) + 1;
						int val = random.Next (val_min, val_max);

						return (val / 100f);
				}
		}
}
