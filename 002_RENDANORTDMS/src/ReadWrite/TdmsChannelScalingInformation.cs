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
        /// Combines the new values with the stored ones by multiplying the gains and adding the
        /// offsets; (2,-10) with (0.5,-1000) gives (1,-1010).
        /// </summary>
        public void RecalculateScalingInformation(double gain, double offset)
        {
            this.gain *= gain;
            this.offset += offset;
        }
    }
}
