using UnityEngine;
using System.Linq;

namespace Talvolor
{
    public class Calculation
    {
        #region RotateVertices
        /// <summary>
        /// Rotate array of vector3 vertices on a given axis and angle
        /// </summary>
        /// <returns>The vertices.</returns>
        /// <param name="axis">Axis.</param>
        /// <param name="angle">Angle.</param>
        /// <param name="points">Points.</param>
        public static Vector3[] RotateVertices(float angle, Axis axis, params Vector3[] points)
        {
            // Any axis other than X or Y rotates around forward.
            Vector3 a;
            if (axis == Axis.X)
            {
                a = Vector3.right;
            }
            else if (axis == Axis.Y)
            {
                a = Vector3.up;
            }
            else
            {
                a = Vector3.forward;
            }

            var rotation = Quaternion.AngleAxis(angle, a);

            // Rotates in place, so the caller's array is changed and returned.
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = rotation * points[i];
            }

            return points;
        }
        #endregion

        #region RotateUV
        /// <summary>
        /// Rotates UV by the angle provided.
        /// </summary>
        /// <param name="angle">Angle.</param>
        /// <param name="points">Points.</param>
        public static Vector2[] RotateUV(float angle, params Vector2[] points)
        {
            // UVs turn about (0, 0), not the texture centre, so (1, 0) rotated by 90 becomes (0,
            // 1).
            var rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = rotation * points[i];
            }
            return points;
        }
        #endregion

        #region GenerateRandomBooleanArray
        /// <summary>
        /// Random Boolean Array
        /// </summary>
        /// <returns>The boolean array.</returns>
        /// <param name="arrLength">Arr length.</param>
        /// <param name="trueElementsCount">True elements count.</param>
        public static bool[] RandomBooleanArray(int arrLength, int trueElementsCount)
        {
            var array = new bool[arrLength];

            var trues = 0;

            for (int i = 0; i < array.Length; i++)
            {
                if (trues < trueElementsCount)
                {
                    // Once the slots left (Length - i) fall to trueElementsCount or fewer, every
                    // slot is set until the count is reached. This gives exactly trueElementsCount
                    // trues when it is at most arrLength. A larger count makes every slot true,
                    // and a count of zero or less makes none true.
                    if (RandomBoolean() || array.Length - i <= trueElementsCount)
                    {
                        array[i] = true;
                        trues++;
                    }
                }
                else
                {
                    array[i] = false;
                }
            }

            return array;
        }

        /// <summary>
        /// Nnumbers between 0-100 true if more than hafl
        /// </summary>
        /// <returns><c>true</c>, if boolean was randomed, <c>false</c> otherwise.</returns>
        public static bool RandomBoolean()
        {
            // The int max is exclusive, so this draws 1 to 100, and 51 to 100 is half of them.
            return Random.Range(1, 101) > 50;
        }
        #endregion

        #region GenerateRandomNumberArray
        /// <summary>
        /// Generates a non-sequential random array of numbers that range from one point to another
        /// </summary>
        /// <returns>The random array number.</returns>
        /// <param name="num1">Num1.</param>
        /// <param name="num2">Num2.</param>
        public static int[] RandomNumberArray(int num1, int num2)
        {
            // The upper bound is exclusive, so (3, 7) or (7, 3) yields a shuffle of 3, 4, 5, 6.
            // Equal inputs give the single value -1.
            var arrLength = Mathf.Abs(num1 - num2);
            var start = num1 > num2 ? num2 : num1;
            var end = start == num1 ? num2 : num1;

            if (arrLength > 0)
            {
                int[] array = new int[arrLength];

                for (int i = 0; i < arrLength; i++)
                {
                    // Marks unfilled slots so the duplicate check does not match the default 0.
                    // This holds while -99999 is outside the range.
                    array[i] = -99999;
                }

                for (int i = 0; i < arrLength; i++)
                {
                    var num = Random.Range(start, end);

                    bool prohibitedNumber = false;

                    // Redraws until the number is in no slot, rescanning from the start after each
                    // redraw. Draws take longer as the array fills.
                    do
                    {
                        prohibitedNumber = false;
                        for (int g = 0; g < arrLength; g++)
                        {
                            if (num == array[g])
                            {
                                prohibitedNumber = true;
                                num = Random.Range(start, end);
                            }
                        }
                    }
                    while (prohibitedNumber);
                    array[i] = num;

                }
                return array;
            }
            else
            {
                return new int[] { -1 };
            }
        }
        #endregion
    }
}
