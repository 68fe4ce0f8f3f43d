using DevExpress.Xpf.Core;
using System.Windows.Forms;

namespace RENDANOR.LTT.HistoryConverter
{
   /// <summary>
   /// Interaction logic for MainWindow.xaml
   /// </summary>
   public partial class MainWindow : ThemedWindow
   {
      /// <summary>
      /// The view model is assigned by the application at startup, not here.
      /// </summary>
      public MainWindow()
      {
         InitializeComponent();
      }
   }
}
