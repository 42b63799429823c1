// Stand-in for Unity Purchasing's ProductCollection (UnityEngine.Purchasing): the store's products, looked up by id.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly List<Product> products;

        public ProductCollection(List<Product> products)
        {
            this.products = products;
        }

        // Null when the store has no product with that id.
        public Product WithID(string id)
        {
            foreach (Product product in products)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }
}
