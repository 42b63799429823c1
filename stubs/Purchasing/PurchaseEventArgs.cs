// Stand-in for Unity Purchasing's PurchaseEventArgs (UnityEngine.Purchasing): names the product just paid for.
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }

        public override string ToString()
        {
            return "PurchaseEventArgs(" + purchasedProduct.definition.id + ")";
        }
    }
}
