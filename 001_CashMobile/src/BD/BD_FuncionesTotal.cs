/*
 * Builds three fixed button descriptors, Factura, Fac. sin Detalle and Salir, without touching the
 * database. Each has a grey background (153, 152, 157) and light text (236, 237, 239).
 */
using System;

using Xamarin.Forms;
using CashMobile;
using CashMobile.Objetos;

namespace CashMobile.BD
{
    public class BD_FuncionesTotal
    {
        public Obj_FuncionesTpv btnFactura { get; set; }
        public Obj_FuncionesTpv btnSinDetalle { get; set; }
        public Obj_FuncionesTpv btnSalir { get; set; }

        public BD_FuncionesTotal()
        {
            // Each name carries a trailing space, so any comparison against NombreBoton must
            // include it.
            btnFactura = Cargar("btnFactura ", "Factura", "");
            btnSinDetalle = Cargar("btnSinDetalle ", "Fac. sin Detalle", "");
            btnSalir = Cargar("btnSalir ", "Salir", "");

        }

        private Obj_FuncionesTpv Cargar(string _Boton, string _Descripcion, string _Imagen)
        {
            Obj_FuncionesTpv _iCm = new Obj_FuncionesTpv()
            {
                NombreBoton = _Boton,
                Descripcion = _Descripcion,
                ColorBtn = Color.FromRgb(153, 152, 157),
                TextColorBtn = Color.FromRgb(236, 237, 239),
                Imagen = _Imagen,
                Visible = true,
                Activo = true,
                Ancho = 0,
            };
            // With an image, the background is set to the same grey as the default.
            if (!String.IsNullOrEmpty(_Imagen))
            {
                _iCm.ColorBtn = Color.FromRgb(153, 152, 157);
            }
            return _iCm;
        }
    }
}
