namespace Norrimex
{
    /// <summary>
    /// Sottomenu del menu principale del CAD (AnCadMenuSubDlg.ViewSubMenu).
    /// </summary>
    public enum AnSubMenuType
    {
        None,
        File,
        Format,
        Insert,
        Modify,
        Draw,
        Edit,
        Tools,
        View
    }
}
