using System.Collections.Generic;

namespace AutoCheck
{
    /// <summary>
    /// The replies of the interface service, filled by JsonConvert.DeserializeObject. Only the
    /// members that the form reads are held; Json.NET matches the camelCase names of the reply.
    /// </summary>
    public class Token
    {
        public bool IsSuccess { get; set; }
        public string AccessToken { get; set; }
    }

    public class CategoryResult
    {
        public bool IsSuccess { get; set; }
        public List<Category> Result { get; set; }
    }

    public class Category
    {
        public string CategoryId { get; set; }
    }

    public class PoolResut
    {
        public bool IsSuccess { get; set; }
        public List<string> SKu { get; set; }
    }

    public class ProductDetail
    {
        public bool IsSuccess { get; set; }
        public string Sku { get; set; }
    }

    public class ProductImageResult
    {
        public bool IsSuccess { get; set; }
    }

    public class ProductShelvesResult
    {
        public bool IsSuccess { get; set; }
    }

    public class ProductInventory
    {
        public bool IsSuccess { get; set; }
    }

    public class DisCountResult
    {
        public bool IsSuccess { get; set; }
        public List<DisCountPrice> PriceList { get; set; }
    }

    public class DisCountPrice
    {
        public string Price { get; set; }
    }

    public class OrderDetail
    {
        public bool IsSuccess { get; set; }
    }
}
