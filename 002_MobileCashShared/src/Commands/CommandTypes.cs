/*
 * Defines the one-byte codes that tag every message passed between the mobile clients and the
 * server, and turns a code back into the name of its constant. The codes run from 0x01 to 0x76
 * with no gaps. Each request sits on an odd value and its response on the next even value. The
 * name table is built by reflection the first time FindCommandName runs, so a new constant is
 * found with no other change, as long as its value is unique.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MobileCash.Shared.Commands
{
    /// <summary>
    /// Requests are odd and each response is its request plus one. For example,
    /// ComprobarCodigoClienteRequest 0x1B pairs with ComprobarCodigoClienteResponse 0x1C. A value
    /// must never be reused, because LoadCommandNames would throw when it meets the duplicate.
    /// </summary>
    public class CommandTypes
    {
        public const byte CargaPermisosRequest = 0x01;
        public const byte CargaPermisosResponse = 0x02;
        public const byte CargaCamarerosRequest = 0x03;
        public const byte CargaCamarerosResponse = 0x04;
        public const byte PasswordHTRequest = 0x05;
        public const byte PasswordHTResponse = 0x06;
        public const byte CargaCfgTpvRequest = 0x07;
        public const byte CargaCfgTpvResponse = 0x08;
        public const byte CargaImpresoraRequest = 0x09;
        public const byte CargaImpresoraResponse = 0x0A;
        public const byte CargaEmpleadoRequest = 0x0B;
        public const byte CargaEmpleadoResponse = 0x0C;
        public const byte CargaNombreClienteRequest = 0x0D;
        public const byte CargaNombreClienteResponse = 0x0E;
        public const byte GuardaCfgTpvRequest = 0x0F;
        public const byte GuardaCfgTpvResponse = 0x10;
        public const byte CopiarConfiguracionRequest = 0x11;
        public const byte CopiarConfiguracionResponse = 0x12;
        public const byte CargaHTMobilesRequest = 0x13;
        public const byte CargaHTMobilesResponse = 0x14;
        public const byte CargaClientesEnCuentaRequest = 0x15;
        public const byte CargaClientesEnCuentaResponse = 0x16;
        public const byte CargaCodBarrasRequest = 0x17;
        public const byte CargaCodBarrasResponse = 0x18;
        public const byte CargaComboCuRequest = 0x19;
        public const byte CargaComboCuResponse = 0x1A;
        public const byte ComprobarCodigoClienteRequest = 0x1B;
        public const byte ComprobarCodigoClienteResponse = 0x1C;
        public const byte ComprobarLicenciaRequest = 0x1D;
        public const byte ComprobarLicenciaResponse = 0x1E;
        public const byte ComprobarRecargarDatosRequest = 0x1F;
        public const byte ComprobarRecargarDatosResponse = 0x20;
        public const byte CompruebaCabMenuRequest = 0x21;
        public const byte CompruebaCabMenuResponse = 0x22;
        public const byte ComprobarFechaRequest = 0x23;
        public const byte ComprobarFechaResponse = 0x24;
        public const byte CargarCodigosMobileRequest = 0x25;
        public const byte CargarCodigosMobileResponse = 0x26;
        public const byte CargarCodigoClienteRequest = 0x27;
        public const byte CargarCodigoClienteResponse= 0x28;
        public const byte CargarNombreMobileRequest = 0x29;
        public const byte CargarNombreMobileResponse = 0x2A;
        public const byte GuardarConfiguracionRequest = 0x2B;
        public const byte GuardarConfiguracionResponse = 0x2C;
        public const byte TestearConexionesRequest = 0x2D;
        public const byte TestearConexionesResponse = 0x2E;
        public const byte CargaExtraCaRequest = 0x2F;
        public const byte CargaExtraCaResponse = 0x30;
        public const byte CargaExtraCuRequest = 0x31;
        public const byte CargaExtraCuResponse = 0x32;
        public const byte FacturarMesaAsyncRequest = 0x33;
        public const byte FacturarMesaAsyncResponse = 0x34;
        public const byte CargaFormasCobroRequest = 0x35;
        public const byte CargaFormasCobroResponse = 0x36;
        public const byte CargaGrupCaRequest = 0x37;
        public const byte CargaGrupCaResponse = 0x38;
        public const byte CargaGrupCuRequest = 0x39;
        public const byte CargaGrupCuResponse = 0x3A;
        public const byte CargarHistoNotaRequest = 0x3B;
        public const byte CargarHistoNotaResponse = 0x3C;
        public const byte CargaMensaCocRequest = 0x3D;
        public const byte CargaMensaCocResponse = 0x3E;
        public const byte CargaMesaRequest = 0x3F;
        public const byte CargaMesaResponse = 0x40;
        public const byte BloquearMesaRequest = 0x41;
        public const byte BloquearMesaResponse = 0x42;
        public const byte DesBloquearMesaRequest = 0x43;
        public const byte DesBloquearMesaResponse = 0x44;
        public const byte MesaBloqueadaRequest = 0x45;
        public const byte MesaBloqueadaResponse = 0x46;
        public const byte ProcesarModificarNotaAsyncRequest = 0x47;
        public const byte ProcesarModificarNotaAsyncResponse = 0x48;
        public const byte CargarNotaCaRequest = 0x49;
        public const byte CargarNotaCaResponse = 0x4A;
        public const byte EstadoMesaRequest = 0x4B;
        public const byte EstadoMesaResponse = 0x4C;
        public const byte CambiarComensalesRequest = 0x4D;
        public const byte CambiarComensalesResponse = 0x4E;
        public const byte CargaTotalesNotaRequest = 0x4F;
        public const byte CargaTotalesNotaResponse = 0x50;
        public const byte CrearPlano_BDRequest = 0x51;
        public const byte CrearPlano_BDResponse = 0x52;
        public const byte ActualizarPlano_BDRequest = 0x53;
        public const byte ActualizarPlano_BDResponse = 0x54;
        public const byte CargaPlanosRequest = 0x55;
        public const byte CargaPlanosResponse = 0x56;
        public const byte ProcesarNotaAsyncRequest = 0x57;
        public const byte ProcesarNotaAsyncResponse = 0x58;
        public const byte CargaServiciosRequest = 0x59;
        public const byte CargaServiciosResponse = 0x5A;
        public const byte CargaStockOutRequest = 0x5B;
        public const byte CargaStockOutResponse = 0x5C;
        public const byte CargarTotalRequest = 0x5D;
        public const byte CargarTotalResponse = 0x5E;
        public const byte MensajeCocinaRequest = 0x5F;
        public const byte MensajeCocinaResponse = 0x60;
        public const byte ImprimirProformaRequest = 0x61;
        public const byte ImprimirProformaResponse = 0x62;
        public const byte CambiaMesaRequest = 0x63;
        public const byte CambiaMesaResponse = 0x64;
        public const byte CargaEmpleadoNombreRequest = 0x65;
        public const byte CargaEmpleadoNombreResponse = 0x66;
        public const byte CargaConfigInicialRequest = 0x67;
        public const byte CargaConfigInicialResponse = 0x68;
        public const byte CargaMesasPlanoRequest = 0x69;
        public const byte CargaMesasPlanoResponse = 0x6A;
        public const byte CargarCentrosVentaRequest = 0x6B;
        public const byte CargarCentrosVentaResponse = 0x6C;
        public const byte CargarSeriesFacturasRequest = 0x6D;
        public const byte CargarSeriesFacturasResponse = 0x6E;
        public const byte CargarCodigosImpresionRequest = 0x6F;
        public const byte CargarCodigosImpresionResponse = 0x70;
        public const byte CargarCodigosLocalRequest = 0x71;
        public const byte CargarCodigosLocalResponse = 0x72;
        public const byte ComprobarVersionCMRequest = 0x73;
        public const byte ComprobarVersionCMResponse = 0x74;
        public const byte CambiarConsumoMinimoRequest = 0x75;
        public const byte CambiarConsumoMinimoResponse = 0x76;
        /// <summary>
        /// Maps each code to its constant name. It stays empty until the first FindCommandName call
        /// and also serves as the lock object for that fill. It is private and not const, so the
        /// public-static reflection scan skips it.
        /// </summary>
        static Dictionary<byte, string> commandNames = new Dictionary<byte, string>();

        /// <summary>
        /// Adds one entry per public static field of CommandTypes, keyed by the field's value. In
        /// this class those fields are exactly the byte constants.
        /// </summary>
        static void LoadCommandNames()
        {
            // Const fields are reported as public static fields, so every code above is returned.
            // A public static field of any type other than byte would make the unboxing cast below
            // throw.
            var fields = typeof(CommandTypes).GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (var field in fields)
            {
                // Reading a const with a null target gives its boxed byte, which unboxes straight
                // to byte.
                byte commandValue = (byte)field.GetValue(null);
                // Dictionary.Add throws ArgumentException when two constants share a value.
                commandNames.Add(commandValue, field.Name);
            }
        }


        /// <summary>
        /// Returns the constant name for a code; for example, 0x4B gives "EstadoMesaRequest". A
        /// value with no constant, such as 0x00 or anything above 0x76, ends in the exception
        /// below.
        /// </summary>
        public static string FindCommandName(byte value)
        {
            // Only one caller at a time can run the one-time fill, so two first callers cannot
            // both call LoadCommandNames and collide on duplicate keys.
            lock (commandNames)
            {
                // A count of zero means the table has not been loaded yet. Nothing in the class
                // ever clears it afterwards.
                if (commandNames.Count == 0)
                {
                    LoadCommandNames();
                }
            }
            if (commandNames.ContainsKey(value))
            {
                return commandNames[value];
            }
            // Unknown codes raise a plain Exception with the value in decimal; for example, 0xC8
            // appears as 200.
            throw new Exception(string.Format("unknown command byte value {0}", value));
        }
    }
}
