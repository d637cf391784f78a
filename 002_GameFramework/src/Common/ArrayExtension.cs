namespace GameFramework.Common {
    public static class ArrayExtension {
        /// <summary>
        /// Position of the first element equal to value, or -1.
        /// </summary>
        public static int IndexOf<T>(this T[] array, T value) {
            return System.Array.IndexOf(array, value);
        }
    }
}
