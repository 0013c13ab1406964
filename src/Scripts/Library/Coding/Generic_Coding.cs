/*
 * Provides float and array helpers plus a text format that packs a sprite or glyph record into one
 * line of tagged fields. Each field is wrapped in a begin key and an end key taken from two
 * parallel arrays. The encoders join keys and values in index order, and the decoders find each
 * field with GetValue by searching for its key pair. Texture records use keys 0 to 5 (id, x, y,
 * width, height, rotated flag), and glyph records add keys 6 to 8 (x offset, y offset, x advance),
 * so both arrays must keep the same order.
 */
using UnityEngine;

namespace Talvolor
{
    public static class Generic
    {
        #region Rounded Float
        /// <summary>
        /// Returns true if float is rounded
        /// </summary>
        /// <returns><c>true</c>, if rounded was ised, <c>false</c> otherwise.</returns>
        /// <param name="value">Value.</param>
        public static bool IsRounded(this float value)
        {
            // Compares the value with its truncation toward zero, so 3.0F and -2.0F give true
            // while 3.5F gives false.
            return value == (int)value;
        }
        #endregion

        #region RoundTo
        /// <summary>
        /// Rounds float to decimal places, useful for deltaTime
        /// </summary>
        /// <returns>The to.</returns>
        /// <param name="value">Value.</param>
        /// <param name="to">To.</param>
        public static float RoundTo(this float value, int to)
        {
            // Formats the value with a fixed number of decimals, which rounds it, then parses the
            // text back. For example 0.016666F with to = 2 becomes "0.02" and then 0.02F. Any to
            // outside 1 to 6, including 0 or negatives, falls to seven decimals.
            switch (to)
            {
                case 1:
                    return float.Parse(string.Format("{0:0.0}", value));

                case 2:
                    return float.Parse(string.Format("{0:0.00}", value));

                case 3:
                    return float.Parse(string.Format("{0:0.000}", value));

                case 4:
                    return float.Parse(string.Format("{0:0.0000}", value));

                case 5:
                    return float.Parse(string.Format("{0:0.00000}", value));

                case 6:
                    return float.Parse(string.Format("{0:0.000000}", value));

                default:
                    return float.Parse(string.Format("{0:0.0000000}", value));
            }
        }
        #endregion

        #region Reverse
        /// <summary>
        /// Switches the index position of array items.
        /// </summary>
        /// <returns>The array.</returns>
        /// <param name="array">Array.</param>
        public static T[] Reverse<T>(this T[] array)
        {
            var item = default(T);
            // Swaps from both ends toward the middle in place and returns the same array. With 5
            // items it swaps 0 with 4 and 1 with 3 and leaves index 2; an empty or one-item array
            // comes back unchanged.
            for (int j = 0; j < array.Length / 2; j++)
            {
                item = array[j];
                array[j] = array[array.Length - j - 1];
                array[array.Length - j - 1] = item;
            }
            return array;
        }
        #endregion

        #region String Coding

        #region Default Coding Keys
        /// <summary>
        /// Begin keys in field order: 0 id or glyph, 1 x, 2 y, 3 width, 4 height, 5 rotated, 6 x
        /// offset, 7 y offset, 8 x advance. A new array is built on every read, so changing a
        /// returned array does not affect later reads.
        /// </summary>
        public static string[] codingKeysBegin
        {
            get
            {
                return new string[] { " --", " x-", " y-", " w-", " h-", " r-", " xx-", " yy-", " aa-" };
            }
        }
        /// <summary>
        /// End keys, matched by index to the begin keys; the value of field i sits between
        /// codingKeysBegin[i] and codingKeysEnd[i].
        /// </summary>
        public static string[] codingKeysEnd
        {
            get
            {
                return new string[] { "-- ", "-x ", "-y ", "-w ", "-h ", "-r ", "-xx ", "-yy ", "-aa " };
            }
        }
        #endregion

        #region Coding for Textures
        public static void TexturePartDecode(string codingLine, out string id, out Rect rect, out bool rotated)
        {
            // Fetches both arrays once into locals, since each property read allocates a fresh
            // array.
            var codingKeysBegin = Generic.codingKeysBegin;
            var codingKeysEnd = Generic.codingKeysEnd;

            id = GetValue(codingLine, codingKeysBegin[0], codingKeysEnd[0]);
            rect = GetRect(codingLine, codingKeysBegin, codingKeysEnd);
            // Only a stored 1 means rotated; any other integer gives false, and non-numeric text
            // makes int.Parse throw.
            rotated = int.Parse(GetValue(codingLine, codingKeysBegin[5], codingKeysEnd[5])) == 1;
        }

        public static string TexturePartEncode(string id, Rect rect, bool rotated)
        {
            var codingKeysBegin = Generic.codingKeysBegin;
            var codingKeysEnd = Generic.codingKeysEnd;

            // Writes the fields in index order with rect values cast to int, so fractions are
            // dropped. Id "a", rect (2.7, 3, 4, 5) and rotated true give " --a--  x-2-x  y-3-y
            // w-4-w  h-5-h  r-1-r ".
            return codingKeysBegin[0] + id +
                codingKeysEnd[0] + codingKeysBegin[1] +
                (int)rect.x + codingKeysEnd[1] + codingKeysBegin[2] +
                (int)rect.y + codingKeysEnd[2] + codingKeysBegin[3] +
                (int)rect.width + codingKeysEnd[3] + codingKeysBegin[4] +
                (int)rect.height + codingKeysEnd[4] + codingKeysBegin[5] +
                (rotated ? 1 : 0) + codingKeysEnd[5];
        }
        #endregion

        #region Coding for Font
        public static void GlyphPartDecode(string codingLine, out string glyph, out Rect rect, out bool rotated, out int xOffset, out int yOffset, out int xAdvance)
        {
            var codingKeysBegin = Generic.codingKeysBegin;
            var codingKeysEnd = Generic.codingKeysEnd;

            glyph = GetValue(codingLine, codingKeysBegin[0], codingKeysEnd[0]);
            rect = GetRect(codingLine, codingKeysBegin, codingKeysEnd);
            rotated = int.Parse(GetValue(codingLine, codingKeysBegin[5], codingKeysEnd[5])) == 1;
            // Keys 6 to 8 exist only in glyph lines; a line made by TexturePartEncode lacks them,
            // so GetValue throws here.
            xOffset = int.Parse(GetValue(codingLine, codingKeysBegin[6], codingKeysEnd[6]));
            yOffset = int.Parse(GetValue(codingLine, codingKeysBegin[7], codingKeysEnd[7]));
            xAdvance = int.Parse(GetValue(codingLine, codingKeysBegin[8], codingKeysEnd[8]));
        }

        public static string GlyphPartEncode(string glyph, Rect rect, bool rotated, int xOffset, int yOffset, int xAdvance)
        {
            var codingKeysBegin = Generic.codingKeysBegin;
            var codingKeysEnd = Generic.codingKeysEnd;

            // Uses the same layout as TexturePartEncode with keys 6 to 8 appended, so GetId,
            // GetRect and GetRotated also read glyph lines.
            return codingKeysBegin[0] + glyph +
                codingKeysEnd[0] + codingKeysBegin[1] +
                (int)rect.x + codingKeysEnd[1] + codingKeysBegin[2] +
                (int)rect.y + codingKeysEnd[2] + codingKeysBegin[3] +
                (int)rect.width + codingKeysEnd[3] + codingKeysBegin[4] +
                (int)rect.height + codingKeysEnd[4] + codingKeysBegin[5] +
                (rotated ? 1 : 0) + codingKeysEnd[5] + codingKeysBegin[6] +
                xOffset + codingKeysEnd[6] + codingKeysBegin[7] +
                yOffset + codingKeysEnd[7] + codingKeysBegin[8] +
                xAdvance + codingKeysEnd[8];
        }
        #endregion

        #region Decoding sectors
        /// <summary>
        /// Gets Id section from coding line
        /// </summary>
        /// <returns>The identifier.</returns>
        /// <param name="codingLine">Coding line.</param>
        public static string GetId(string codingLine)
        {
            return GetValue(codingLine, codingKeysBegin[0], codingKeysEnd[0]);
        }

        /// <summary>
        /// Gets Rect section from coding line
        /// </summary>
        /// <returns>The rect.</returns>
        /// <param name="codingLine">Coding line.</param>
        public static Rect GetRect(string codingLine)
        {
            // Reads the key properties, so each call builds two new arrays; the overload below
            // lets a caller pass arrays it already holds.
            return GetRect(codingLine, codingKeysBegin, codingKeysEnd);
        }

        public static Rect GetRect(string codingLine, string[] codingKeysBegin, string[] codingKeysEnd)
        {
            // Parses x, y, width and height as floats from fields 1 to 4. Encoded lines store
            // whole numbers, so a decoded rect has integral components.
            return new Rect(
                        float.Parse(GetValue(codingLine, codingKeysBegin[1], codingKeysEnd[1])),
                        float.Parse(GetValue(codingLine, codingKeysBegin[2], codingKeysEnd[2])),
                        float.Parse(GetValue(codingLine, codingKeysBegin[3], codingKeysEnd[3])),
                        float.Parse(GetValue(codingLine, codingKeysBegin[4], codingKeysEnd[4]))
                        );
        }

        /// <summary>
        /// Gets Rotated section from coding line
        /// </summary>
        /// <returns><c>true</c>, if rotated was gotten, <c>false</c> otherwise.</returns>
        /// <param name="codingLine">Coding line.</param>
        public static bool GetRotated(string codingLine)
        {
            return int.Parse(GetValue(codingLine, codingKeysBegin[5], codingKeysEnd[5])) == 1;
        }

        /// <summary>
        /// Gets X Offset section from coding line
        /// </summary>
        /// <returns>The x offset.</returns>
        /// <param name="codingLine">Coding line.</param>
        public static int GetXOffset(string codingLine)
        {
            return int.Parse(GetValue(codingLine, codingKeysBegin[6], codingKeysEnd[6]));
        }

        /// <summary>
        /// Gets Y Offset section from coding line
        /// </summary>
        /// <returns>The y offset.</returns>
        /// <param name="codingLine">Coding line.</param>
        public static int GetYOffset(string codingLine)
        {
            return int.Parse(GetValue(codingLine, codingKeysBegin[7], codingKeysEnd[7]));
        }

        /// <summary>
        /// Gets X Advance section from coding line
        /// </summary>
        /// <returns>The x advance.</returns>
        /// <param name="codingLine">Coding line.</param>
        public static int GetXAdvance(string codingLine)
        {
            return int.Parse(GetValue(codingLine, codingKeysBegin[8], codingKeysEnd[8]));
        }

        /// <summary>
        /// Gets the value of a section from coding line
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="codingLine">Coding line.</param>
        /// <param name="keyBegin">Key begin.</param>
        /// <param name="keyEnd">Key end.</param>
        public static string GetValue(string codingLine, string keyBegin, string keyEnd)
        {
            // Takes the text after the first occurrence of keyBegin up to the first occurrence of
            // keyEnd. For " --a--  x-2-x " with keys " x-" and "-x ", indexBegin is 7 + 3 = 10 and
            // indexEnd is 11, giving "2".
            var indexBegin = codingLine.IndexOf(keyBegin) + keyBegin.Length;
            var indexEnd = codingLine.IndexOf(keyEnd);
            // If keyEnd is missing, indexEnd is -1 and Substring throws
            // ArgumentOutOfRangeException. The same happens when keyEnd first appears before the
            // end of keyBegin.
            return codingLine.Substring(indexBegin, indexEnd - indexBegin);
        }
        #endregion

        #endregion
    }
}
