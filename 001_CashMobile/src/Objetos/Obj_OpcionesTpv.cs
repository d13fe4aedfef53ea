/*
 * Describes one TPV option button; a new instance is hidden and inactive with zero width and no
 * image.
 */
using Xamarin.Forms;

namespace CashMobile.Objetos
{
    public class Obj_OpcionesTpv
    {
        public string NombreBoton { get; set; }
        public string Descripcion { get; set; }
        public Color ColorBtn { get; set; }
        public Color TextColorBtn { get; set; }
        public Image Imagen { get; set; }
        public bool Visible { get; set; }
        public bool Activo { get; set; }
        public double Ancho { get; set; }

        public Obj_OpcionesTpv()
        {
            NombreBoton = "";
            Descripcion = "";
            // Literal RGB values equal to ColorGrisFuerte and ColorGrisFlojo, so changing the
            // Cfg_Global palette does not affect them.
            ColorBtn = Color.FromRgb(153, 152, 157);
            TextColorBtn = Color.FromRgb(236, 237, 239);
            Imagen = null;
            Visible = false;
            Activo = false;
            Ancho = 0;
        }
    }
}
