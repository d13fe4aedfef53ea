namespace CashMobile.Enums
{
    /// <summary>
    /// Positions read in ControlArticulosMenu (CfConfig.ArticulosMenu, five flag characters, the
    /// same layout as BD_CompruebaMenu.Col_ControlArtiMenu). Menus is the warn-on-send flag that
    /// the "E" check of CompruebaCabMenu reads too.
    /// </summary>
    public enum Pos_ControlArticulosMenu
    {
        Menus = 2
    }
}
