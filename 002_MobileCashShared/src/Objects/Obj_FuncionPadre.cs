/*
 * Wraps the Fun enum of function identifiers inside an otherwise empty class.
 */
namespace MobileCash.Shared.Objects {
    public class Obj_FuncionPadre {
        public Obj_FuncionPadre() { }

        /// <summary>
        /// Members take values from 0 in declaration order, TPV_Cantidad 0 through
        /// Zoom_ConsumoMinimo 13. Inserting a member mid-list renumbers every member after it
        /// wherever the int value is stored.
        /// </summary>
        public enum Fun {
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
            ModificarNota_Recuperar,
            Splash,
            TPV_ConsumoMinimo,
            Zoom_ConsumoMinimo
        }
    }
}
