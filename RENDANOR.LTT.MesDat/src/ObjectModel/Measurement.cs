namespace RENDANOR.LTT.MesDat.ObjectModel
{
    /// <summary>
    /// A measurement (limit) that gets its own channel group in an MDF file.
    /// </summary>
    public class Measurement
    {
        public uint ID { get; set; }
        public string Name { get; set; }
    }
}
