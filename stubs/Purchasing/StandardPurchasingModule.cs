// Stand-in for Unity Purchasing's StandardPurchasingModule (UnityEngine.Purchasing): the store module; here it holds the switch that lets a test's purchases be paid.
namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        // False: every purchase answers unpaid (OnPurchaseFailed). Only a test sets it true, to be paid (ProcessPurchase).
        public static bool PayForTests;

        private static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
            {
                instance = new StandardPurchasingModule();
            }
            return instance;
        }
    }
}
