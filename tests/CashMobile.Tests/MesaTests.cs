/*
 * Tests table-level jobs of the TPV on table 1, which MasDatos fills with a sent two-line order
 * before the app starts. Each test starts from PlanoTrasLicencia and opens the table by tapping "1
 * M1". It then drives the phone through buttons, lists and the calculator keypad (Teclado), and
 * checks both the screen text and the rows the app wrote to the Datos and Impre databases. Filas
 * flattens query results into one string, so a whole table is compared in a single assertion.
 * Dialogs and menus are answered by queuing the choice in Phone.Answers before the tap that opens
 * them.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace CashMobile.Tests
{
    /// <summary>J13-J18: a table with a sent order, from the TPV: bill, move, diners, kitchen message, zoom, modify.</summary>
    public class MesaTests : Restaurante
    {
        /// <summary>Table 1 holds a sent order opened by ANA at 13:05: 2 CAÑA (order 1) and 1 AGUA (order 2), 6,80.</summary>
        protected override void MasDatos()
        {
            // Only the time of day shows in the app, so the zoom in J17 expects 13:05 for the
            // opening, last order and last message times; the same value fills all three columns.
            var hora = new DateTime(1899, 12, 30, 13, 5, 0);
            // Estado 1 with NumPedido 1 and UltimMensaje 0 is a sent order with no kitchen message
            // yet; OperadorAbre 1 is ANA, whose name the zoom prints beside the opening time.
            Db.Execute("Datos", "INSERT INTO Notas_Ca (CodigoLocal, Sala, Mesa, Cuenta, Estado, Personas, HoraApertura, OperadorAbre, HoraPedido, NumPedido, UltimMensaje, HoraMensaje, Promocion) VALUES (1, 0, 1, 0, 1, 2, @H, 1, @H, 1, 0, @H, 0)", ("@H", hora));
            // Precio and Importe are the gross values net of the IVA2 rate of 10 set in CfConfig:
            // 2,50 / 1,10 ≈ 2,27 and 1,80 / 1,10 ≈ 1,64. The gross ImporteBruto values 5 + 1,8
            // give the 6,80 total that the bill and the zoom check.
            Db.Execute("Datos", "INSERT INTO Notas_Cu (CodigoLocal, Sala, Mesa, Cuenta, Posi, ArticuloID, Descripcion, Cantidad, Precio, Importe, PrecioBruto, ImporteBruto, Coste, PrecioIni, PrecioIniBruto, Prioridad, Tipo, Iva, IvaIncluido, Hora, Tarifa, Impresora, Impresora2, Impresora3, Impresora4, Menu, Operador) VALUES " +
                "(1, 0, 1, 0, 1, 100, 'CAÑA', 2, 2.27, 4.54, 2.5, 5, 0.5, 2.27, 2.5, 1, 'N', 2, 1, @H, 1, 1, 0, 0, 0, 0, 1), " +
                "(1, 0, 1, 0, 2, 101, 'AGUA', 1, 1.64, 1.64, 1.8, 1.8, 0.3, 1.64, 1.8, 2, 'N', 2, 1, @H, 1, 1, 0, 0, 0, 0, 1)", ("@H", hora));
            // The only kitchen message, so it is index 0 of lvMensaCoc in J16.
            Db.Execute("Datos", "INSERT INTO MensaCocDesc (CodigoLocal, Codigo, Descripcion, Impresion, DesdePrioridad, HastaPrioridad, Activo) VALUES (1, 1, 'MARCHAR SEGUNDOS', 0, 0, 0, 1)");
            // EFECTIVO comes first, so selecting index 0 in J13 pays in cash and lets the screen
            // show change.
            Db.Execute("Datos", "INSERT INTO Formas_Cobro (CodigoLocal, Codigo, Descripcion, Imagen, Efectivo, Tarjeta, Ticket, Cuenta, Activo) VALUES (1, 1, 'EFECTIVO', '', 1, 0, 0, 0, 1), (1, 2, 'TARJETA', '', 0, 1, 0, 0, 1)");
        }

        /// <summary>Types a number on the open CalculadoraPage and accepts it.</summary>
        void Teclado(string numero)
        {
            // Each character is tapped as the key with that label; the accept image then closes
            // the keypad with the typed value.
            foreach (char c in numero) Phone.Tap(c.ToString());
            Phone.Tap("calculadora_aceptar.png");
        }

        /// <summary>Rows as "a|b / c|d" (es-ES numbers, as on the phone).</summary>
        string Filas(string bd, string sql) => string.Join(" / ", Db.Query(bd, sql).Select(r => string.Join("|", r)));

        [Fact]
        public void J13_FacturaEnEfectivoYLiberaLaMesa()
        {
            PlanoTrasLicencia();
            // This updates every row of Mesas; only table 1 is used in this test.
            Db.Execute("Datos", "UPDATE Mesas SET MostrarFormaPago = 1");
            Phone.Tap("1 M1");
            Phone.Tap("btnFactura");
            Phone.Select("lvFormasCobro", 0);
            // 10 is the amount handed over; against a 6,80 total the screen shows Cambio 3,20
            // (10,00 - 6,80) instead of an amount still owed.
            Teclado("10");
            string total = Phone.Screen();
            foreach (var s in new[] { "edTotal: 6,80", "edEntregado: 10,00", "lbPendiente: Cambio", "edPendiente: 3,20", "0: EFECTIVO | 10,00" })
                Assert.Contains(s, total);

            // The second btnFactura issues the bill and returns to the plan.
            Phone.Tap("btnFactura");
            Assert.IsType<PlanoMesasPage>(Phone.CurrentPage);
            // Both lines carry Iva 2, so the whole 6,80 is split at 10: 6,80 / 1,10 = 6,18 of base
            // and 6,80 - 6,18 = 0,62 of tax.
            Assert.Equal("1|1|6,8|6,18|0,62", Filas("Datos", "SELECT Factura, Mesa, TotalFactura, Base2, Iva FROM Ticket_Ca"));
            Assert.Equal("1|CAÑA|2|5 / 2|AGUA|1|1,8", Filas("Datos", "SELECT Posi, Descripcion, Cantidad, ImporteBruto FROM Ticket_Cu ORDER BY Posi"));
            // The cash payment row stores the amount given and the change, not only the total.
            Assert.Equal("1|6,8|10|3,2", Filas("Datos", "SELECT FormaCobro, Importe, Entregado, Cambio FROM Ticket_Co"));
            // After billing, no note rows remain and Bloqueada is back to 0, so table 1 is free
            // again.
            Assert.Equal("0|0|0", Filas("Datos", "SELECT (SELECT COUNT(*) FROM Notas_Ca), (SELECT COUNT(*) FROM Notas_Cu), Bloqueada FROM Mesas WHERE Mesa = 1"));
            // One bill job for physical printer 5, the FisicaFactura of the CfImpreFacturas row.
            Assert.Equal("Fac|5|1", Filas("Impre", "SELECT Proceso, Fisica, Factura FROM Buffer_Ges"));
        }

        [Fact]
        public void J13_ElIvaDescuentaLaBaseCero()
        {
            PlanoTrasLicencia();
            // AGUA's tax index becomes 0, and CfConfig sets rate IVA0 to 0, so its 1,80 goes to
            // Base0.
            Db.Execute("Datos", "UPDATE Notas_Cu SET Iva = 0 WHERE ArticuloID = 101");
            Phone.Tap("1 M1");
            // No payment method is chosen between the two taps, and the bill is still issued.
            Phone.Tap("btnFactura");
            Phone.Tap("btnFactura");
            // CAÑA alone is taxed: 5 / 1,10 = 4,545, which rounds to 4,55, and 5 - 4,55 = 0,45.
            Assert.Equal("6,8|1,8|4,55|0,45", Filas("Datos", "SELECT TotalFactura, Base0, Base2, Iva FROM Ticket_Ca"));
        }

        [Fact]
        public void J14_CambiaAMesaLibreYJuntaConMesaOcupada()
        {
            var plano = PlanoTrasLicencia();
            // Table 2 gets its own sent order of 3 AGUA for 4 diners.
            Db.Execute("Datos", "INSERT INTO Notas_Ca (CodigoLocal, Sala, Mesa, Cuenta, Estado, Personas, OperadorAbre, NumPedido, UltimMensaje, Promocion) VALUES (1, 0, 2, 0, 1, 4, 1, 2, 0, 0)");
            Db.Execute("Datos", "INSERT INTO Notas_Cu (CodigoLocal, Sala, Mesa, Cuenta, Posi, ArticuloID, Descripcion, Cantidad, Precio, Importe, PrecioBruto, ImporteBruto, Prioridad, Tipo, Iva, IvaIncluido, Tarifa, Impresora, Menu, Operador) VALUES (1, 0, 2, 0, 1, 101, 'AGUA', 3, 1.8, 5.4, 1.8, 5.4, 1, 'N', 2, 1, 1, 1, 0, 1)");
            // Opens a table from the plan and chooses Cambiar a Mesa from the Funciones menu
            // through the queued answer. It then types the destination number, after which the app
            // is back on the plan.
            void CambiarA(string mesa, string destino)
            {
                // Back on the plan the licence error panel returns, so the main panel is made
                // visible again on the UI thread before every tap on a table, not only the first.
                Phone.Run(() => { plano.FindByName<StackLayout>("slError").IsVisible = false; plano.FindByName<StackLayout>("slMain").IsVisible = true; });
                Phone.Tap(mesa);
                Phone.Answers.Enqueue("Cambiar a Mesa");
                Phone.Tap("btnFunciones");
                Teclado(destino);
                Assert.IsType<PlanoMesasPage>(Phone.CurrentPage);
            }

            // Table 20 is free, so the whole note moves: it keeps its 2 diners, and its lines keep
            // their Posi 1 and 2.
            CambiarA("1 M1", "20");
            Assert.Equal("2|4 / 20|2", Filas("Datos", "SELECT Mesa, Personas FROM Notas_Ca ORDER BY Mesa"));
            Assert.Equal("2|1|AGUA / 20|1|CAÑA / 20|2|AGUA", Filas("Datos", "SELECT Mesa, Posi, Descripcion FROM Notas_Cu ORDER BY Mesa, Posi"));

            // Table 20 is now taken, so table 2 is joined into it. Its AGUA is appended as Posi 3,
            // the destination keeps 2 diners rather than 4, and table 2's header is gone.
            CambiarA("2 M2", "20");
            Assert.Equal("20|2", Filas("Datos", "SELECT Mesa, Personas FROM Notas_Ca"));
            Assert.Equal("20|1|CAÑA|2 / 20|2|AGUA|1 / 20|3|AGUA|3", Filas("Datos", "SELECT Mesa, Posi, Descripcion, Cantidad FROM Notas_Cu ORDER BY Posi"));
            // Neither move leaves any table blocked.
            Assert.Equal("0", Filas("Datos", "SELECT MAX(Bloqueada) FROM Mesas"));
        }

        [Fact]
        public void J15_CambiaLosComensales()
        {
            PlanoTrasLicencia();
            Phone.Tap("1 M1");
            Phone.Answers.Enqueue("Cambiar Comensales");
            Phone.Tap("btnFunciones");
            // 5 replaces the 2 diners of the sent note, both on screen and in Notas_Ca.
            Teclado("5");
            Assert.Contains("lbComensales: 5", Phone.Screen());
            Assert.Equal("5", Filas("Datos", "SELECT Personas FROM Notas_Ca WHERE Mesa = 1"));
        }

        [Fact]
        public void J16_MensajeACocinaDesdeElZoom()
        {
            PlanoTrasLicencia();
            Phone.Tap("1 M1");
            // btnLupa opens the zoom of the current table, and the kitchen message is sent from
            // there.
            Phone.Tap("btnLupa");
            Phone.Tap("btnMensaCoc");
            Phone.Select("lvMensaCoc", 0);
            Phone.Tap("btnAceptar");
            Assert.IsType<TpvPage>(Phone.CurrentPage);
            // A message job for physical printer 7, the COCINA printer whose CfImpreFisicas row
            // has MensajeCocina 1.
            Assert.Equal("Men|7|1|1", Filas("Impre", "SELECT Proceso, Fisica, Factura, Mesa FROM Buffer_Ges"));
            // UltimMensaje now holds the code 1 of the message just sent.
            Assert.Equal("1", Filas("Datos", "SELECT UltimMensaje FROM Notas_Ca WHERE Mesa = 1"));

            Phone.Tap("btnLupa");
            Assert.IsType<ZoomPage>(Phone.CurrentPage);
            // The message time is the current clock, so the pattern accepts a one- or two-digit
            // hour.
            Assert.Matches(@"edUltimMen: \d?\d:\d\d MARCHAR SEGUNDOS", Phone.Screen());
        }

        [Fact]
        public void J17_ZoomMuestraLaNotaPorOrdenesLoPendienteYElTotal()
        {
            PlanoTrasLicencia();
            // Presets code 1 as the last message, so the zoom shows its time and text without
            // sending anything.
            Db.Execute("Datos", "UPDATE Notas_Ca SET UltimMensaje = 1");
            Phone.Tap("1 M1");
            // Box index 1 is AGUA, added as a pending line that is not yet stored.
            Phone.Select("cvGrupCu_Cajas", 1);
            Phone.Tap("btnLupa");
            string zoom = Phone.Screen();
            // Sent lines are grouped under one ORDEN header per Prioridad, each with quantity,
            // gross amount and time; a dashed line then separates the pending AGUA.
            Assert.Matches(@"0: --- ORDEN 1 ---\s+1: 2 \| CAÑA +\| 5,00 +\| 13:05\s+2: --- ORDEN 2 ---\s+3: 1 \| AGUA +\| 1,80 +\| 13:05\s+4: -+\s+5: 1 \| AGUA", zoom);
            // 8,60 = 6,80 sent + 1,80 pending; ANA comes from OperadorAbre 1.
            foreach (var s in new[] { "edTotal: 8,60", "edApertura: 13:05  ANA", "edUltimPed: 13:05", "edUltimMen: 13:05 MARCHAR SEGUNDOS" })
                Assert.Contains(s, zoom);
            // Opening the zoom does not store the pending line.
            Assert.Equal("2", Filas("Datos", "SELECT COUNT(*) FROM Notas_Cu"));
        }

        [Fact]
        public void J18_EliminaCantidadDeUnaLineaEnviada()
        {
            PlanoTrasLicencia();
            Phone.Tap("1 M1");
            Phone.Tap("btnLupa");
            // Enters the zoom's modify mode, where sent lines can be reduced.
            Phone.Tap("btnModificarNota");
            Phone.Select("lvNota", 0);
            Phone.Tap("btnEliminar");
            // 1 is the quantity removed from the 2 CAÑA selected at index 0.
            Teclado("1");
            string modificar = Phone.Screen();
            // The CAÑA line now shows 1 unit at its 2,50 unit gross price.
            Assert.Matches(@"lvNota: \s+0: 1 \| CAÑA +\| 2,50 .*\s+1: 1 \| AGUA", modificar);
            // Line endings are normalised, so the check holds whether the screen text uses CRLF or
            // LF.
            Assert.Contains("lvEliminar: \n  0: -1 | CAÑA", modificar.Replace("\r", ""));
            // 4,30 = 6,80 - 2,50.
            Assert.Contains("edTotal: 4,30", modificar);

            Phone.Tap("btnAceptar");
            Assert.IsType<TpvPage>(Phone.CurrentPage);
            Assert.Contains("TOTAL       4,30", Phone.Screen());
            Assert.Equal("CAÑA|1 / AGUA|1", Filas("Datos", "SELECT Descripcion, Cantidad FROM Notas_Cu ORDER BY Posi"));
            // The removal is stored as a negative line: -1 unit, -2,50 gross, TipoAnulacion 2.
            Assert.Equal("1|CAÑA|-1|-2,5|2", Filas("Datos", "SELECT Mesa, Descripcion, Cantidad, ImporteBruto, TipoAnulacion FROM Anulaciones"));
            // Kitchen printer 7 gets an order job whose line has the negative quantity.
            Assert.Contains("Ped|7", Filas("Impre", "SELECT Proceso, Fisica FROM Buffer_Ges"));
            Assert.Contains("-1|CAÑA", Filas("Impre", "SELECT Cantidad, Descripcion FROM Buffer_Ped"));
        }
    }
}
