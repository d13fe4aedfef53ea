/*
 * Wraps the MoverPlano enum: Plano_Inicial, Plano_Mas and Plano_Menos, numbered 0, 1 and 2.
 */
namespace CashMobile.Constantes
{
    class Const_MoverPlano
    {

        public Const_MoverPlano()
        {
        }

        public enum MoverPlano
        {
            Plano_Inicial,
            Plano_Mas,
            Plano_Menos
        }


    }

}
