namespace RENDANOR.Helper
{
    /// <summary>
    /// Checksums of the device streams.
    /// </summary>
    public static class CRC
    {
        /// <summary>
        /// CRC-16/CCITT: polynomial 0x1021, start value 0x1D0F, MSB first, no final XOR. For the
        /// ASCII bytes "123456789" it gives 0xE5CC.
        /// </summary>
        public static ushort CRC16_CCITT_0x1D0F(byte[] data)
        {
            ushort crc = 0x1D0F;
            foreach (byte b in data)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
