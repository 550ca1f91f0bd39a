// Stand-in for Unity IAP: Product with its definition and metadata, written from the game's calls.
// No store catalog exists here, so the metadata is empty (no title, price 0).
namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        /// <summary>Null until the purchase is paid.</summary>
        public string transactionID { get; internal set; }

        /// <summary>Null until the purchase is paid.</summary>
        public string receipt { get; internal set; }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata()
        {
            localizedPriceString = "";
            localizedTitle = "";
            isoCurrencyCode = "";
        }

        public string localizedPriceString { get; private set; }

        public string localizedTitle { get; private set; }

        public string isoCurrencyCode { get; private set; }

        public decimal localizedPrice { get; private set; }
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }
}
