/*
 * Entry point that hands control to RegGac.Units.RegGac.RunRegistration.
 */
namespace RegGac
{
    public static class Program
    {
        public static void Main()
        {
            global::RegGac.Units.RegGac.RunRegistration();
        }
    }
}
