/*
 * Code-behind of a themed dialog window. The accept button sets DialogResult to true, which closes
 * the window when it was opened with ShowDialog and makes that call return true.
 */
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;

namespace RENDANOR.LTT.HistoryConverter.Views
{
   /// <summary>
   /// Interaction logic for ExcelPreView.xaml
   /// </summary>
   public partial class ExcelPreView : ThemedWindow
   {
      public ExcelPreView()
      {
         InitializeComponent();
      }

      private void acceptButton_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = true;
      }
   }
}
