internal static class PayloadDecoder
{
    public static byte[] DecodePayload(byte[] key, byte[] data)
    {
        byte salt = key[1];
        int length = data.Length;
        byte previous = (byte)((length + 11) ^ (salt + 7));
        uint state = (key[0] | (uint)key[2] << 8) + ((uint)previous << 3);
        ushort bits = 0;
        for (int i = 0; i < length; i++) {
            if ((i & 1) == 0) {
                state = state * 214013u + 2531011u;
                bits = (ushort)(state >> 16);
            }
            byte mask = (byte)bits;
            bits >>= 8;
            byte current = data[i];
            data[i] = (byte)((int)current ^ (int)salt ^ previous + 3 ^ mask);
            previous = current;
        }
        return data;
    }
}
