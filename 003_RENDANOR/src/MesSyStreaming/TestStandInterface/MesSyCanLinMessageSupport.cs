using RENDANOR.EventMessaging;
using MyReadabilityExtensions;
using RENDANOR.EventMessaging.GenericSubscriber;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace MesSyStreaming.TestStandInterface
{
    /// <summary>
    /// Takes the raw bytes / GenericMessages and converts them into human readable formats.
    /// </summary>
    internal static class MesSyCanLinMessageSupport
    {



        /// <summary>
        /// Takes the raw bytes and converts them into human readable string.
        /// </summary>
        public static byte[] RawbytesToTextBytes(List<byte> RawBytes)
        {
            //Write Timestamp entry in the beginning
            //i) The plotting function can only parse a seconds time into floating point numbers.
            //ii) Remove an partly simplify timestamp data.

            string timeString = GetTimestampString(GetFpgaTimeStampBytes(RawBytes));

            // Don't change this with + operations, it costs up to 2.5 second for 8000 messages.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            // The timestamp is left-aligned and padded to 16 characters, so the tab and the hex
            // column line up. For example, "12.3456" is followed by nine spaces.
            builder.Append($"{timeString,-16}");
            builder.Append("\t");
            // The hex dump covers the whole frame, including the trailing 8 timestamp bytes
            // already shown as text.
            builder.Append(GenericMessageCommons.ByteArrayToHexString(RawBytes.ToArray()));
            builder.Append(Environment.NewLine);

            // In past there was a big bottleneck using ASCIIEncoding.
            //Performance increased by almost 40%.
            byte[] test = ASCIIEncoding.ASCII.GetBytes(builder.ToString());
            builder.Clear();
            return test;


        }

        /// <summary>
        /// Trims the fpga timestamp in the right format.
        /// </summary>
        public static string GetTimestampString(DateTime timeStamp)
        {
            double time = GetFractionalTimestamp(timeStamp);
            // The en-US culture fixes '.' as the decimal separator whatever the system locale. F4
            // keeps four decimals, so 1.23456 s gives "1.2346".
            return time.ToString("F4", CultureInfo.CreateSpecificCulture("en-US"));


        }


        /// <summary>
        /// Converts a dateTime in a relative timestamp in seconds.
        /// </summary>
        public static double GetFractionalTimestamp(DateTime timeStamp)
        {
            // The result is seconds since DateTime.MinValue: 25,000,000 ticks gives 2.5.
            return Convert.ToDouble(timeStamp.Ticks) / 10000000; // 1 sec = 10^7 ticks
        }


        /// <summary>
        /// Returns an DateTime out of the raw bytes.
        /// </summary>
        private static DateTime GetFpgaTimeStampBytes(List<byte> MessageBytes)
        {
            int TimestampLength = 8;

            byte[] timeStampBytes = new byte[TimestampLength];

            // The timestamp is the last 8 bytes of the frame. A frame shorter than 8 bytes makes
            // CopyTo throw.
            MessageBytes.CopyTo(MessageBytes.Count - TimestampLength, timeStampBytes, 0, TimestampLength);

            return GetFpgaTimestamp(timeStampBytes);
        }



        /// <summary>
        /// The StreamingApi works with lapview times from 1904.
        /// The sample rate of this timestamp is ~ 0.9 µs.
        /// Try to convert an RENDANOR timestamp, as accureate as possible.
        /// </summary>
        public static DateTime GetFpgaTimestamp(byte[] TimestampBytes)
        {
            // This reverses the caller's array in place. The big-endian counter is then read by
            // BitConverter in host order, which is little-endian on usual hosts.
            Array.Reverse(TimestampBytes);
            // Each count becomes 10 ticks, so 1,000,000 counts is 1 s after DateTime.MinValue.
            // Counts large enough to leave DateTime's range make AddTicks throw.
            return new DateTime().AddTicks((long)BitConverter.ToUInt64(TimestampBytes, 0) * 10);
        }

       



        public static DateTime ConvertToLabviewTimestamp(DateTime timeStamp)
        {
            // The input's ticks are added onto this UTC epoch: a time 2.5 s after MinValue lands
            // 2.5 s after the epoch.
            DateTime startTimestamp = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            startTimestamp = startTimestamp.AddTicks(timeStamp.Ticks);

            return startTimestamp;

        }







        /// <summary>
        /// Converts a Message into human readable data, if an defined dbc file and ascii format is chosen.
        /// </summary>
        public static byte[] MessageToDbcAsciiBytes(GenericMessage msg, XnetFile xnetFile, GenericMessageCommons.TimeConversionFormat timestampFormat)
        {
            // Uses the message's own interface name as the interface column.
            return MessageToDbcAsciiBytes(msg, xnetFile, msg.Interface, timestampFormat);
        }

        public static byte[] MessageToDbcAsciiBytes(GenericMessage msg, XnetFile xnetFile, string InterfaceOverride, GenericMessageCommons.TimeConversionFormat timestampFormat)
        {


            StringBuilder stringBuilder = new StringBuilder();

            // A null result means the file has no signals for this id. The message is then written
            // as raw data instead.
            var signals = xnetFile.GetSignalsAndValues((ulong)msg.Id, msg.Payload);

            if (signals.IsNotNull())
            {
                StringBuilder builder = new StringBuilder();

                builder.Append(Environment.NewLine);
                builder.Append(msg.GetTimestampString(timestampFormat) + " | ");
                builder.Append(xnetFile.GetFrameName(msg.Id) + " | ");
                builder.Append(InterfaceOverride + " | ");
                builder.Append("0x" + msg.Id.ToString("X") + " | ");
                builder.Append(msg.IsRxMessage ? "Rx" + Environment.NewLine : "Tx" + Environment.NewLine);
                // Appends one '=' per character already in the header, newlines included, so the
                // header is followed by a rule of the same length.
                builder.Insert(builder.Length, "=", builder.Length);
                builder.Append(Environment.NewLine);

                stringBuilder.Append(builder.ToString());


                stringBuilder.Append("Raw data: " + GenericMessageCommons.ByteArrayToHexString(msg.Payload) + Environment.NewLine);
                foreach (var entry in signals)
                {
                    stringBuilder.Append(entry.Key.ToString() + ": ");
                    stringBuilder.Append(entry.Value.ToString() + Environment.NewLine);
                }
                stringBuilder.Append(Environment.NewLine);
            }
            else
            {
                // Append other messages as raw data.
                return msg.ConvertMessageToByteArray(msg.GetTimestampString(timestampFormat), InterfaceOverride);

            }
            // Encoding.ASCII turns any non-ASCII character in frame or signal names into '?'.
            return System.Text.Encoding.ASCII.GetBytes(stringBuilder.ToString());
        }






        #region GenericMessage Convertion

        /// <summary>
        /// Frame layout as read here: a 10-byte header, then optionally 8 timestamp bytes when byte
        /// 11 is 0x08, then one skipped byte. Next come tag/data byte pairs, and finally the 8-byte
        /// FPGA timestamp. All messages in the frame share that last timestamp.
        /// </summary>
        public static List<GenericLinMessage> GetGenericLinMessages(List<byte> MessageBytes)
        {

            List<GenericLinMessage> messages = new List<GenericLinMessage>();


            int StreamMessageLength = Stream.GetStreamFrameLength(MessageBytes);

            // In past LENGTH was 16 byte. Since the stream structure was changed (24.08.2018), the header was left-shifted. (see iFEMAPC-565  Architecture-Task: CAN Streaming API)


            int HeaderLenth = 10;
            int currentIndex = HeaderLenth;

            int SerialMessageLength = 8;
            // 4 bytes controllerTimestamp + 
            byte[] controllerTimestamp = new byte[4];              // Microcontroller timestamp not used yet.


            DateTime FpgaTimestampSerialMessage = GetFpgaTimeStampBytes(MessageBytes);

            // One serial message is 8 bytes long. We create a class and concatenate all 8 byte target and source messages in a list, of bytes.
            if (SerialStream.HasTimestamp(MessageBytes, HeaderLenth))
                currentIndex += SerialMessageLength;


            List<byte> SerialTrame = new List<byte>();
            currentIndex += 1;                          //byte -> microcontroller timestamp not used. //Increment after every read bytes, due message can have varying lenth  

            // No timestamps in a the LIN/Serial messages.
            // First byte equals LIN_START;

            // Min Lenth of SERIAL(LIN) message is 2Byte 
            while (currentIndex + 1 < MessageBytes.Count - 8 && SerialStream.IsSerialMessageStart(MessageBytes, currentIndex))
            {
                // Read source byte with start tag
                bool IsRxMessage = SerialStream.IsRxMessage(MessageBytes, currentIndex);
                // Each LIN byte takes two stream bytes, a tag and then the value, so the index
                // moves by two per byte. Bytes after the last recognised tag are ignored.
                currentIndex++;
                SerialTrame.Add(MessageBytes[currentIndex]);        //TX
                currentIndex++;

                // Read additional LIN message: RENDANOR support at most 15 bytes payload in sequence.
                while (currentIndex + 1 < MessageBytes.Count - 8 && SerialStream.IsMessageByte(MessageBytes, currentIndex))
                {
                    // A continuation tag has an upper-nibble bit set and bit 0 clear. The first
                    // byte failing that ends the current message.
                    currentIndex++;
                    SerialTrame.Add(MessageBytes[currentIndex]);
                    currentIndex++;
                }

                // Create LIN message with timestamp
                messages.Add(GetGenericLinMessage(FpgaTimestampSerialMessage, SerialTrame.ToArray(), IsRxMessage));

                // ToArray has already copied the bytes, so clearing the shared list does not
                // affect the message just added.
                SerialTrame.Clear();
            }

            return messages;
        }


        /// <summary>
        /// Dispatches on the upper nibble of byte 5: 10 or 11 means CAN, 1 to 5 means LIN. Any
        /// other value returns an empty list.
        /// </summary>
        public static List<GenericMessage> GetGenericMessages(List<byte> MessageBytes)
        {
            List<GenericMessage> messages = new List<GenericMessage>();
            if (Stream.IsCanSource(MessageBytes))
            {
                messages.AddRange(GetGenericCanMessages(MessageBytes));
            }
            else if (Stream.IsSerialSource(MessageBytes))
            {
                messages.AddRange(GetGenericLinMessages(MessageBytes));
            }
            return messages;
        }




        /// <summary>
        /// Takes the raw bytes and returns a can message with actual data set.
        /// </summary>
        /// <param name="message">Stream chunk.</param>
        public static List<GenericCanMessage> GetGenericCanMessages(List<byte> message)
        {
            List<GenericCanMessage> messages = new List<GenericCanMessage>();


            // In past LENGTH was 16 byte. Since the stream structure was changed (24.08.2018), the header was left- shifted.(see iFEMAPC-565  Architecture-Task: CAN Streaming API)
            int HeaderLength = 11;

            // Each CAN record starting at byte 11 holds a control byte (low nibble DLC, 0x40 for
            // Rx), a 4-byte big-endian id, the data, and 4 further control bytes.
            int currentIndex = HeaderLength;

            int StreamMessageLength = Stream.GetStreamFrameLength(message);
            DateTime FpgaTimestamp = GetFpgaTimeStampBytes(message);

            do
            {
                byte[] ControlByte = new byte[currentIndex];
                message.CopyTo(currentIndex, ControlByte, 0, 1);

                var DLC = ControlByte[0] & 0XF;

                int DataFieldLength = DlcToDataLength(DLC);

                byte[] CanData = new byte[DataFieldLength];
                byte[] controlBytes = new byte[4];         // not used
                byte[] canId = new byte[4];

                message.CopyTo(currentIndex + 1, canId, 0, 4);
                message.CopyTo(currentIndex + 5, CanData, 0, DataFieldLength);
                message.CopyTo(currentIndex + DataFieldLength + 5, controlBytes, 0, 4);


                messages.Add(GetGenericCanMessage(FpgaTimestamp, canId, CanData, ControlByte));

                // The step is the padded data length plus 9 (1 control, 4 id, 4 trailing): DLC 3
                // gives 17 bytes, DLC 13 gives 41. Because this is a do-while, at least one record
                // is parsed even when the length field is 0.
                currentIndex += CanDataFieldLength(DLC) + 9;

            } while (StreamMessageLength > (currentIndex - HeaderLength));

            return messages;

        }

        /// <summary>
        /// Maps the 4-bit DLC to payload bytes: 0 to 8 as is, and 9 to 15 to 12, 16, 20, 24, 32, 48
        /// and 64. Every caller in this file masks with 0xF, so -1 is not returned from here.
        /// </summary>
        private static int DlcToDataLength(int DLC)
        {
            if (DLC <= 8)
                return DLC;

            switch (DLC)
            {
                case 9: return 12;
                case 10: return 16;
                case 11: return 20;
                case 12: return 24;
                case 13: return 32;
                case 14: return 48;
                case 15: return 64;
                default: return -1;
            }
        }


        /// <summary>
        /// Same as DlcToDataLength, except that every DLC of 8 or less reserves 8 bytes in the
        /// stream.
        /// </summary>
        private static int CanDataFieldLength(int DLC)
        {
            if (DLC <= 8)
                return 8;

            switch (DLC)
            {
                case 9: return 12;
                case 10: return 16;
                case 11: return 20;
                case 12: return 24;
                case 13: return 32;
                case 14: return 48;
                case 15: return 64;
                default: return -1;
            }
        }

        private static GenericCanMessage GetGenericCanMessage(DateTime fpgaTimeStamp, byte[] canId, byte[] canData, byte[] controlByte)
        {
            // The id arrives big-endian and is reversed in place before ToUInt32: 00 00 01 23
            // gives 0x123.
            Array.Reverse(canId);

            var DLC = controlByte[0] & 0XF;

            // The interface is left empty. MessageToDbcAsciiBytes can supply one through
            // InterfaceOverride.
            string Interface = "";
            GenericCanMessageStruct canMsgStruct = new GenericCanMessageStruct()
            {

                DLC = (uint)DLC,
                IsRxMessage = (controlByte[0] & 64) == 64, //0x40
                TimeStamp = fpgaTimeStamp,
                Data = canData.Take(DlcToDataLength(DLC)).ToArray(),
                CanId = BitConverter.ToUInt32(canId, 0),
                Interface = Interface,

            };

            return new GenericCanMessage(canMsgStruct);
        }


        private static GenericLinMessage GetGenericLinMessage(DateTime fpgaTimeStamp, byte[] serialData, bool isRxMessage)
        {
            string Interface = "";

            GenericLinMessageStruct linMsgStruct = new GenericLinMessageStruct()
            {

                IsRxMessage = isRxMessage,
                TimeStamp = fpgaTimeStamp,
                Data = serialData.Take(serialData.Count()).ToArray(),
                Interface = Interface
            };

            return new GenericLinMessage(linMsgStruct);
        }
        #endregion

        #region Bit information

        /// <summary>
        /// Support for the new stream format.
        /// 
        /// 
        /// 24.08.2018
        /// 
        /// (see iFEMAPC-565  Architecture-Task: CAN Streaming API)
        /// 
        /// 1) The extra MCU timestamp was added to be consistent with the block data format. There currently is no plan to support this.
        ///     - From above email, the extra mcu timestamp was not supported because it wasn't needed. I assumed that might change in the future, but anyway, I removed that.
        ///     - I also shifted controllindicator and command to the front. I think it is a better place since (1) it only appears once  and (2) it is more consistent with the reality of the header because controllindicator and command got an own byte and are not part of the payload.
        ///     
        /// 
        /// </summary>
        private static class Stream
        {
            /// <summary>
            /// Checks if the source is from the CAN bus.
            /// </summary>
            public static bool IsCanSource(List<byte> MessageBytes)
            {
                int SourceOnContoller = GetSourceOnController(MessageBytes);

                // 10 and 11 are the CAN source numbers in the upper nibble of byte 5.
                return SourceOnContoller == 10 || SourceOnContoller == 11;
            }


            /// <summary>
            /// Checks if the source is a serial (LIN) source.
            /// </summary>
            public static bool IsSerialSource(List<byte> MessageBytes)
            {
                int SourceOnContoller = GetSourceOnController(MessageBytes);
                return SourceOnContoller == 1 || SourceOnContoller == 2 || SourceOnContoller == 3 || SourceOnContoller == 4 || SourceOnContoller == 5;
            }


            /// <summary>
            /// RENDANORControllerStreaming_X. Defines the source of a message on a pe3 microcontroller chip.
            /// </summary>
            public static int GetSourceOnController(List<byte> MessageBytes)
            {
                // Upper nibble of HeaderByte 5.
                return (MessageBytes[5] & 0xF0) >> 4;   //1111 0000
            }

            /// <summary>
            /// Takes in a complete read written message and evaluates its lenth.
            /// 
            /// Attention: Is not working for CanXt callback function. There the streaming message is deserialized.
            /// </summary>
            public static int GetStreamFrameLength(List<byte> MessageBytes)
            {
                // The 16-bit big-endian length sits in bytes 7 and 8: 0x01, 0x2C gives 300. The
                // frame needs at least 9 bytes.
                return MessageBytes[7] * 256 + MessageBytes[8];
            }


        }



        /// <summary>
        /// One LIN Trace Message is 12 byte.
        /// The serial stream contains multiple LIN Trace messages.
        /// Header length can be lesser than 10 bytes, because timestamps in streaming messages are inside the "SerialTrace" content.
        /// </summary>
        private static class SerialStream
        {
            /// <summary>
            /// PE3 / PE4 microcompuer does not support timestamps in each message in a stream.
            /// </summary>
            public static bool HasTimestamp(List<byte> MessageBytes, int HeaderLength)
            {
                // Looks at index HeaderLength + 1, not at the first byte after the header.
                return IsTimestampFlag(MessageBytes[HeaderLength + 1]);  //0x00 -> LIN, 0x08 -> CAN
            }

            /// <summary>
            /// In SerialSource Message (LIN) the first byte is a timestamp,i dont know why. The SERIAL_START is on byte position 1.
            /// Can cause faults => return bit 0  == 1
            /// </summary>
            public static bool IsSerialMessageStart(List<byte> MessageBytes, int currentIndex)
            {
                // A start tag is any byte with bit 0 set.
                return (MessageBytes[currentIndex] & 0X1) == 0x1;
            }

            /// <summary>
            /// Currently (04.04.) LIN tx is not used.
            /// LIN tx message has to be implemented, difference to LIN rx message only RX bit.
            /// 
            /// Can cause faults => return bit 1 ==1
            /// </summary>
            public static bool IsRxMessage(List<byte> MessageBytes, int currentIndex)
            {
                // Rx is taken from 0x4, bit 2, and only on a start tag.
                return (MessageBytes[currentIndex] & 0x4) == 0x4 && IsSerialMessageStart(MessageBytes, currentIndex);

            }

            /// <summary>
            /// IsDataframeByte.
            /// 04.04 - Currently only the stream is available. There is no difference between LINRX / LINTX.
            /// </summary>
            public static bool IsMessageByte(List<byte> MessageBytes, int currentIndex)
            {
                // Needs an upper-nibble bit set and bit 0 clear, so a zero byte or a start tag
                // both end the run.
                return (MessageBytes[currentIndex] & 0XF0) != 0 && !IsSerialMessageStart(MessageBytes, currentIndex);
            }

            /// <summary>
            /// Flag indicates a 4byte timestamp of a LIN Trace Message.
            /// </summary>
            public static bool IsTimestampFlag(byte ByteToCheck)
            {
                //Standard stream does not have timestamp at all.
                return ByteToCheck == 0x08;
            }

            /// <summary>
            /// Takes the 4 byte microcontroller timestamp.
            /// 
            /// Normaly not inside the set.
            /// </summary>
            public static byte[] GetUcTimestamp(List<byte> MessageBytes, int HeaderLength)
            {
                // Reads four flag/value pairs from HeaderLength + 1, 8 bytes in all, which matches
                // the 8-byte skip in GetGenericLinMessages. Any missing 0x08 flag throws, and the
                // bytes keep their arrival order.
                int TimestampLength = 4;

                byte[] microControlTimestamp = new byte[TimestampLength];

                int starterIndex = HeaderLength + 1;

                for (int x = 0; x < TimestampLength; x++)
                {
                    //MessageStart
                    if (IsTimestampFlag(MessageBytes[starterIndex]))
                    {
                        starterIndex += 1;
                        microControlTimestamp[x] = MessageBytes[starterIndex];
                        starterIndex += 1;
                    }
                    else
                        throw new Exception("Could not evaluate UcTimestamp of Serial message.");

                }

                // Not used yet. 

                return microControlTimestamp;


            }



        }

        #endregion
    }
}
