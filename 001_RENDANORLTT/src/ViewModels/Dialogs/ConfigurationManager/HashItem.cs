/*
 * One row of the comparison table: a configuration part's name, its two hash strings and the
 * outcome. The first constructor fills AreEqual and leaves Status at its default. The second fills
 * Status and leaves AreEqual false. The dialog's summary reads only Status.
 */
namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager
{
    public class HashItem
    {
        public int Id { get; private set; }
        public int ParentId { get; private set; }

        public string Name { get; set; }
        public string Hash1 { get; set; }
        public string Hash2 { get; set; }
        public bool AreEqual { get; set; }
        public HashResultStatus Status { get; set; }

        public HashItem(int parent, int id, string name, string hash1, string hash2, bool areEqual)
        {
            ParentId = parent;
            Id = id;
            Name = name;
            Hash1 = hash1;
            Hash2 = hash2;
            AreEqual = areEqual;
        }

        public HashItem(int parent, int id, string name, string hash1, string hash2, HashResultStatus status)
        {
            ParentId = parent;
            Id = id;
            Name = name;
            Hash1 = hash1;
            Hash2 = hash2;
            Status = status;
        }
    }
}
