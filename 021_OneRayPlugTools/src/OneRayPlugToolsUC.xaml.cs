/*
 * Lists the host's tool commands and opens the pane of the chosen tool. A tool can be chosen by
 * selecting a list item or by clicking an element tagged with a command. Both paths clear
 * IsCurrent on every listed command, set it on the chosen one, then ask the context to show that
 * command's pane on its side.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OneRayPlug;

namespace OneRayPlugTools
{
    /// <summary>
    /// Interaction logic for OneRayPlugToolsUC.xaml
    /// </summary>
    public partial class OneRayPlugToolsUC : OneRayUC
    {
        public OneRayPlugToolsUC(OneRayContext cContext)
        {
            InitializeComponent();
            Context=cContext;
            Name="ONERAY_TOOLS_PANE";
        }

        private void m_cToolsList_SelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            // SelectionChanged also fires when the selection is cleared, and then there is no
            // command to cast or show.
            if(m_cToolsList.SelectedItem==null)
                return;

            OneRayCommander cCommand=(OneRayCommander)m_cToolsList.SelectedItem;

            // Clearing every flag before setting one leaves at most one command marked current.
            foreach(OneRayCommander c in m_cToolsList.Items)
            {
                c.IsCurrent=false;
            }

            cCommand.IsCurrent=true;

            Context.ShowPane(cCommand.CMD,cCommand.Side);
        }

        private void OneRayUC_Loaded(object sender,RoutedEventArgs e)
        {
            // The list is bound to the context's commands when the pane loads.
            m_cToolsList.ItemsSource=Context.ToolsCommands;
        }

        private void m_cBackGround_MouseDown(object sender,MouseButtonEventArgs e)
        {
            FrameworkElement cRect=sender as FrameworkElement;
            // The clicked element's Tag is expected to hold the command it stands for.
            OneRayCommander cCmd=cRect.Tag as OneRayCommander;

            foreach(OneRayCommander c in m_cToolsList.Items)
            {
                c.IsCurrent=false;
            }

            cCmd.IsCurrent=true;

            Context.ShowPane(cCmd.CMD,cCmd.Side);
        }

    }
}
