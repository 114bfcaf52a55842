    internal sealed class DelimitedTextSplitter
    {
        /// <summary>
        /// Extract an array of strings separated by a seperator.
        /// </summary>
        public static string[] SplitAtDelimiter(string valueAsString)
        {
            // At most three parts: text after the second '@' stays whole, e.g. "a@b@c@d" gives
            // "a", "b", "c@d".
            return valueAsString.Split(new[] { '@' }, 3);
        }
    }
