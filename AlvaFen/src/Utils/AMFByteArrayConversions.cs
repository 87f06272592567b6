using System.IO;

namespace AlvaFen.Utils
{
    public class AMFByteArrayConversions
    {
        ///<summary>
        /// Converts the AMF3 byte array to a normal byte array
        ///</summary>
        ///<param name="ar">The input byte array</param>
        ///<returns>A clear byte array with all prefix information removed</returns>
        public byte[] RemoveAMF3ByteArrayPrefixBytes(byte[] ar)
        {
            // Create a memory stream and binary reader
            MemoryStream ms = new MemoryStream(ar);
            // The reader and stream are not disposed; both are memory-only, so nothing external is
            // held.
            BinaryReader br = new BinaryReader(ms);
            // The first byte should be the byte array marker. If it isn't, then we don't have a block of data that
            // is formatted for AMF3.
            if (br.Read() != 0x0c)
                return ar;
            // Read the actual length. This is stored as the actual length shifted left by one bit.
            // The lower bit in this integer indicates if this is just a reference of a previous byte array
            // or an actual byte array of data. For our purposes, we don't support by reference arrays.
            int val = ReadAMF3IntegerData(br);
            // The low bit is the inline flag; the remaining bits are the byte count, e.g. 0x15 is
            // inline with length 10.
            bool isInline = ((val & 0x01) != 0);
            val >>= 1;
            // We don't support by-reference data, so we'll just be sure that this is marked as inline
            // byte array data.
            if (isInline)
            {
                // ReadBytes returns fewer bytes without throwing when the header claims more than
                // remain.
                int length = val;
                // Read that number of bytes and return them. This is the actual data that we want back.
                byte[] data = br.ReadBytes(length);
                return data;
            }
            // If this wasn't inline data, then return the input unchanged.
            return ar;
        }
        ///<summary>
        /// Prefixes a byte array with the AMF3 byte array marker and its encoded length
        ///</summary>
        ///<param name="ar">Input byte array</param>
        ///<returns>Byte array formatted as an inline AMF3 byte array</returns>
        public byte[] AddAMF3ByteArrayPrefixBytes(byte[] ar)
        {
            // Create a memory stream and a binary writer
            MemoryStream ms = new MemoryStream();
            // The written length is Length*2+1, e.g. 10 bytes are written as 0x15 right after the
            // 0x0C marker.
            BinaryWriter bw = new BinaryWriter(ms);
            // Write out the byte array flag byte, 0x0C
            bw.Write((byte)0x0C); // Write the byte array flag
            // Figure out the length of the array
            int value = ar.Length;
            // Shift the length left by one bit
            value <<= 1;
            // Set the lowest bit to mark the data as inline
            value |= 0x01;
            // Write out the integer AMF data
            WriteAMF3IntegerData(bw, value);
            // Write out the byte array data
            bw.Write(ar);
            // Return the data
            return ms.ToArray();
        }
        ///<summary>
        /// Reads an AMF3 formatted integer from the passed in binary reader. This format utilizes up to
        /// four bytes to store an integer value, storing each byte's Most Significant Bit (MSB) of every
        /// byte except the last one as a flag to tell if more bytes should be read.
        ///</summary>
        ///<param name="br">Binary reader to read the data from</param>
        ///<returns>Integer read from the passed in binary reader</returns>
        private int ReadAMF3IntegerData(BinaryReader br)
        {
            // Read in the first byte
            int val = (int)br.ReadByte();
            // If it's below 0x80, then just return it (since the MSB isn't set, no more bytes follow)
            if (val < 0x80)
                return val;
            // Clear the high bit on the first byte and shift it left by seven bits
            val = (val & 0x7f) << 7;
            // Get the next byte
            int l = (int)br.ReadByte();
            // If the new byte is below 0x80, then OR it with the first one and return the value
            if (l < 0x80)
                val |= l;
            // Otherwise...
            else
            {
                // Clear its high bit, OR it with the first one, and then shift it left by seven spaces
                val = (val | (l & 0x7f)) << 7;
                // Read the next byte
                l = (int)br.ReadByte();
                // If its value is below 0x80, then OR it with the shifted first value
                if (l < 0x80)
                    val |= l;
                else
                {
                    // Otherwise, clear the high bit, OR it with the existing shifted value and then
                    // shift that whole thing left by eight instead of seven.
                    val = (val | (l & 0x7f)) << 8;
                    // Read the next byte
                    l = (int)br.ReadByte();
                    // OR it with the existing shifted value
                    val |= l;
                }
            }
            // Sign-extend the 29-bit value
            int mask = 0x10000000;
            // Bit 28 is the sign of the 29-bit value; when set, negating it fills the upper bits
            // so the result becomes negative.
            int desiredInt = -(val & mask) | val;
            // Return the integer value
            return desiredInt;
        }
        ///<summary>
        /// Writes an AMF integer data value using the AMF3 integer serialization format
        ///</summary>
        ///<param name="bw">Binary Writer to write the data to</param>
        ///<param name="value">Value to write to the Binary Writer</param>
        private void WriteAMF3IntegerData(BinaryWriter bw, int value)
        {
            // Only 29 bits fit in the four-byte form, so larger values are truncated before
            // encoding.
            value &= 0x1fffffff;
            if (value < 0x80) { bw.Write((byte)value); return; }
            if (value < 0x4000)
            {
                bw.Write((byte)((value >> 7 & 0x7f) | 0x80));
                bw.Write((byte)(value & 0x7f));
                return;
            }
            if (value < 0x200000)
            {
                bw.Write((byte)((value >> 14 & 0x7f) | 0x80));
                bw.Write((byte)((value >> 7 & 0x7f) | 0x80));
                bw.Write((byte)(value & 0x7f));
                return;
            }
            // The fourth byte carries a full 8 bits, which is why the earlier groups are shifted
            // by 8, 15 and 22.
            bw.Write((byte)((value >> 22 & 0x7f) | 0x80));
            bw.Write((byte)((value >> 15 & 0x7f) | 0x80));
            bw.Write((byte)((value >> 8 & 0x7f) | 0x80));
            bw.Write((byte)(value & 0xff));
        }
    }
}
