namespace EvroTec.Gui.Wizard.PBFloorAddAndEditDialog
{
    /// <summary>Operazione che il dialogo solaio sta eseguendo.</summary>
    public enum PBFloorAddAndEditTypeOP
    {
        OP_TYPE_ADD,
        OP_TYPE_ADD_FAMILY,
        OP_TYPE_MODIFY
    }
}
