namespace RENDANOR.LTT.MesDat
{
    /// <summary>
    /// How a model opens its store in Initialize: a Writer creates what is missing (folder,
    /// database), a Reader needs it to exist already.
    /// </summary>
    public enum ModelDirection
    {
        Reader,
        Writer
    }
}
