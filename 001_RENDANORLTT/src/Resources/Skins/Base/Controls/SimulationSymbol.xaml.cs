/*
 * Code-behind for a WPF user control; its constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENDANOR.LTT.Resources.Skins.Base.Controls
{
    /// <summary>
    /// Logik für SimulationSymbol.xaml
    /// </summary>
    public partial class SimulationSymbol : UserControl
    {
        public SimulationSymbol()
        {
            InitializeComponent();
        }
    }
}
