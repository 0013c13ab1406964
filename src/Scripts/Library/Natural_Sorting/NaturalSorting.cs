/*
 * Orders strings so that digit runs compare by numeric value and other runs compare as text. A
 * small wrapper class is used because the comparer's type parameter is constrained to it. Compare
 * walks both strings in step, cutting each into maximal runs of all-digit or all-non-digit
 * characters. It compares the nth run of one with the nth run of the other until a pair differs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

namespace Talvolor
{
    /// <summary>
    /// Within namespace Talvolor this type name hides System.String for the name String, while the
    /// keyword string still means System.String.
    /// </summary>
    public class String
    {
        private string val;

        public String(string val)
        {
            this.val = val;
        }

        public string Value
        {
            get { return this.val; }

        }

        public static String Create(string val)
        {
            return new String(val);
        }
    }

    /// <summary>
    /// Implements the normal Windows Explorer sorting algorithm.
    /// 
    /// Useful for numbered or dated items. For example:
    ///    img1.png
    ///    img10.png
    ///    img13.png
    ///    img2.png
    ///    img9.png
    /// is sorted naturally into:
    ///    img1.png
    ///    img2.png
    ///    img9.png
    ///    img10.png
    ///    img13.png
    /// </summary>
    public class AlphanumComparator<T> : IComparer<T> where T : String
    {
        public AlphanumComparator()
        {
        }

        public int Compare(T x, T y)
        {
            string s1 = x.Value;
            // A null Value on either side counts as equal to anything.
            if (s1 == null)
            {
                return 0;
            }

            string s2 = y.Value;
            if (s2 == null)
            {
                return 0;
            }

            int len1 = s1.Length;
            int len2 = s2.Length;
            int marker1 = 0;
            int marker2 = 0;

            while (marker1 < len1 && marker2 < len2)
            {
                char ch1 = s1[marker1];
                char ch2 = s2[marker2];

                char[] space1 = new char[len1];
                int loc1 = 0;
                char[] space2 = new char[len2];
                int loc2 = 0;

                // Copies characters while they share the digit-ness of the run's first character;
                // the first character that differs stays at marker1 and starts the next run.
                do
                {
                    space1[loc1++] = ch1;
                    marker1++;

                    if (marker1 < len1)
                    {
                        ch1 = s1[marker1];
                    }
                    else
                    {
                        break;
                    }
                } while (char.IsDigit(ch1) == char.IsDigit(space1[0]));

                do
                {
                    space2[loc2++] = ch2;
                    marker2++;

                    if (marker2 < len2)
                    {
                        ch2 = s2[marker2];
                    }
                    else
                    {
                        break;
                    }
                } while (char.IsDigit(ch2) == char.IsDigit(space2[0]));

                string str1 = new string(space1);
                string str2 = new string(space2);

                int result;

                if (char.IsDigit(space1[0]) && char.IsDigit(space2[0]))
                {
                    // BigInteger avoids overflow on long digit runs, so "img9" against "img10"
                    // compares 9 with 10 and gives a negative result.
                    BigInteger thisNumericChunk = BigInteger.Parse(str1);
                    BigInteger thatNumericChunk = BigInteger.Parse(str2);
                    result = thisNumericChunk.CompareTo(thatNumericChunk);
                }
                else
                {
                    // A text run, or a digit run against a text run, uses culture-sensitive
                    // string.CompareTo.
                    result = str1.CompareTo(str2);
                }

                if (result != 0)
                {
                    return result;
                }
            }
            // All paired runs matched, so the shorter string sorts first: "img1" against "img1a"
            // gives 4 - 5 = -1.
            return len1 - len2;
        }
    }
}
