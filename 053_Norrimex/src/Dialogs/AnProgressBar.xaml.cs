/*
 * A progress window with a message label and a bar that runs from zero to the given maximum. The
 * bar is updated through setters that pass each change to the window's UI thread. A loaded handler
 * recolors the bar's animated fill.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Norrimex.Dialogs
{
  /// <summary>
  /// Interaction logic for AnProgressBar.xaml
  /// </summary>
  public partial class AnProgressBar : System.Windows.Window
  {
    public AnProgressBar() { InitializeComponent(); }

    public AnProgressBar(int nMax, string csMessage)
    {
      InitializeComponent();
      m_csProgressMessage.Content = csMessage;
      m_cProgressBar.Minimum = 0;
      m_cProgressBar.Maximum = nMax;
    }

    public void SetValue(int nValue)
    {
      // Dispatcher.Invoke runs the assignment on the bar's UI thread at Background priority and
      // blocks until it has run, so a worker thread can call this setter while the window stays
      // responsive.
      this.m_cProgressBar.Dispatcher.Invoke(
          new System.Func<double>(() => { return this.m_cProgressBar.Value = nValue; }),
          System.Windows.Threading.DispatcherPriority.Background);
    }

    public void SetMessage(string csMessage)
    {
      this.m_cProgressBar.Dispatcher.Invoke(
          new System.Func<object>(() => { return this.m_csProgressMessage.Content = csMessage; }),
          System.Windows.Threading.DispatcherPriority.Background);
    }

    private void m_cProgressBar_Loaded(object sender, RoutedEventArgs e)
    {
      System.Windows.Controls.ProgressBar bar = (System.Windows.Controls.ProgressBar)sender;
      // ApplyTemplate builds the template's visual tree first, so that FindName can return the
      // "Animation" rectangle whose fill is then set.
      bar.ApplyTemplate();
      Rectangle rect = (Rectangle)bar.Template.FindName("Animation", bar);
      rect.Fill = Brushes.LightSteelBlue;
    }
  }
}
