// PLACEHOLDER: to be written (issue 6)
using Xamarin.Forms;
using System.Threading.Tasks;
namespace CashMobile
{
    public partial class ModificarNotaPage : ContentPage
    {
        public ModificarNotaPage(Config.Cfg_Tpv a, Objetos.Obj_Mesa b, Objetos.Obj_Nota_Ca c, Objetos.Obj_Camarero d) { }
        public Task CargarIni() => Task.CompletedTask;
        public void AsignarPrecio(double x) { }
        public void AsignarEliminar(double x) { }
        public void AsignarRecuperar(double x) { }
    }
}
