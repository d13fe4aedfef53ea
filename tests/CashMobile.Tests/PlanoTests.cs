/*
 * Tests the floor plan page: which tables each plan draws, their images and colours after a
 * refresh, and the Opciones menu jobs for changing waiter, reloading the configuration and scaling
 * the plan. Each test stores the page from PlanoTrasLicencia in plano, which Mesas reads on the UI
 * thread to get the drawn tables. Opcion answers the Opciones menu through a queued answer, and
 * Guardada reads back the configuration the app saved for handheld 1.
 */
using System.Collections.Generic;
using System.Linq;
using CashMobile.Objetos;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace CashMobile.Tests
{
    /// <summary>J3, J4, J19, J21, J22: the floor plan behind the licence gate and its Opciones menu.</summary>
    public class PlanoTests : Restaurante
    {
        PlanoMesasPage plano;

        /// <summary>The tables drawn: number, text colour, image, left edge.</summary>
        List<(int Mesa, Color Texto, string Imagen, double X)> Mesas() => Phone.Run(() =>
            plano.FindByName<AbsoluteLayout>("alPlano").Children.OfType<Obj_MesaPlano>()
                .Select(m => (m.NumeroMesa, m.TextColor, m.ImagenActual, AbsoluteLayout.GetLayoutBounds(m).X)).ToList());

        void Opcion(string opcion)
        {
            // Queued before the tap, because the menu takes its choice from Phone.Answers.
            Phone.Answers.Enqueue(opcion);
            Phone.Tap("btnOpciones");
        }

        Config.Cfg_Tpv Guardada() => JsonConvert.DeserializeObject<Config.Cfg_Tpv>((string)Db.Scalar("Config", "SELECT ConfigTPV FROM CfCashMobile WHERE NumeroCM = 1"));

        [Fact]
        public void J3_ElegirPlanoDibujaSusMesas()
        {
            plano = PlanoTrasLicencia();
            // Comedor is the plan shown first, with tables 1 and 2.
            Assert.Equal(new[] { 1, 2 }, Mesas().Select(m => m.Mesa));
            Phone.Pick("cbPlano", "Terraza");
            string pantalla = Phone.Screen();
            Assert.Contains("20 T20", pantalla);
            Assert.DoesNotContain("1 M1", pantalla);
            Assert.Equal(new[] { 20 }, Mesas().Select(m => m.Mesa));
        }

        [Fact]
        public void J4_RefrescarPlanoMuestraOcupadasYProformaEnRojo()
        {
            plano = PlanoTrasLicencia();
            Assert.All(Mesas(), m => Assert.Equal("mesa_libre.png", m.Imagen));
            // Table 1 (Estado 1) and table 2 (Estado 2) become occupied, and the plan shows this
            // only after a refresh.
            Db.Execute("Datos", "INSERT INTO Notas_Ca (CodigoLocal, Sala, Mesa, Cuenta, Estado, Personas) VALUES (1, 0, 1, 0, 1, 2), (1, 0, 2, 0, 2, 4)");
            Opcion("Refrescar Plano");
            var mesas = Mesas();
            Assert.Equal(("mesa_ocupada.png", Color.Black), (mesas[0].Imagen, mesas[0].Texto));
            // Estado 2 turns the text red, while Estado 1 keeps black text.
            Assert.Equal(("mesa_ocupada.png", Color.Red), (mesas[1].Imagen, mesas[1].Texto));
        }
            [Fact]
        public void J19_CambiarCamareroPideSuClave()
        {
            plano = PlanoTrasLicencia();
            Opcion("Cambiar Camarero");
            Assert.Contains("LUIS", Phone.Screen());
            // Index 1 is LUIS.
            Phone.Select("lvCamareros", 1);
            Phone.Tap("btnAceptar");
            Assert.Contains("Entre Clave del Camarero", Phone.Screen());
            // 3 is not LUIS's key 2222, so the change is refused and NumOperador stays 1.
            Phone.Tap("3");
            Phone.Tap("calculadora_aceptar.png");
            Assert.Contains("El Pasword para cambiar de Camarero no es correcto", Phone.Screen());
            // Dismisses the error dialog; the waiter list is still open.
            Phone.Answer("Aceptar");
            Assert.Equal(1, Guardada().NumOperador);

            Phone.Tap("btnAceptar");
            // LUIS's ClaveAcceso from Empleado.
            foreach (var tecla in "2222") Phone.Tap(tecla.ToString());
            Phone.Tap("calculadora_aceptar.png");
            Assert.IsType<PlanoMesasPage>(Phone.CurrentPage);
            Assert.Equal((2, "LUIS"), (Guardada().NumOperador, Guardada().NombreOperador));
            Assert.Equal("LUIS", plano._Cfg_Tpv.NombreOperador);
            // Back on the plan its configuration is reloaded; past the licence check ConfigIni shows the waiter.
            Assert.Contains("Licencia no Valida", Phone.Screen());
            // Awaited through RunAsync, so the label is read after ConfigIni has finished.
            Phone.RunAsync(plano.ConfigIni).Wait();
            Assert.Equal("LUIS", Phone.Run(() => plano.FindByName<Label>("lbCamarero").Text));
        }

        [Fact]
        public void J21_RecargarConfiguracionTomaLaNuevaYLimpiaActualizar()
        {
            plano = PlanoTrasLicencia();
            var cfg = Configuracion();
            cfg.Redimensionar = 1;
            // Actualizar = 1 flags handheld 1 for a reload, which Recargar reports as true.
            Db.Execute("Config", "UPDATE CfCashMobile SET ConfigTPV = @Cfg, Actualizar = 1 WHERE NumeroCM = 1", ("@Cfg", JsonConvert.SerializeObject(cfg)));
            Assert.True(new BD.BD_ComprobarRecargarDatos().Recargar(1).Result);

            Opcion("Recargar Configuración");
            // Table 2 now sits at X 3, which is 2,7 / 0,9 × 1.
            Assert.Equal(1, plano._Cfg_Tpv.Redimensionar);
            Assert.Equal(3, Mesas()[1].X);
            // The reload clears Actualizar, read back as a bool, so a second check returns false.
            Assert.Equal(false, Db.Scalar("Config", "SELECT Actualizar FROM CfCashMobile WHERE NumeroCM = 1"));
            Assert.False(new BD.BD_ComprobarRecargarDatos().Recargar(1).Result);
            Assert.Contains("Licencia no Valida", Phone.Screen());
        }

        [Fact]
        public void J22_ReducirYAmpliarPlanoSeGuarda()
        {
            plano = PlanoTrasLicencia();
            // Table 2's left edge is 2,7 at the starting scale of 0,9 (3 × 0,9).
            Assert.Equal(2.7, Mesas()[1].X, 6);
            Opcion("* Reducir Plano");
            // Reducing takes 0,05 off the saved scale and redraws at once: 3 × 0,85 = 2,55.
            Assert.Equal(0.85, Guardada().Redimensionar, 6);
            Assert.Equal(2.55, Mesas()[1].X, 6);
            Assert.Contains("2 M2", Phone.Screen());
            // Ampliar adds the 0,05 back, giving 0,9 and 2,7 again.
            Opcion("* Ampliar Plano");
            Assert.Equal(0.9, Guardada().Redimensionar, 6);
            Assert.Equal(2.7, Mesas()[1].X, 6);
        }
    }
}
