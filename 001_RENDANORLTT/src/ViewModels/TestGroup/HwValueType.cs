/*
 * Hardware value sources PS, TS and TCC, which take the implicit values 0, 1 and 2.
 */
using RENDANOR.LTT.ViewModels.Base;
using System.Windows.Controls;

namespace RENDANOR.LTT.ViewModels.TestGroup
{
    public enum HwValueType
    {
        PS,
        TS,
        TCC
    }
}
