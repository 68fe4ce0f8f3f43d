/*
 * Holds one LIN frame taken from a GenericLinMessageStruct, whose Data array starts with the
 * identifier byte, and formats it as a tab-separated text line for ASCII logging. Id and Payload
 * are computed from Data on each read. The text line has no separate identifier column: it prints
 * the full Data length and all of Data, identifier included, as hex.
 */
using System;
using System.Linq;
using System.Text;

using RENDANOR.TDMS.ReadWrite;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    /// <summary>
    /// Class to log LIN messages as ASCII/CSV.
    /// </summary>
    public class GenericLinMessage : EventAggregatorMessage,GenericMessage, ISupportAscii
    {
        public string Interface { get; }
        public DateTime TimeStamp { get; }
        public bool IsRxMessage { get; }

        /// <summary>
        /// Payload including ID (first byte) and data. Must contain as many items as DLC.
        /// </summary>
        public byte[] Data { get; }

        /// <summary>
        /// LIN payload
        /// </summary>
        public byte[] Payload
        {
            get
            {
                // Copies everything after the first byte into a new array on each call; an empty
                // Data array makes the size -1, and the allocation throws.
                byte[] dataNoId = new byte[Data.Length - 1];
                Array.Copy(Data, 1, dataNoId, 0, Data.Length - 1);
                return dataNoId;
            }
        }

        /// <summary>
        /// Linind-Id extracted from data
        /// </summary>
        public uint Id { get { return Data[0]; } 
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="GenericLinMessage"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public GenericLinMessage(GenericLinMessageStruct message)
        {
            // mapping of structure members to readonly class members
            Interface = message.Interface;
            TimeStamp = message.TimeStamp;
            IsRxMessage = message.IsRxMessage;
            Data = message.Data;
            // Interface name as publication details, matched by SubscriptionList just as for CAN
            // messages.
            publicationDetails = new PublicationString(message.Interface.ToString());
        }

        public string GetTimestampString(GenericMessageCommons.TimeConversionFormat timeconversionFormat)
        {
            return GenericMessageCommons.GetTimestampString(TimeStamp, timeconversionFormat);
        }


        public byte[] ConvertMessageToByteArray()
        {
            // The default text form uses fractional-seconds timestamps.
            return ConvertMessageToByteArray(GetTimestampString(GenericMessageCommons.TimeConversionFormat.FractionalSeconds), Interface);
        }

        public byte[] ConvertMessageToByteArray(GenericMessageCommons.TimeConversionFormat timeconversionFormat)
        {
            return ConvertMessageToByteArray(GetTimestampString(timeconversionFormat), Interface);
        }

        public byte[] ConvertMessageToByteArray(string TimestampOverride, string InterfaceOverride)
        {
            StringBuilder messageAsText = new StringBuilder();
            // Same widths as the CAN line's first two columns: 16 for the timestamp, 15 for the
            // interface.
            messageAsText.Append($"{TimestampOverride,-16}");
            messageAsText.Append("\t");
            messageAsText.Append($"{InterfaceOverride,-15}");
            messageAsText.Append("\t");
            messageAsText.Append(IsRxMessage ? "Rx   d" : "Tx   d");
            messageAsText.Append("\t");
            // Counts the identifier byte too: an identifier plus 4 data bytes prints 5.
            messageAsText.Append((Data.Count()).ToString());
            messageAsText.Append("\t");
            // Take with the full count keeps every byte, so the whole array, identifier first, is
            // printed.
            messageAsText.Append(GenericMessageCommons.ByteArrayToHexString(Data.Take(Data.Count()).ToArray()));
            messageAsText.Append(Environment.NewLine);
            return Encoding.UTF8.GetBytes(messageAsText.ToString());
        }
    }
}
