// Stand-in for the ADODB type library's interfaces _ADO and Recordset (msado15.dll), on which the History
// Converter's own interop declarations build; no member of them is called.
namespace ADODB
{
    public interface _ADO
    {
    }

    public interface Recordset
    {
    }
}
