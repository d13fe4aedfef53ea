/*
 * Builds nine fixed button descriptors without touching the database. They use a light background
 * (236, 237, 239) and grey text (153, 152, 157). Buttons given an image, here btnLupa and
 * btnBorrar, get the grey background instead.
 */
using System;

using Xamarin.Forms;
using CashMobile;
using CashMobile.Objetos;

namespace CashMobile.BD
{
    public class BD_FuncionesTpv
    {
        public Obj_FuncionesTpv btnCantidad { get; set; }
        public Obj_FuncionesTpv btnPrecio { get; set; }
        public Obj_FuncionesTpv btnTarifa { get; set; }
        public Obj_FuncionesTpv btnInvitar { get; set; }
        public Obj_FuncionesTpv btnPrioridad { get; set; }
        public Obj_FuncionesTpv btnMenu { get; set; }
        public Obj_FuncionesTpv btnTexto { get; set; }

        public Obj_FuncionesTpv btnLupa { get; set; }
        public Obj_FuncionesTpv btnBorrar { get; set; }

        public BD_FuncionesTpv()
        {
            // Only btnCantidad's name has a trailing space, and lookups by NombreBoton must match
            // it exactly.
            btnCantidad = Cargar("btnCantidad ", "Cantidad", "");
            btnPrecio = Cargar("btnPrecio", "Precio", "");
            btnTarifa = Cargar("btnTarifa", "Tarifa", "");
            btnInvitar = Cargar("btnInvitar", "Invitar", "");
            // btnPrioridad is labelled Orden.
            btnPrioridad = Cargar("btnPrioridad", "Orden", "");
            btnMenu = Cargar("btnMenu", "Menu", "");
            btnTexto = Cargar("btnTexto", "Texto", "");
            btnLupa = Cargar("btnLupa", "Ver", "lupa.png");
            btnBorrar = Cargar("btnBorrar", "-", "borrar.png");

        }

        private Obj_FuncionesTpv Cargar(string _Boton, string _Descripcion, string _Imagen)
        {
            Obj_FuncionesTpv _iCm = new Obj_FuncionesTpv()
            {
                NombreBoton = _Boton,
                Descripcion = _Descripcion,
                ColorBtn = Color.FromRgb(236, 237, 239),
                TextColorBtn = Color.FromRgb(153, 152, 157),
                Imagen = _Imagen,
                Visible = true,
                Activo = true,
                Ancho = 0,
            };
            // Example: btnLupa passes lupa.png, so its background becomes 153, 152, 157, the same
            // grey as its text colour.
            if (!String.IsNullOrEmpty(_Imagen))
            {
                _iCm.ColorBtn = Color.FromRgb(153, 152, 157);
            }
            return _iCm;
        }
    }
}
