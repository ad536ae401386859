/*
 * Calls the caller-assigned myDelegate with 4 and 3 and returns its result.
 */
namespace LordeZo
{
    public class DelegateTestClass
    {
        public delegate int MyDelegate(int a, int b);
        public MyDelegate myDelegate;

        public int GiveDelegateResult()
        {
            return this.myDelegate(4, 3);
        }
    }
}
