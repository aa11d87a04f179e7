/*
 * A license-status window that returns DialogResult true to let the program go on and false to
 * quit. For subscriptions it shows the days left, turns them red near expiry and hides Continue
 * once they run out. A login path resets the license, opens the activation dialog and passes its
 * success back as this window's result. The other buttons open web pages.
 */
using Norrimex.Class;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Norrimex.Dialogs.Licenza
{
  /// <summary>
  /// Interaction logic for AnLicense2021Dlg.xaml
  /// </summary>
  public partial class AnLicense2021Dlg : System.Windows.Window
  {
    private double m_dDayLeft;
    private bool m_isSubscription;
    private string m_csBuyLinkIT = "https://www.vendor.example/it/store/cart?add_id=52&qadd=1";
    private string m_csBuyLinkEN = "https://www.vendor.example/en/store/cart?add_id=52&qadd=1";
    private string m_csHelpLinkIT = "https://www.vendor.example/it/supporto";
    private string m_csHelpLinkEN = "https://www.vendor.example/en/contacts";
    private string m_csLearnLinkIT = "https://blog.vendor.example/cloud-topografia-e-catasto/";
    private string m_csLearnLinkEN = "https://blog.vendor.example/en/topography-software/";
    private string m_csYoutube = "https://www.youtube.com/user/VendorChannel/featured";

    public AnLicense2021Dlg()
    {
      InitializeComponent();
      // Only the parameterless constructor sets the program name label and the background image;
      // the days-left constructor leaves those to the XAML.
      m_txtProgramName.Content = "MELBELIX 2027";

      base.Background = new ImageBrush(new BitmapImage((new Uri("pack://application:,,,/Norrimex;component/Resources/Melbelix_2027.png"))));
    }

    public AnLicense2021Dlg(double dDayLeft, bool isSubscription)
    {
      // The fields are stored before InitializeComponent, and the controls are changed only after
      // it, because they exist only once it has run.
      m_dDayLeft = dDayLeft;
      m_isSubscription = isSubscription;
      InitializeComponent();

      if (m_isSubscription)
      {
        // The "0" format rounds to a whole number: 3.4 days shows as "3" and 4.6 shows as "5", and
        // both cases also fall under the red threshold below.
        m_txtDayAreMissing.Content = Norrimex.LanguageRes.Language.DayLeft.Replace("<N>", m_dDayLeft.ToString("0"));
        if (m_dDayLeft <= 5)
        {
          m_txtDayAreMissing.Foreground = Brushes.Red;
        }
        // At zero or fewer days Continue is hidden, so the user can only exit or log in again, and
        // the dialog cannot return true through Continue.
        if (m_dDayLeft <= 0)
        {
          m_btnContinue.Visibility = Visibility.Hidden;
          return;
        }
      }
      else
      {
        // For non-subscription licenses the whole days-left element is hidden, so no count
        // appears.
        m_bDayLeft.Visibility = Visibility.Hidden;
      }
    }

    private void m_btnExit_Click(object sender, RoutedEventArgs e)
    {
      this.DialogResult = false;
      this.Close();
    }

    private void m_licenseButton_Click(object sender, RoutedEventArgs e)
    {
      AnCommon.GoToUrl(m_csBuyLinkIT);
    }

    private void m_HelpButton_Click(object sender, RoutedEventArgs e)
    {
      AnCommon.GoToUrl(m_csHelpLinkIT);
    }

    private void m_btnContinue_Click(object sender, RoutedEventArgs e)
    {
      this.DialogResult = true;
      this.Close();
    }

    private void m_LoginButton_Click(object sender, RoutedEventArgs e)
    {
      if (System.Windows.MessageBox.Show(Norrimex.LanguageRes.Language.NewLicenseWarning,
                                                "Melbelix",
                                                MessageBoxButton.YesNo,
                                                MessageBoxImage.Question) == MessageBoxResult.No)
        return;

      // A failed reset only shows an error message, and the login dialog still opens after it.
      if (!LicenseMngr.ResetLicense())
      {
        System.Windows.MessageBox.Show("Error on getting new Melbelix License", "Melbelix");
      }

      AnLoginAndActiveDlg csLogin_Form = new AnLoginAndActiveDlg();
      csLogin_Form.ShowDialog();

      // A full collection runs, and pending finalizers are awaited, before the login result is
      // read.
      System.GC.Collect();
      System.GC.WaitForPendingFinalizers();

      // DialogResult is a nullable bool, so comparing it with true treats both false and null,
      // meaning closed without a result, as a failed login, and this window then stays open.
      if (csLogin_Form .DialogResult==true)
      {
        this.DialogResult = true;
        this.Close();
      }
    }

    private void m_lnkMelbelixLearn_Click(object sender, RoutedEventArgs e)
    {
      AnCommon.GoToUrl(m_csLearnLinkIT);
    }

    private void m_lnkMelbelixYoutube_Click(object sender, RoutedEventArgs e)
    {
      AnCommon.GoToUrl(m_csYoutube);
    }

  }
}
