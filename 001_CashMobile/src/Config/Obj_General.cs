/*
 * Holds two integer values that the constructor sets to zero.
 */
namespace CashMobile.Config
{
    public class Obj_General
    {
        public int Pruebas1 { get; set; }
        public int Pruebas2 { get; set; }

        public Obj_General()
        {
            Pruebas1 = 0;
            Pruebas2 = 0;
        }
    }
}
