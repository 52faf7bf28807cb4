using System;

namespace TeldaTia
{
    public static class VersionTools
    {
        /// <summary>
        /// Compares two dotted versions part by part as numbers; a missing part counts as 0.
        /// </summary>
        /// <returns>Greater than 0 when a is newer than b, 0 when equal, less than 0 when older.</returns>
        public static int Compare(string a, string b)
        {
            string[] partsA = (a ?? "").Split('.');
            string[] partsB = (b ?? "").Split('.');
            for (int i = 0; i < Math.Max(partsA.Length, partsB.Length); i++)
            {
                long x = i < partsA.Length ? ParsePart(partsA[i]) : 0;
                long y = i < partsB.Length ? ParsePart(partsB[i]) : 0;
                if (x != y)
                {
                    return x > y ? 1 : -1;
                }
            }
            return 0;
        }

        private static long ParsePart(string part)
        {
            long value;
            return long.TryParse(part.Trim(), out value) ? value : 0;
        }
    }
}
