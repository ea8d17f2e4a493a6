namespace Selsatia.Sollemex.Core.Device.Credentials
{
    /// <summary>
    /// Base32 text (RFC 4648 alphabet A-Z and 2-7, any case, optional '=' padding) to bytes. Every
    /// character carries 5 bits; bits left over after the last whole byte are dropped, so 26
    /// characters give 16 bytes.
    /// </summary>
    public static class Base32Encoding
    {
        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        /// <summary>
        /// Returns false, with no bytes, for null or for any character outside the alphabet.
        /// </summary>
        public static bool TryConvertToBytes(string input, out byte[] bytes)
        {
            bytes = null;
            if (input == null)
            {
                return false;
            }

            var text = input.TrimEnd('=').ToUpperInvariant();
            var result = new byte[text.Length * 5 / 8];
            int buffer = 0, bits = 0, index = 0;
            foreach (var character in text)
            {
                var value = Alphabet.IndexOf(character);
                if (value < 0)
                {
                    return false;
                }

                buffer = (buffer << 5) | value;
                bits += 5;
                if (bits >= 8)
                {
                    bits -= 8;
                    result[index++] = (byte)(buffer >> bits);
                    buffer &= (1 << bits) - 1;
                }
            }

            bytes = result;
            return true;
        }
    }
}
