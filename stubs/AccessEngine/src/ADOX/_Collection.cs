// Stand-in for the ADOX type library's collection interface _Collection (msadox.dll), on which the History
// Converter's own interop declarations build; no member of it is called.
namespace ADOX
{
    public interface _Collection
    {
    }
}
