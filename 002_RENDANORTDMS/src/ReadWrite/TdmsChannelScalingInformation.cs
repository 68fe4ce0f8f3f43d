namespace RENDANOR.TDMS.ReadWrite
{
    /// <summary>
    /// Gain and offset for a linear scale, scaled = gain·raw + offset.
    /// </summary>
    public class TdmsChannelScalingInformation
    {
        public double gain { get; private set; }
        public double offset { get; private set; }

        public TdmsChannelScalingInformation(double gain, double offset)
        {
            this.gain = gain;
            this.offset = offset;
        }

        /// <summary>
        /// Combines the new values with the stored ones, the new scale applied to the stored one's
        /// result: the gains multiply and the stored offset is scaled by the new gain before the new
        /// offset is added; (2,-10) with (0.5,-1000) gives (1,-1005).
        /// </summary>
        public void RecalculateScalingInformation(double gain, double offset)
        {
            this.gain *= gain;
            this.offset = this.offset * gain + offset;
        }
    }
}
