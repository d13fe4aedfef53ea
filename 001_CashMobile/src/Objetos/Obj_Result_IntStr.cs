/*
 * Result carrier for an operation; it starts as a failure with code 0 and an empty message.
 */
using System;

namespace CashMobile.Objetos
{
    public class Obj_Result_IntStr
    {

        public Boolean Correcto { get; set; }
        public int Codigo { get; set; }
        public string Mensaje { get; set; }

        public Obj_Result_IntStr()
        {
            Correcto = false;
            Codigo = 0;
            Mensaje = "";
        }
         
    }
}
