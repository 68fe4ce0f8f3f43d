/*
 * Code-behind of a themed window whose constructor only loads the XAML layout, with no further
 * logic here.
 */
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace RENDANOR.LTT.HistoryConverter.Views
{
   /// <summary>
   /// Interaction logic for ProgressWindow.xaml
   /// </summary>
   public partial class ProgressWindow : ThemedWindow
   {
      public ProgressWindow()
      {
         InitializeComponent();
      }
   }
}
