/*
 * A Xamarin.Forms Label subclass standing for one table on a plan, carrying its number, text,
 * state, grid position, size, alignment and image names. Read-only properties derive occupancy,
 * proforma state, caption and resource names from these.
 */
using Xamarin.Forms;
using System;

namespace CashMobile.Objetos
{
    public class Obj_MesaPlano : Label
    {
        public int Sala { get; set; }
        public int NumeroMesa { get; set; }
        public string Texto { get; set; }
        public string TextoIni { get; set; }
        //0 Sin Pedido / 1.Sin Proforma / 2.Con Proforma
        public int Estado { get; set; }

        public double Fila { get; set; }
        public double Columna { get; set; }
        public double Alto { get; set; }
        public double Ancho { get; set; }

        //Estos datos no los capturo porque con no mostrarlos ya son mas que suficientes
        //0.Izquierda / 1.Centro  2.Derecha  3.ArribaIzquierda  4.ArribaCentro 5.ArribaDerecha 6.AbajoIzquierda 7.AbajoCentro  8.AbajoDerecha
        public int AlineaTexto { get; set; }
        public int Color { get; set; }
        public int Fuente { get; set; }
        public Image ImagenAsociada { get; set; }
        public string ImagenActual { get; set; }
        public string ImagenLibre { get; set; }
        public string ImagenOcupada { get; set; }
        /// <summary>
        /// True only for Estado 2, while Ocupada is true for any Estado other than 0, so a proforma
        /// table also counts as occupied.
        /// </summary>
        public bool Proforma
        {
            get { if (Estado == 2) { return true; } else { return false; } }
        }
        public bool Ocupada
        {
            get { if (Estado == 0) { return false; } else { return true; } }
        }
        /// <summary>
        /// NumeroMesa 0 is left out: 5 with Texto "Barra" gives "5 Barra", 5 with no text gives
        /// "5", and 0 with "Barra" gives " Barra" with a leading space.
        /// </summary>
        public string TextoMostrar
        {
            get
            {
                string TextoTmp = "";
                if (NumeroMesa != 0) { TextoTmp = NumeroMesa.ToString(); }
                if (string.IsNullOrEmpty(Texto)) { return TextoTmp; }
                else { return TextoTmp + " " + Texto; }
            }
        }

        // PARA PASAR UN DIRECTORIO C:\CentralCash\... TO CashMobile.... y la \ por .
        public string ImagenLibre_Fmt_Resource => ImagenLibre.ToLower().Replace("c:\\centralcash", "CashMobile").Replace("\\", ".");
        public string ImagenOcupada_Fmt_Resource => ImagenOcupada.ToLower().Replace("c:\\centralcash", "CashMobile").Replace("\\", ".");


        public Obj_MesaPlano()
        {
            Sala = 0;
            NumeroMesa = 0;
            Estado = 0;
        }
    }
}
