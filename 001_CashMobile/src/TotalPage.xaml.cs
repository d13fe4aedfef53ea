// PLACEHOLDER: to be written (issue 5)
using Xamarin.Forms;
namespace CashMobile
{
    public partial class TotalPage : ContentPage
    {
        public TotalPage(Config.Cfg_Tpv a, Objetos.Obj_Nota_Ca b, Objetos.Obj_Camarero c, Objetos.Obj_Mesa d) { }
        public void AsignarFormaCobro(double x) { }
    }
}
