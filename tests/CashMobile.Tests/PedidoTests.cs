/*
 * Tests order taking on a table's TPV page: opening a table, adding articles by box, by typed
 * price, as an extra or by barcode, editing a pending line, sending, cancelling and pre-billing.
 * MasDatos adds an open-price article, stock for CAÑA, barcodes, and barcode entry in the saved
 * configuration. The two flags it reads let a test vary that data, so they must be set before
 * AbrirMesa1 starts the app. NotaEnviada puts a sent order on table 1 for the tests that need one.
 * Checks read the TpvPage's LisNota list directly, as well as the screen text and database rows.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace CashMobile.Tests
{
    /// <summary>J5-J12: a table opened from the plan, its order taken, sent, cancelled or pre-billed.</summary>
    public class PedidoTests : Restaurante
    {
        /// <summary>
        /// Both are false by default, which grants negative quantities and keeps the extra groups.
        /// A test must set one before PlanoTrasLicencia, because MasDatos runs only inside
        /// Arrancar.
        /// </summary>
        bool sinNegativo, sinExtras;

        /// <summary>VARIOS (price asked: its tariff price is Cfg PrecioVarios, -0.01); AGUA has barcode 789, LIMON (in no group) 456.</summary>
        protected override void MasDatos()
        {
            // Sets TPVNegativo on every permission row; J9_CantidadNegativaSinPermisoNo turns it
            // off, which hides the minus key.
            Db.Execute("Datos", "UPDATE Empleado_Permi SET TPVNegativo = @N", ("@N", sinNegativo ? 0 : 1));
            // Emptying Extra_Ca leaves articles and their group untouched, which
            // J6_SinExtrasTambienMuestraLosArticulos checks.
            if (sinExtras) Db.Execute("Datos", "DELETE FROM Extra_Ca");
            Db.Execute("Datos", "INSERT INTO Articulo (CodigoLocal, ArticuloID, Descripcion, Extras, CantExtras, Coste, Prioridad, Menu, TipoIva, Impresora, Impresora2, Impresora3, Impresora4, Familia, Color) VALUES (1, 102, 'VARIOS', 0, 0, 0, 1, 0, 2, 1, 0, 0, 0, 1, 1)");
            // Posi 30 places VARIOS after CAÑA (10) and AGUA (20), so it is box index 2.
            Db.Execute("Datos", "INSERT INTO Grup_Cu (CodigoLocal, Grupo, Posi, ArticuloID, Activo) VALUES (1, 1, 30, 102, 1)");
            Db.Execute("Datos", "INSERT INTO Tarifa_cu (CodigoLocal, ArticuloID, Tarifa, Precio) VALUES (1, 102, 1, -0.01)");
            // A stock of 10 CAÑA; sending one in J10 leaves 9.
            Db.Execute("Datos", "INSERT INTO StockOut (CodigoLocal, ArticuloID, Descripcion, Familia, Cantidad, Estado, Activo) VALUES (1, 100, 'CAÑA', 1, 10, 1, 1)");
            Db.Execute("Datos", "INSERT INTO Articulo_CBarras (CodigoLocal, ArticuloID, CodigoBarras) VALUES (1, 101, '789'), (1, 200, '456')");
            // A fresh configuration with barcode entry on is written over the ConfigTPV saved by
            // Datos; the update has no WHERE, so it applies to every row of CfCashMobile, and
            // Datos inserts one.
            var cfg = Configuracion();
            cfg.CodigoBarras = true;
            Db.Execute("Config", "UPDATE CfCashMobile SET ConfigTPV = @Cfg", ("@Cfg", Newtonsoft.Json.JsonConvert.SerializeObject(cfg)));
        }

        /// <summary>Table 1 holds a sent order: 2 CAÑA, 3 diners.</summary>
        void NotaEnviada()
        {
            // 3 diners differs from table 1's Personas 2 in Mesas, so lbComensales 3 in J5 shows
            // that the note was loaded.
            Db.Execute("Datos", "INSERT INTO Notas_Ca (CodigoLocal, Sala, Mesa, Cuenta, Estado, Personas, HoraApertura, OperadorAbre, HoraPedido, NumPedido, UltimMensaje, Promocion) VALUES (1, 0, 1, 0, 1, 3, @H, 1, @H, 1, 0, 0)", ("@H", DateTime.Now));
            Db.Execute("Datos", "INSERT INTO Notas_Cu (CodigoLocal, Sala, Mesa, Cuenta, Posi, ArticuloID, Descripcion, Cantidad, Precio, Importe, PrecioBruto, ImporteBruto, Coste, PrecioIni, PrecioIniBruto, Prioridad, Tipo, Iva, IvaIncluido, Hora, Tarifa, Impresora, Impresora2, Impresora3, Impresora4, Menu, Operador) VALUES (1, 0, 1, 0, 1, 100, 'CAÑA', 2, 2.5, 5, 2.5, 5, 0.5, 2.5, 2.5, 1, 'A', 2, 1, @H, 1, 1, 0, 0, 0, 0, 1)", ("@H", DateTime.Now));
        }

        /// <summary>The plan, then table 1 opened by a tap.</summary>
        TpvPage AbrirMesa1()
        {
            PlanoTrasLicencia();
            Phone.Tap("1 M1");
            // The cast throws if the tap did not open a TpvPage.
            return (TpvPage)Phone.CurrentPage;
        }

        [Fact]
        public void J5_AbrirMesa()
        {
            NotaEnviada();
            PlanoTrasLicencia();
            // Blocked by terminal 5, not by this handheld's terminal 2, so the tap is refused.
            Db.Execute("Datos", "UPDATE Mesas SET Bloqueada = 5 WHERE Mesa = 2");
            // Queued before the tap, because the refusal dialog takes its answer from
            // Phone.Answers when it appears.
            Phone.Answers.Enqueue("Aceptar");
            Phone.Tap("2 M2");
            Assert.Equal("Mesa Bloqueada por el terminal 5", Phone.Dialogs.Last().Message);
            // btnEntrarMesa opens the keypad to type a table number instead of tapping a table.
            Phone.Tap("btnEntrarMesa");
            // Table 9 is not in Mesas, so the app reports that it doesn't exist.
            Phone.Tap("9");
            Phone.Answers.Enqueue("Aceptar");
            Phone.Tap("calculadora_aceptar.png");
            Assert.Contains("no existe", Phone.Dialogs.Last().Message);
            // The keypad stays open after the error, so 1 is typed straight away.
            Phone.Tap("1");
            Phone.Tap("calculadora_aceptar.png");
            string tpv = Phone.Screen();
            Assert.IsType<TpvPage>(Phone.CurrentPage);
            Assert.Contains("lbMesa: 1", tpv);
            Assert.Contains("lbComensales: 3", tpv);
            Assert.Matches("0: --- ORDEN 1 ---\n  1: 2 \\| CAÑA +\\| 5,00", tpv);
            // Opening table 1 blocks it with 2, this handheld's NumTerminal in CfCashMobile, while
            // table 2 keeps terminal 5's block.
            Assert.Equal(2, Db.Scalar("Datos", "SELECT Bloqueada FROM Mesas WHERE Mesa = 1"));
            Assert.Equal(5, Db.Scalar("Datos", "SELECT Bloqueada FROM Mesas WHERE Mesa = 2"));
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void J6_AnadirArticulo()
        {
            var tpv = AbrirMesa1();
            // Box 0 is CAÑA, added at its tariff price of 2,50.
            Phone.Select("cvGrupCu_Cajas", 0);
            Assert.Contains("list lvNota: \n  0: CAÑA", Phone.Screen());
            // Box 2 is VARIOS, whose price is asked on the keypad.
            Phone.Select("cvGrupCu_Cajas", 2);
            Assert.Contains("Entrar PRECIO", Phone.Screen());
            Phone.Tap("3");
            Phone.Tap("calculadora_aceptar.png");
            Assert.Contains("1: VARIOS", Phone.Screen());
            // The 3 typed becomes VARIOS's gross price of 3,0.
            Assert.Equal(new[] { 2.5, 3.0 }, tpv.LisNota.Select(l => l.PrecioBruto));
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void J6_SinExtrasTambienMuestraLosArticulos()
        {
            sinExtras = true;
            AbrirMesa1();
            // With Extra_Ca empty, the group boxes still list CAÑA and AGUA.
            Assert.Contains("collection cvGrupCu_Cajas: \n  0: CAÑA\n  1: AGUA", Phone.Screen());
        }

        [Fact]
        public void J7_AnadirExtra()
        {
            var tpv = AbrirMesa1();
            Phone.Select("cvGrupCu_Cajas", 0);
            Phone.Select("cvGrupCu_Cajas", 1);
            // Selects CAÑA as the line the extra attaches to.
            Phone.Select("lvNota", 0);
            Phone.Tap("btnGrupoExtra");
            Phone.Select("cvExtraCa", 0);
            Phone.Select("cvExtraCu_Cajas", 0);
            // LIMON is inserted right after CAÑA and before AGUA, marked with an asterisk.
            Assert.Contains("0: CAÑA\n  1: LIMON  *\n  2: AGUA", Phone.Screen());
            var extra = tpv.LisNota[1];
            // Tipo E marks an extra line: article 200 at 0,20 with quantity 1.
            Assert.Equal(("E", 200, 0.2, 1.0), (extra.Tipo, extra.ArticuloID, extra.PrecioBruto, extra.Cantidad));
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void J8_CodigoDeBarras()
        {
            var tpv = AbrirMesa1();
            Phone.Tap("btnCodBarras");
            // An unknown code shows CODIGO NO ENCONTRADO and leaves the keypad open for the next
            // code.
            Phone.Tap("9", 2);
            Phone.Tap("calculadora_aceptar.png");
            Assert.Contains("lbNumero: CODIGO NO ENCONTRADO", Phone.Screen());
            foreach (var cifra in "789") Phone.Tap(cifra.ToString());
            Phone.Tap("calculadora_aceptar.png");
            Assert.Contains("list lvNota: \n  0: AGUA", Phone.Screen());
            Assert.Equal(1.8, tpv.LisNota.Single().PrecioBruto);
            // 456 finds LIMON, which no group box lists.
            foreach (var cifra in "456") Phone.Tap(cifra.ToString());
            Phone.Tap("calculadora_aceptar.png");
            Assert.Equal(("LIMON", 200), (tpv.LisNota.Last().Descripcion, tpv.LisNota.Last().ArticuloID));
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void J9_EditarLineaPendiente()
        {
            var tpv = AbrirMesa1();
            Phone.Select("cvGrupCu_Cajas", 0);
            var linea = tpv.LisNota.Single();
            Phone.Tap("btnCantidad");
            Assert.Contains("Entrar CANTIDAD", Phone.Screen());
            // Minus before 3 gives a quantity of -3, which is allowed because TPVNegativo is 1
            // here.
            Phone.Tap("-");
            Phone.Tap("3");
            Phone.Tap("calculadora_aceptar.png");
            Phone.Tap("btnPrecio");
            Phone.Tap("4");
            Phone.Tap("calculadora_aceptar.png");
            // -3 × 4 = -12 gross amount.
            Assert.Equal((-3.0, 4.0, -12.0), (linea.Cantidad, linea.PrecioBruto, linea.ImporteBruto));
            Phone.Tap("btnTexto");
            Phone.Type("edTexto", "CAÑA GRANDE");
            Phone.Tap("btnAceptar");
            // The priority menu takes this queued answer when btnPrioridad opens it.
            Phone.Answers.Enqueue("Prioridad 3");
            Phone.Tap("btnPrioridad");
            Phone.Tap("btnInvitar");
            Assert.Equal("CAÑA GRANDE", linea.Descripcion);
            Assert.Contains("list lvNota: \n  0: CAÑA GRANDE  *", Phone.Screen());
            // Inviting sets Tipo G and ImporteBruto 0, while PrecioIniBruto keeps the 2,50 tariff
            // price rather than the 4 typed.
            Assert.Equal(("G", 3, 0.0, 2.5), (linea.Tipo, linea.Prioridad, linea.ImporteBruto, linea.PrecioIniBruto));
            Phone.Tap("btnBorrar");
            // btnBorrar removes the only pending line.
            Assert.Empty(tpv.LisNota);
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void J9_CantidadNegativaSinPermisoNo()
        {
            sinNegativo = true;
            AbrirMesa1();
            Phone.Select("cvGrupCu_Cajas", 0);
            Phone.Tap("btnCantidad");
            Assert.Contains("Entrar CANTIDAD", Phone.Screen());
            // With TPVNegativo 0 the minus key is hidden, and tapping a hidden element throws
            // HostException.
            Assert.Contains("is hidden", Assert.Throws<Host.HostException>(() => Phone.Tap("-")).Message);
        }

        [Fact]
        public void J10_EnviarACocina()
        {
            var tpv = AbrirMesa1();
            Phone.Select("cvGrupCu_Cajas", 0);
            Phone.Select("cvGrupCu_Cajas", 1);
            // Sending stores both lines and returns to the plan.
            Phone.Tap("btnEnviar");
            Assert.IsType<PlanoMesasPage>(Phone.CurrentPage);
            Assert.Equal(0, Db.Scalar("Datos", "SELECT Bloqueada FROM Mesas WHERE Mesa = 1"));
            // The 2 diners come from table 1's Personas in Mesas.
            Assert.Equal(2, Db.Scalar("Datos", "SELECT Personas FROM Notas_Ca WHERE Mesa = 1"));
            var lineas = Db.Query("Datos", "SELECT ArticuloID, Cantidad, ImporteBruto FROM Notas_Cu WHERE Mesa = 1 ORDER BY Posi");
            Assert.Equal(new[] { "100 1 2,5", "101 1 1,8" }, lineas.Select(l => string.Join(" ", l)));
            // 10 - 1 CAÑA sent = 9.
            Assert.Equal(9.0, Db.Scalar("Datos", "SELECT Cantidad FROM StockOut WHERE ArticuloID = 100"));
            // One order job for physical printer 7 and table 1, whose lines follow in Buffer_Ped
            // in Posi order.
            Assert.Equal("Ped 7 1", string.Join(" ", Db.Query("Impre", "SELECT Proceso, Fisica, Mesa FROM Buffer_Ges").Single()));
            Assert.Equal(new[] { "CAÑA", "AGUA" }, Db.Query("Impre", "SELECT Descripcion FROM Buffer_Ped ORDER BY Posi").Select(l => l[0]));
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void J11_AnularYSalir()
        {
            NotaEnviada();
            var tpv = AbrirMesa1();
            Phone.Select("cvGrupCu_Cajas", 1);
            // Continuar keeps the phone on the same TpvPage with the pending AGUA.
            Phone.Answers.Enqueue("Continuar");
            Phone.Tap("btnAnular");
            Assert.Same(tpv, Phone.CurrentPage);
            // Anular y Salir drops the pending AGUA and goes back to the plan.
            Phone.Answers.Enqueue("Anular y Salir");
            Phone.Tap("btnAnular");
            Assert.IsType<PlanoMesasPage>(Phone.CurrentPage);
            // Both dialogs offered the same three buttons, so Distinct leaves one entry.
            Assert.Equal(new[] { "[Anular y Salir] [Continuar] [Cancelar]" }, Phone.Dialogs.Select(d => string.Join(" ", d.Buttons.Select(x => "[" + x + "]"))).Distinct());
            Assert.Equal(0, Db.Scalar("Datos", "SELECT Bloqueada FROM Mesas WHERE Mesa = 1"));
            // Only the sent 2 CAÑA remain, and no print job was queued.
            Assert.Equal("100 2", string.Join(" ", Db.Query("Datos", "SELECT ArticuloID, Cantidad FROM Notas_Cu").Single()));
            Assert.Equal(0, Db.Scalar("Impre", "SELECT COUNT(*) FROM Buffer_Ges"));
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void J12_Proforma()
        {
            NotaEnviada();
            AbrirMesa1();
            Phone.Tap("btnProforma");
            Assert.IsType<PlanoMesasPage>(Phone.CurrentPage);
            // Estado 2 marks the pre-bill; PlanoTests J4 shows a table in that state in red.
            Assert.Equal(2, Db.Scalar("Datos", "SELECT Estado FROM Notas_Ca WHERE Mesa = 1"));
            // The pre-bill goes to physical printer 5, the bill printer of CfImpreFacturas, not to
            // the kitchen's 7.
            Assert.Equal("Pro 5 1", string.Join(" ", Db.Query("Impre", "SELECT Proceso, Fisica, Mesa FROM Buffer_Ges").Single()));
            Assert.Equal("1 Hacer Proforma", string.Join(" ", Db.Query("Datos", "SELECT Mesa, Detalle FROM Registros_Proforma").Single()));
            Assert.Equal(0, Db.Scalar("Datos", "SELECT Bloqueada FROM Mesas WHERE Mesa = 1"));
            Assert.Empty(Phone.Errors);
        }

        public override void Dispose()
        {
            // Const_General is static and outlives this test instance, so the flag is cleared
            // before the next test builds its own app.
            Constantes.Const_General.VerCodBarras = false;
            base.Dispose();
        }
    }
}
