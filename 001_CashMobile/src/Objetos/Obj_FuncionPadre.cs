/*
 * Only holds the Fun enum, whose eleven members name functions by prefix: TPV, Total, Plano and
 * ModificarNota.
 */
namespace CashMobile.Objetos
{
    public class Obj_FuncionPadre
    {
        public enum Fun
        {
            TPV_Cantidad,
            TPV_Precio,
            TPV_Descripcion,
            Total_ForCobro,
            Total_Comensales,
            TPV_CambiarAMesa,
            Plano_ConfigBP,
            Plano_CambioCamarero,
            ModificarNota_Precio,
            ModificarNota_Eliminar,
            ModificarNota_Recuperar
        }
    }
}
