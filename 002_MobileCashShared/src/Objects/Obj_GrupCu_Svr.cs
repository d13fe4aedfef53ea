/*
 * Describes one item within a group: position, article ID, description, Tarifa, price, the Extra,
 * CanExtras and Combo ints, cost, priority, a Menu int, tax type, four printer numbers, family, an
 * active date window and display settings. Unlike the other records here it has no JsonProperty
 * attributes, so Json.NET writes each public field under its C# name and matches names
 * case-insensitively on read. The same type serves Obj_ConfigInicial's GrupCu_Svr and ComboCu_Svr
 * lists and the nested item in Obj_CodBarras.
 */
using Newtonsoft.Json;
using System;

namespace MobileCash.Shared.Objects{
    public class Obj_GrupCu_Svr {
 
        /// <summary>
        /// Renaming any field changes its JSON key, because no attribute pins the name.
        /// </summary>
        public int Grupo;

        public int Posi;

        public int ArticuloID;

        public string Descripcion;

        public int Tarifa;

        public double Precio;

        public int Extra;

        public int CanExtras;

        public int Combo;

        public double Coste;

        public int Prioridad;

        public int Menu;

        public int TipoIva;

        public int Impresora;

        public int Impresora2;

        public int Impresora3;

        public int Impresora4;

        public int Familia;

        public DateTime DeFecha;

        public DateTime HaFecha;

        public int Activo;

        public int ColorFondo;

        public int ColorTexto;

        public float FuenteSize;

        public bool FuenteNegrita;

        public bool GrupExtraCargaColor;

        public int AltoCuadro;

        /// <summary>
        /// 27 positional arguments in exact field order. Many neighbouring ints, such as extra,
        /// canExtras and combo or impresora through impresora4, can be swapped without a compile
        /// error.
        /// </summary>
        public Obj_GrupCu_Svr(int grupo, int posi, int articuloID, string descripcion, int tarifa, double precio, int extra, int canExtras, int combo,
                          double coste, int prioridad, int menu, int tipoIva, int impresora, int impresora2, int impresora3, int impresora4, int familia,
                          DateTime deFecha, DateTime haFecha, int activo, int colorFondo, int colorTexto, float fuenteSize, bool fuenteNegrita,
                          bool grupExtraCargaColor, int altoCuadro) {
            Grupo = grupo;
            Posi = posi;
            ArticuloID = articuloID;
            Descripcion = descripcion;
            Tarifa = tarifa;
            Precio = precio;
            Extra = extra;
            CanExtras = canExtras;
            Combo = combo;
            Coste = coste;
            Prioridad = prioridad;
            Menu = menu;
            TipoIva = tipoIva;
            Impresora = impresora;
            Impresora2 = impresora2;
            Impresora3 = impresora3;
            Impresora4 = impresora4;
            Familia = familia;
            DeFecha = deFecha;
            HaFecha = haFecha;
            Activo = activo;
            ColorFondo = colorFondo;
            ColorTexto = colorTexto;
            FuenteSize = fuenteSize;
            FuenteNegrita = fuenteNegrita;
            GrupExtraCargaColor = grupExtraCargaColor;
            AltoCuadro = altoCuadro;
        }

        /// <summary>
        /// Leaves Coste, Prioridad, Menu, TipoIva and the four Impresora fields at the CLR default
        /// 0, and GrupExtraCargaColor false.
        /// </summary>
        public Obj_GrupCu_Svr() {
            Grupo = 0;
            Posi = 0;
            ArticuloID = 0;
            Descripcion = "";
            Tarifa = 0;
            Precio = 0;
            Extra = 0;
            CanExtras = 0;
            Combo = 0;
            Familia = 0;
            DeFecha = DateTime.Parse("01/01/2000 0:00:00");
            HaFecha = DateTime.Parse("01/01/2999 0:00:00");
            Activo = 1;
            ColorFondo = -1411288;
            ColorTexto = -1;
            FuenteSize = 14;
            // Bold defaults to true here, while the group and extras records default to false.
            FuenteNegrita = true;
            AltoCuadro = 70;
        }
    }
}
