/*
 * Holds one shared, reassignable static timeout value, General, starting at 10.
 */
namespace CashMobile.Config
{
    public static class Cfg_TimeOut
    {
        public static int General = 10;
    }
}
