/*
 * Describes one function button: name, description, colours, image, visibility, enabled state and
 * width.
 */
using Xamarin.Forms;

namespace CashMobile.Objetos
{
    public class Obj_FuncionesTpv
    {
        public string NombreBoton { get; set; }
        public string Descripcion { get; set; }
        public Color ColorBtn { get; set; }
        public Color TextColorBtn { get; set; }
        public string Imagen { get; set; }
        public bool Visible { get; set; }
        public bool Activo { get; set; }
        public double Ancho { get; set; }
        /// <summary>
        /// A new button starts hidden and inactive with zero width, empty texts and fixed RGB
        /// colours, so callers must set Visible and Activo to show it.
        /// </summary>
        public Obj_FuncionesTpv()
        {
            NombreBoton = "";
            Descripcion = "";
            ColorBtn = Color.FromRgb(236, 237, 239);
            TextColorBtn = Color.FromRgb(153, 152, 157);
            Imagen = "";
            Visible = false;
            Activo = false;
            Ancho = 0;
        }
    }
}
