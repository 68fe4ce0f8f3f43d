/*
 * Holds one CAN frame taken from a GenericCanMessageStruct and formats it as a tab-separated text
 * line for ASCII logging. The constructor copies the struct fields, masks the identifier and uses
 * the interface name as publication details. Every ConvertMessageToByteArray overload ends in the
 * one that builds the line. That overload turns the DLC into a byte count through DlcToDataLength
 * and prints only that many payload bytes as hex.
 */
using System;
using System.Linq;
using System.Text;
using RENDANOR.TDMS.ReadWrite;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    /// <summary>
    /// Class to log CAN messages as ASCII/CSV.
    /// </summary>
    public class GenericCanMessage : EventAggregatorMessage, GenericMessage, ISupportAscii
    {

        public string Interface { get; }

        public uint Id { get; }
        public DateTime TimeStamp { get; }
        public bool IsRxMessage { get; }
        public uint DLC { get; }

        /// <summary>
        /// CAN frame payload, must be longer than actual number of bytes defined by DLC
        /// </summary>
        public byte[] Payload { get; }

        public GenericCanMessage(GenericCanMessageStruct message)
        {
            // mapping of structure members to readonly class members
            Interface = message.Interface;
            // Keeps the low 29 bits, the width of an extended CAN identifier; the top three bits
            // of CanId are cleared.
            Id = message.CanId & 0x1FFFFFFFu;
            TimeStamp = message.TimeStamp;
            IsRxMessage = message.IsRxMessage;
            DLC = message.DLC;
            Payload = message.Data;
            // Publication details are the interface name, so a SubscriptionList selects these
            // messages by interface.
            publicationDetails = new PublicationString(message.Interface.ToString());
        }

        public string GetTimestampString(GenericMessageCommons.TimeConversionFormat timeconversionFormat)
        {
            return GenericMessageCommons.GetTimestampString(TimeStamp, timeconversionFormat);
        }

        /// <returns>a byte array containing an ASCII representation of this object/message</returns>
        public byte[] ConvertMessageToByteArray()
        {
            return ConvertMessageToByteArray(GetTimestampString(GenericMessageCommons.TimeConversionFormat.FractionalSeconds), Interface);
        }

        public byte[] ConvertMessageToByteArray(GenericMessageCommons.TimeConversionFormat timeconversionFormat)
        {
            return ConvertMessageToByteArray(GetTimestampString(timeconversionFormat), Interface);
        }

        /// <summary>
        /// Columns are left-aligned and padded: timestamp to 16 characters, interface to 15 and
        /// identifier to 12, so Id 0x1A5 prints as "0x1A5" plus seven spaces. Direction, byte count
        /// and hex payload follow, all joined by tabs and encoded as UTF-8.
        /// </summary>
        public byte[] ConvertMessageToByteArray(string TimestampOverride, string InterfaceOverride)
        {
            StringBuilder messageAsText = new StringBuilder();
            messageAsText.Append($"{TimestampOverride, -16}");
            messageAsText.Append("\t");
            messageAsText.Append($"{InterfaceOverride, -15 }");
            messageAsText.Append("\t");
            messageAsText.Append($"{"0x" + Id.ToString("X"), -12}");
            messageAsText.Append("\t");
            messageAsText.Append(IsRxMessage ? "Rx   d" : "Tx   d");
            messageAsText.Append("\t");
            messageAsText.Append((DlcToDataLength(DLC)).ToString());
            messageAsText.Append("\t");
            // A payload longer than the byte count is cut to it; for a DLC above 15 the count is
            // -1, so the length column shows -1 and Take yields no bytes.
            messageAsText.Append(GenericMessageCommons.ByteArrayToHexString(Payload.Take(DlcToDataLength(DLC)).ToArray()));
            messageAsText.Append(Environment.NewLine);
            return Encoding.UTF8.GetBytes(messageAsText.ToString());
        }

        /// <summary>
        /// Convert Data Length Code to actual CAN data length
        /// </summary>
        private int DlcToDataLength(uint DLC)
        {
            int ExpectedFrameSize;

            // DLC 0 to 8 is the byte count itself; 9 to 15 follow the CAN FD length steps, e.g. 13
            // gives 32 bytes.
            switch (DLC)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    ExpectedFrameSize = (int)DLC;
                    break;
                case 9:
                    ExpectedFrameSize = 12;
                    break;
                case 10:
                    ExpectedFrameSize = 16;
                    break;
                case 11:
                    ExpectedFrameSize = 20;
                    break;
                case 12:
                    ExpectedFrameSize = 24;
                    break;
                case 13:
                    ExpectedFrameSize = 32;
                    break;
                case 14:
                    ExpectedFrameSize = 48;
                    break;
                case 15:
                    ExpectedFrameSize = 64;
                    break;
                default:
                    ExpectedFrameSize = -1;
                    break;
            }
            return ExpectedFrameSize;
        }
    }
}
