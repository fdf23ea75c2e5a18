/*
 * Builds a string of the requested length from uppercase letters and digits, using one shared
 * Random.
 */
using System;
using System.Linq;

namespace pccleaner.Helper {
	internal class MathHelper {
		private static Random random = new Random();

		public static string RandomString(int length)
		{
			string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			return new string(Enumerable.Repeat(chars, length)
			  .Select(s => s[random.Next(s.Length)]).ToArray());
		}

	}
}
