namespace EvroTec.Gui.Wizard.PBCeilAddAndEditDialog
{
    /// <summary>Operazione che il dialogo controsoffitto sta eseguendo.</summary>
    public enum PBCeilAddAndEditTypeOP
    {
        OP_TYPE_ADD,
        OP_TYPE_MODIFY
    }
}
