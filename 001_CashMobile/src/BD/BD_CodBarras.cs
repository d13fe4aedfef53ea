/*
 * Builds the list of barcodes of a local, each linked to a Grup_Cu-style article entry that holds
 * price, tax, printer, combo and colour data. One joined query is read row by row. Every row
 * becomes an Obj_CodBarras whose GrupCu is filled from the joined columns and from display
 * settings taken from the passed Cfg_Tpv. Failures are logged through GestorErrores and return
 * false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CashMobile.Clases;
using CashMobile.Objetos;
using CashMobile.Config;

namespace CashMobile.BD
{
    public class BD_CodBarras
    {
        /// <summary>
        /// Cargar appends to this list without clearing it, so a second call adds its rows after
        /// the first.
        /// </summary>
        public List<Obj_CodBarras> Lis_CodBarras { get; set; }

        private string FormError = "(BD_CodBarras) ";

        public BD_CodBarras()
        {
            Lis_CodBarras = new List<Obj_CodBarras>();
        }


        /// <summary>
        /// _Cfg_Tpv must be non-null, because its display settings are read for every row; a null
        /// value throws inside the loop and the method returns false.
        /// </summary>
        public async Task<bool> Cargar(int _CodigoLocal, Cfg_Tpv _Cfg_Tpv)
        {
            bool _Result = true;


            try
            {
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionDatos);

                // The query starts from Articulo_CBarras and uses LEFT JOINs. The WHERE condition
                // A.ArticuloID <> 0 removes barcodes with no Articulo row, because a null ID does
                // not pass the comparison. When an article has several Tarifa_cu or Grup_Cu rows,
                // its barcode repeats once per combination. For example, an article priced in two
                // tariffs gives two list entries with the same CodigoBarras. The numbered comments
                // give the ordinal positions that the reads below use.
                cnBD.SQL = "SELECT Cu.Grupo "+      //(0)
                           "      ,Cu.Posi "+      //(1)
                           "      ,B.ArticuloID "+    //(2)
                           "      ,A.Descripcion "+    //(3)
                           "      ,T.Tarifa "+         //(4)
                           "      ,T.Precio "+         //(5)
                           "      ,A.Extras "+         //(6)
                           "      ,A.CantExtras "+     //(7)
                           "      ,A.Coste "+          //(8)
                           "      ,A.Prioridad "+      //(9)
                           "      ,A.Menu "+           //(10)
                           "      ,A.TipoIva "+        //(11)
                           "      ,A.IvaIncluido "+   //(12)
                           "      ,A.Impresora "+      //(13)
                           "      ,A.Impresora2 "+     //(14)
                           "      ,A.Impresora3 "+     //(15)
                           "      ,A.Impresora4 "+     //(16)
                           "      ,Co.ComboID "+       //(17)
                           "      ,A.Familia "+        //(18)
                           "      ,Cu.Activo "+        //(19)
                           "      ,Cu.DeFecha "+       //(20)
                           "      ,Cu.HaFecha "+       //(21)
                           "      ,C.Color "+          //(22)
                           "      ,C.ColorTexto "+     //(23)
                           "      , B.CodigoBarras " +      //(24)
                           "  FROM Articulo_CBarras B " +
                           "  LEFT JOIN Grup_Cu Cu " +
                           "       ON B.CodigoLocal = Cu.CodigoLocal " +
                           "      AND B.ArticuloID = Cu.ArticuloID " +
                           "  LEFT JOIN Articulo A " +
                           "       ON B.CodigoLocal = A.CodigoLocal AND B.ArticuloID = A.ArticuloID " +
                           "  LEFT JOIN Tarifa_cu T " +
                           "       ON B.CodigoLocal = T.CodigoLocal AND B.ArticuloID = T.ArticuloID " +
                           "  LEFT JOIN Articulo_Combo Co " +
                           "       ON B.CodigoLocal = Co.CodigoLocal " +
                           "      AND B.ArticuloID = Co.ArticuloID AND Co.Posi = 10 " +
                           "  LEFT JOIN Color C " +
                           "       ON B.CodigoLocal = C.CodigoLocal AND A.Color = C.Codigo " +
                           " WHERE A.ArticuloID <> 0 " +
                           " AND B.CodigoLocal = @Param0 " +
                           "  ORDER BY T.Tarifa, Cu.Grupo, Cu.Posi ";

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);
                await cnBD.abrirConexion();

                await cnBD.ejecutar();

                while (await cnBD.siguiente())
                {
                    // Both objects are created fresh for each row, so entries never share a GrupCu
                    // instance.
                    Obj_CodBarras _iCodBarras = new Obj_CodBarras();

                    Obj_GrupCu _iGrupCu = new Obj_GrupCu();

                    // Grupo and Posi are null when the article has no Grup_Cu row, and then they
                    // keep the initial values of the new object.
                    if (await cnBD.esNulo(0) == false)
                    {
                        _iGrupCu.Grupo = int.Parse(cnBD.leer(0).ToString());
                    }
                    if (await cnBD.esNulo(1) == false)
                    {
                        _iGrupCu.Posi = int.Parse(cnBD.leer(1).ToString());
                    }
                    if (await cnBD.esNulo(2) == false)
                    {
                        _iGrupCu.ArticuloID = int.Parse(cnBD.leer(2).ToString());
                    }
                    if (await cnBD.esNulo(3) == false)
                    {
                        _iGrupCu.Descripcion = cnBD.leer(3).ToString();
                    }
                    if (await cnBD.esNulo(4) == false)
                    {
                        _iGrupCu.Tarifa = int.Parse(cnBD.leer(4).ToString());
                    }
                    if (await cnBD.esNulo(5) == false)
                    {
                        // double.Parse uses the current culture, which matches the culture that
                        // ToString used to produce the text.
                        _iGrupCu.Precio = double.Parse(cnBD.leer(5).ToString());
                    }
                    if (await cnBD.esNulo(6) == false)
                    {
                        _iGrupCu.Extra = int.Parse(cnBD.leer(6).ToString());
                    }
                    if (await cnBD.esNulo(7) == false)
                    {
                        _iGrupCu.CanExtras = int.Parse(cnBD.leer(7).ToString());
                    }
                    if (await cnBD.esNulo(8) == false)
                    {
                        _iGrupCu.Coste = double.Parse(cnBD.leer(8).ToString());
                    }
                    if (await cnBD.esNulo(9) == false)
                    {
                        _iGrupCu.Prioridad = int.Parse(cnBD.leer(9).ToString());
                    }
                    if (await cnBD.esNulo(10) == false)
                    {
                        _iGrupCu.Menu = int.Parse(cnBD.leer(10).ToString());
                    }
                    if (await cnBD.esNulo(11) == false)
                    {
                        _iGrupCu.TipoIva = int.Parse(cnBD.leer(11).ToString());
                    }
                   
                    if (await cnBD.esNulo(13) == false)
                    {
                        _iGrupCu.Impresora = int.Parse(cnBD.leer(13).ToString());
                    }
                    if (await cnBD.esNulo(14) == false)
                    {
                        _iGrupCu.Impresora2 = int.Parse(cnBD.leer(14).ToString());
                    }
                    if (await cnBD.esNulo(15) == false)
                    {
                        _iGrupCu.Impresora3 = int.Parse(cnBD.leer(15).ToString());
                    }
                    if (await cnBD.esNulo(16) == false)
                    {
                        _iGrupCu.Impresora4 = int.Parse(cnBD.leer(16).ToString());
                    }
                    if (await cnBD.esNulo(17) == false)
                    {
                        // Only the Articulo_Combo entry with Posi = 10 is joined, so Combo holds
                        // that single ComboID or stays unset.
                        _iGrupCu.Combo  = int.Parse(cnBD.leer(17).ToString());
                    }
                    if (await cnBD.esNulo(18) == false)
                    {
                        _iGrupCu.Familia  = int.Parse(cnBD.leer(18).ToString());
                    }
                    if (await cnBD.esNulo(19) == false)
                    {
                        _iGrupCu.Activo = int.Parse(cnBD.leer(19).ToString());
                    }
                    if (await cnBD.esNulo(20) == false)
                    {
                        // DateTime.Parse reads the text in the current culture, the same culture
                        // that ToString used to produce it.
                        _iGrupCu.DeFecha = DateTime.Parse(cnBD.leer(20).ToString());
                    }
                    if (await cnBD.esNulo(21) == false)
                    {
                        _iGrupCu.HaFecha = DateTime.Parse(cnBD.leer(21).ToString());
                    }
                    if (await cnBD.esNulo(22) == false)
                    {
                        // The colour comes through the article's Color code, so a row with no
                        // matching Color entry leaves both colour fields unset.
                        _iGrupCu.ColorFondo = int.Parse(cnBD.leer(22).ToString());
                    }
                    if (await cnBD.esNulo(23) == false)
                    {
                        _iGrupCu.ColorTexto = int.Parse(cnBD.leer(23).ToString());
                    }

                    // These display values come from the configuration, not from the database, and
                    // are copied into every entry.
                    _iGrupCu.FuenteSize = _Cfg_Tpv.GrupCu_FuenteSize;
                    _iGrupCu.FuenteNegrita = _Cfg_Tpv.GrupCu_Negrita;
                    _iGrupCu.GrupExtraCargaColor = _Cfg_Tpv.GrupExtra_CargaColor;
                    _iGrupCu.AtoCuadro = _Cfg_Tpv.GrupCu_AltoCuadro;


                    if (await cnBD.esNulo(24) == false)
                    {
                        // Trim removes surrounding spaces so that later comparisons against a
                        // scanned code are not affected by padding in the column.
                        _iCodBarras.CodigoBarras = cnBD.leer(24).ToString().Trim();
                    }

                    // The article ID is taken from the barcode table, so it is set even when the
                    // Grup_Cu join finds no row.
                    _iCodBarras.ArticuloID = _iGrupCu.ArticuloID;
                    

                    // Each barcode carries its own copy of the article data, so a lookup by
                    // barcode needs no second query.
                    _iCodBarras.GrupCu = _iGrupCu;

                    Lis_CodBarras.Add(_iCodBarras);
                }


                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                // Entries added before the exception remain in Lis_CodBarras even though the
                // method returns false.
                new GestorErrores(FormError + "Error al Cargar CodBarras", ex, "");
                _Result = false;
            }

            return _Result;
        }

    }
}
