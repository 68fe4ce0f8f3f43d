namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// Defines the data scaling information of a channel.
    /// </summary>
    public class TdmsChannelScalingInformation
    {
        /// <summary>
        /// Gets the gain of the channel scaling information.
        /// </summary>
        public double gain { get; private set; }

        /// <summary>
        /// Gets the offset of the channel scaling information.
        /// </summary>
        public double offset { get; private set; }

        /// <summary>
        /// Creates a new object of the same-named type in RENDANOR.TDMS.ReadWrite with the current
        /// gain and offset.
        /// </summary>
        internal RENDANOR.TDMS.ReadWrite.TdmsChannelScalingInformation ToInternal () => new RENDANOR.TDMS.ReadWrite.TdmsChannelScalingInformation( gain , offset );

        /// <summary>
        /// Initializes the data scaling information.
        /// </summary>
        /// <param name="gain">Defines the gain of the scaling information.</param>
        /// <param name="offset">Defines the offset of the scaling information.</param>
        public TdmsChannelScalingInformation ( double gain , double offset )
        {
            this.gain = gain;
            this.offset = offset;
        }

        /// <summary>
        /// Recalculates the gain and the offset of the scaling.
        /// </summary>
        /// <param name="gain">Defines the gain to multiply with.</param>
        /// <param name="offset">Defines the offset to add.</param>
        public void RecalculateScalingInformation ( double gain , double offset )
        {
            // The new scale is applied to the result of the stored one: the gains multiply and the
            // stored offset is scaled by the new gain before the new offset is added. For example,
            // (2, 1) recalculated with (3, 4) becomes (6, 7).
            this.gain   *= gain;
            this.offset = this.offset * gain + offset;
        }
    }
}
