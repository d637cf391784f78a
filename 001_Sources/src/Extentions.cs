using System;
using System.Collections.Generic;
using System.Globalization;

namespace Extentions
{
    public static class ListExtensions
    {
        /// <summary>
        /// Fisher-Yates shuffle in place with UnityEngine.Random.
        /// </summary>
        public static void Shuffle<T>(this List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                list.SwitchPlaces(i, UnityEngine.Random.Range(0, i + 1));
            }
        }

        public static void SwitchPlaces<T>(this List<T> list, int indexOne, int indexTwo)
        {
            T tmp = list[indexOne];
            list[indexOne] = list[indexTwo];
            list[indexTwo] = tmp;
        }
    }

    public static class SharpExtension
    {
        /// <summary>
        /// Rounds to the nearest int (half to even); null, text that is no number and values out of
        /// the int range give defaultValue.
        /// </summary>
        public static int ToInt(object value, int defaultValue)
        {
            if (value == null)
            {
                return defaultValue;
            }
            try
            {
                return Convert.ToInt32(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
