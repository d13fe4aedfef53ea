/*
 * Builds default descriptors for six TPV screen buttons (Enviar, Factura, Proforma, Anular,
 * Dividir, Promocion) without touching any database. The constructor calls Cargar once per button,
 * so each descriptor starts with the same grey background, light text, no image, visible, active
 * and width 0.
 */
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Objetos;

namespace CashMobile.BD
{
    public class BD_OpcionesTpv
    {
        public Obj_OpcionesTpv btnEnviar { get; set; }
        public Obj_OpcionesTpv btnFactura { get; set; }
        public Obj_OpcionesTpv btnProforma { get; set; }
        public Obj_OpcionesTpv btnAnular { get; set; }
        public Obj_OpcionesTpv btnDividir { get; set; }
        public Obj_OpcionesTpv btnPromocion { get; set; }

        public BD_OpcionesTpv()
        {
            btnEnviar = Cargar("btnEnviar", "Enviar");
            btnFactura = Cargar("btnFactura", "Factura");
            btnProforma = Cargar("btnProforma", "Proforma");
            btnAnular = Cargar("btnAnular", "Anular");
            btnDividir = Cargar("btnDividir", "Dividir");
            btnPromocion = Cargar("btnPromocion", "Promocion");
        }

        /// <summary>
        /// Returns a new object on each call, so the six buttons never share an instance and each
        /// can be changed on its own.
        /// </summary>
        Obj_OpcionesTpv Cargar(string _Boton, string _Descripcion)
        {
            Obj_OpcionesTpv _result = new Obj_OpcionesTpv
            {
                NombreBoton = _Boton,
                Descripcion = _Descripcion,
                ColorBtn = Xamarin.Forms.Color.FromRgb(153, 152, 157),
                TextColorBtn = Xamarin.Forms.Color.FromRgb(236, 237, 239),
                Imagen = null,
                Visible = true,
                Activo = true,
                Ancho = 0
            };
            return _result;
        }
    }
}
