/*
 * Runs a one-button check of nine HTTP endpoints of an ordering service and prints each request,
 * response and verdict into a read-only rich text box. The click handler validates the inputs in
 * CheckParams and builds the _api address table from configured settings or the base Url. It then
 * walks a fixed chain: token, categories, then the product pool for up to three categories, and
 * for up to three SKUs of each pool: detail, image, shelf status, inventory, price and finally an
 * order. Every call method wraps its parameters as a JSON string under a "data" field, times the
 * POST with the shared Stopwatch, deserializes the reply and prints colored pass or fail lines.
 * _api must be built before any call method runs, since each one indexes it, and the token from
 * the first call feeds every later call.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AutoCheck
{
    public class AutoCheck : Form
    {
        /// <summary>
        /// Used only by the click handler's catch; the call methods report to the output box and
        /// not to the log.
        /// </summary>
        private ILog _logger = LogManager.GetLogger(typeof(AutoCheck));
        /// <summary>
        /// Shared by all call methods: each restarts it just before DoPost and stops it right
        /// after, so the printed time covers only the POST and not deserialization or output. Calls
        /// must stay sequential so that one reading is printed before the next Restart.
        /// </summary>
        private Stopwatch watch = new Stopwatch();

        /// <summary>
        /// Optional full addresses for the nine endpoints, read by field initializers when the form
        /// is created, so a change in the config file needs a restart. A missing key gives null and
        /// an empty value gives "", and both make the click handler build that address from
        /// _baseUri instead.
        /// </summary>
        private string _setToken = ConfigurationManager.AppSettings["Token"];
        private string _setCategory = ConfigurationManager.AppSettings["Category"];
        private string _setPool = ConfigurationManager.AppSettings["Pool"];
        private string _setDetail = ConfigurationManager.AppSettings["Detail"];
        private string _setImage = ConfigurationManager.AppSettings["Image"];
        private string _setShelves = ConfigurationManager.AppSettings["Shelves"];
        private string _setInventory = ConfigurationManager.AppSettings["Inventory"];
        private string _setPrice = ConfigurationManager.AppSettings["Price"];
        private string _setOrder = ConfigurationManager.AppSettings["Order"];
        /// <summary>
        /// Region ids are passed as read: ProvinceId only to the order, CityId and CountyId to both
        /// the inventory call and the order. A missing key leaves null, which JsonConvert writes as
        /// JSON null.
        /// </summary>
        private string _setProvinceId = ConfigurationManager.AppSettings["ProvinceId"];
        private string _setCityId = ConfigurationManager.AppSettings["CityId"];
        private string _setCountyId = ConfigurationManager.AppSettings["CountyId"];
        /// <summary>
        /// Used only in the order request.
        /// </summary>
        private string _setPayment = ConfigurationManager.AppSettings["Payment"];
        private string _setInvoiceType = ConfigurationManager.AppSettings["InvoiceType"];

        /// <summary>
        /// Maps each endpoint key to its full address. Rebuilt on every click; every call method
        /// indexes it, so an absent key would throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> _api;

        /// <summary>
        /// Assigned only by CheckParams, and only when at least one endpoint setting is empty and
        /// the Url box holds a well-formed absolute Url. When all nine settings are set it is never
        /// read, since each ternary in the click handler picks the setting.
        /// </summary>
        private Uri _baseUri;
        /// <summary>
        /// Prefixes for the output lines that every call method prints in the same order.
        /// </summary>
        private string _apiName = "接口访问地址：";
        private string _inputName = "输入参数：";
        private string _returnName = "返回结果：";
        private string _deserializeName = "序列化结果：";
        private string _passName = "是否通过：";
        private string _timeName = "耗时：";

        private System.ComponentModel.IContainer components = null;

        private Label LblUrl;
        private TextBox TextBoxUrl;
        private Label LblUrlTips;
        private RichTextBox RichTextBoxOut;
        private GroupBox TopGroupBox;
        private Button BtnAutoCheck;
        private TextBox TextBoxAppKey;
        private Label LblAppKey;
        private TextBox TextBoxAppSecret;
        private Label LblAppSecret;
        private GroupBox MiddleGroupBox;

        /// <summary>
        /// The settings fields are already filled here, because field initializers run before the
        /// constructor body.
        /// </summary>
        public AutoCheck()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the whole check on the UI thread; DoPost returns the reply string directly, so each
        /// request finishes before the next step. apiName is set to an address just before that
        /// endpoint's call, so the catch can name the endpoint that threw; it is still empty if the
        /// failure comes before the token call.
        /// </summary>
        private void BtnAutoCheck_Click(object sender, EventArgs e)
        {
            var apiName = "";
            try
            {
                // Each run starts with an empty output box.
                RichTextBoxOut.Clear();
                OutPutMsg_SplitLine("新点电商对接测试程序 V1.0");
                // When validation fails no request is sent; the messages from CheckParams stay and
                // only the end line follows.
                if (CheckParams())
                {
                    _api = new Dictionary<string, string> {

                        {"Token",string.IsNullOrEmpty(_setToken)?_baseUri.AbsoluteUri+"getAccessToken":_setToken},
                        {"Category",string.IsNullOrEmpty(_setCategory)?_baseUri.AbsoluteUri+"getProductCategory":_setCategory},
                        {"Pool",string.IsNullOrEmpty(_setPool)?_baseUri.AbsoluteUri+"getProductPool":_setPool},
                        {"Detail",string.IsNullOrEmpty(_setDetail)?_baseUri.AbsoluteUri+"getProductDetail":_setDetail},
                        {"Image",string.IsNullOrEmpty(_setImage)?_baseUri.AbsoluteUri+"getProductImage":_setImage},
                        {"Shelves",string.IsNullOrEmpty(_setShelves)?_baseUri.AbsoluteUri+"getProductOnShelvesInfo":_setShelves},
                        {"Inventory",string.IsNullOrEmpty(_setInventory)?_baseUri.AbsoluteUri+"getProductInventory":_setInventory},
                        {"Price",string.IsNullOrEmpty(_setPrice)?_baseUri.AbsoluteUri+"queryCountPrice":_setPrice},
                        {"Order",string.IsNullOrEmpty(_setOrder)?_baseUri.AbsoluteUri+"createOrder":_setOrder}
                    };

                    // Lists every resolved address before the first request, so the run's targets
                    // are visible even if it fails early.
                    OutPutMsgNoTime("接口目录");
                    OutPutMsgNoTime("1. Token：" + _api["Token"]);
                    OutPutMsgNoTime("2. 目录：" + _api["Category"]);
                    OutPutMsgNoTime("3. 商品池：" + _api["Pool"]);
                    OutPutMsgNoTime("4. 商品详情：" + _api["Detail"]);
                    OutPutMsgNoTime("5. 商品图片：" + _api["Image"]);
                    OutPutMsgNoTime("6. 商品上下架：" + _api["Shelves"]);
                    OutPutMsgNoTime("7. 商品库存：" + _api["Inventory"]);
                    OutPutMsgNoTime("8. 商品折扣：" + _api["Price"]);
                    OutPutMsgNoTime("9. 下单：" + _api["Order"]);

                    OutPutMsg("开始测试");
                    apiName = _api["Token"];
                    var tokenResult = GetToken();
                    // A failed token ends the chain, since every later request sends its
                    // AccessToken.
                    if (tokenResult.IsSuccess)
                    {

                        apiName = _api["Category"];
                        var categoryResult = GetProductCategory(tokenResult);
                        if (categoryResult.IsSuccess)
                        {
                            OutPutMsgNoTime("");
                            OutPutMsgNoTime("选取前三个目录测试");
                            // At most three categories, in returned order; fewer are taken if
                            // fewer came back.
                            var categoryList = categoryResult.Result.Take(3).ToList();
                            foreach (var category in categoryList)
                            {
                                apiName = _api["Pool"];
                                var poolResult = GetProductPool(tokenResult, category);
                                // Same rule as the pass line in GetProductPool: a category whose
                                // pool is not successful or holds no SKU is skipped and the loop
                                // moves to the next category. At most 3 categories by 3 SKUs by 6
                                // calls, plus 3 pool calls, token and category, gives 59 requests
                                // per run.
                                if (poolResult.IsSuccess && poolResult.SKu.Count() > 0)
                                {
                                    OutPutMsgNoTime("");
                                    OutPutMsgNoTime("选取前三个商品测试");
                                    // At most three SKUs of this pool, in returned order.
                                    var skuList = poolResult.SKu.Take(3).ToList();
                                    foreach (var sku in skuList)
                                    {
                                        apiName = _api["Detail"];
                                        var productDetailResult = GetProductDetail(tokenResult, sku);
                                        // Image, shelf and inventory results are logged but never
                                        // gate the order. A failed detail call skips the rest for
                                        // that SKU, and a price call with no price skips its order.
                                        if (productDetailResult.IsSuccess)
                                        {
                                            apiName = _api["Image"];
                                            GetProductImage(tokenResult, sku);
                                            apiName = _api["Shelves"];
                                            GetProductOnShelvesInfo(tokenResult, sku);
                                            apiName = _api["Inventory"];
                                            GetProductInventory(tokenResult, sku);
                                            apiName = _api["Price"];
                                            var disCountResult = GetDisCount(tokenResult, sku);
                                            apiName = _api["Order"];
                                            // Only the first PriceList entry is read, so the order is
                                            // placed only when the price call returned one.
                                            if (disCountResult.PriceList != null && disCountResult.PriceList.Count > 0)
                                            {
                                                // The price string from the first entry becomes both
                                                // the line item price and the order amount.
                                                CreateOrder(tokenResult, productDetailResult, disCountResult.PriceList[0].Price);
                                            }

                                        }

                                    }

                                }
                            }
                        }
                    }
                }

                // Printed only when no exception occurred, even if some checks printed a failure.
                OutPutMsg_SplitLine("结束");

            }
            catch (Exception error)
            {
                // error.ToString() includes the exception type, message and stack trace, printed
                // in red with the address of the call in progress.
                OutPutMsg("接口访问地址:" + apiName + "，出错，请排查：" + error.ToString(), Color.Red);
                _logger.Error(error);
            }


        }

        /// <summary>
        /// Reports every problem at once instead of stopping at the first: each failed check prints
        /// its own red message and clears result. Besides the return value, it sets _baseUri as a
        /// side effect, which the click handler needs when any endpoint setting is empty.
        /// </summary>
        public bool CheckParams()
        {
            var result = true;
            // The Url is not checked only when all nine addresses are configured. Any endpoint
            // without one is built from _baseUri.
            if (new[] { _setToken, _setCategory, _setPool, _setDetail, _setImage, _setShelves, _setInventory, _setPrice, _setOrder }.All(set => !string.IsNullOrEmpty(set)))
            {
                result = true;
            }
            else
            {
                if (string.IsNullOrEmpty(TextBoxUrl.Text))
                {
                    result = false;
                    OutPutMsgNoTime("请输入Url",Color.Red);
                }
                else
                {
                    // An absolute, well-formed Url is required, so a relative path such as
                    // "svc/api" is rejected here.
                    if (!Uri.IsWellFormedUriString(TextBoxUrl.Text, UriKind.Absolute))
                    {
                        result = false;
                        OutPutMsgNoTime("请输入格式正确的 Url", Color.Red);
                    }
                    else
                    {
                        // The method names are appended to the base Url, so it ends with one slash.
                        _baseUri = new Uri(TextBoxUrl.Text.TrimEnd('/') + "/");
                    }
                }
            }
            // AppKey and AppSecret are checked on both branches, since every request sends the
            // AppKey.
            if (string.IsNullOrEmpty(TextBoxAppKey.Text))
            {
                result = false;
                OutPutMsgNoTime("请输入 AppKey", Color.Red);
            }
            if (string.IsNullOrEmpty(TextBoxAppSecret.Text))
            {
                result = false;
                OutPutMsgNoTime("请输入 AppSecret", Color.Red);
            }
            return result;

        }

        /// <summary>
        /// Parameters are serialized to a JSON string and set as the value of a single "data"
        /// entry, so the logged contentData is JSON nested in a string, such as
        /// {"data":"{\"appKey\":\"k\",\"appSecret\":\"s\"}"}. The other call methods follow this
        /// same pattern and differ only in their parameters and result type.
        /// </summary>
        private Token GetToken()
        {
            OutPutMsgNoTime("");
            OutPutMsg("Token测试",Color.Blue);

            var plainParam = new Dictionary<string, string>() {
                {"appKey",TextBoxAppKey.Text},
                 {"appSecret",TextBoxAppSecret.Text}
            };
            var data = new Dictionary<string, string>() {
                {"data",JsonConvert.SerializeObject(plainParam)}
            };
            var contentData = JsonConvert.SerializeObject(data);

            OutPutMsg(_inputName + contentData);
            watch.Restart();
            // DoPost receives the data dictionary itself; contentData is built only for the output
            // line.
            var stringResult = new WebUtils().DoPost(_api["Token"], data, "UTF-8");
            watch.Stop();
            OutPutMsg(_apiName + _api["Token"]);
            OutPutMsg(_returnName + stringResult);
            
            // A reply that is not valid JSON makes DeserializeObject throw, which ends the run in
            // the click handler's catch.
            var deserializeResult = JsonConvert.DeserializeObject<Token>(stringResult);
            // Both lines show IsSuccess here; only the pool check uses a stricter pass rule.
            OutPutMsg(_deserializeName + deserializeResult.IsSuccess, deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_passName + (deserializeResult.IsSuccess ? "通过" : "不通过"), deserializeResult.IsSuccess ? Color.Green : Color.Red);
            // Milliseconds between Restart and Stop, that is, the POST alone.
            OutPutMsg(_timeName + watch.ElapsedMilliseconds+"毫秒");
            return deserializeResult;

        }

        /// <summary>
        /// Sends the token's AccessToken with the AppKey; the returned Result list drives the
        /// category loop.
        /// </summary>
        private CategoryResult GetProductCategory(Token tokenResult)
        {
            OutPutMsgNoTime("");
            OutPutMsg("类目测试",Color.Blue);
            
            var plainTextParam = new Dictionary<string, string>() {
                    {"accessToken",tokenResult.AccessToken},
                    {"appKey",TextBoxAppKey.Text}
                    
            };
            var data = new Dictionary<string, string>() {
                {"data",JsonConvert.SerializeObject(plainTextParam)}
            };
            var contentData = JsonConvert.SerializeObject(data);
            OutPutMsg(_inputName + contentData);

            //调用接口
            watch.Restart();
            var stringResult = new WebUtils().DoPost(_api["Category"], data, "UTF-8");
            watch.Stop();
            OutPutMsg(_apiName + _api["Category"]);
            OutPutMsg(_returnName + stringResult);

            var deserializeResult = JsonConvert.DeserializeObject<CategoryResult>(stringResult);
            OutPutMsg(_deserializeName + deserializeResult.IsSuccess, deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_passName + (deserializeResult.IsSuccess ? "通过" : "不通过"), deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_timeName + watch.ElapsedMilliseconds + "毫秒");
            return deserializeResult;
        }

        /// <summary>
        /// Sends the category's CategoryId. The result is returned even when the pass line says
        /// fail, so the caller checks SKu again itself.
        /// </summary>
        private PoolResut GetProductPool(Token token, Category category)
        {
            OutPutMsgNoTime("");
            OutPutMsg("商品池测试",Color.Blue);

            var plainTextParam = new Dictionary<string, string>() {
                    {"appKey",TextBoxAppKey.Text},
                    {"accessToken",token.AccessToken},
                    {"categoryId",category.CategoryId}
                    
            };
            var data = new Dictionary<string, string>() {
                {"data",JsonConvert.SerializeObject(plainTextParam)}
            };
            var contentData = JsonConvert.SerializeObject(data);
            OutPutMsg(_inputName + contentData);

            //调用接口
            watch.Restart();
            var stringResult = new WebUtils().DoPost(_api["Pool"], data, "UTF-8");
            watch.Stop();
            OutPutMsg(_apiName + _api["Pool"]);
            OutPutMsg(_returnName + stringResult);

            var deserializeResult = JsonConvert.DeserializeObject<PoolResut>(stringResult);

            OutPutMsg(_deserializeName + deserializeResult.IsSuccess, deserializeResult.IsSuccess ? Color.Green : Color.Red);
            // A failed call may carry no SKu array, so IsSuccess is read first.
            var passResult = deserializeResult.IsSuccess && deserializeResult.SKu.Count() > 0;

            // This line can differ from the one above: with IsSuccess true and an empty SKu list,
            // the deserialize line is green but this one is red and says the SKU count is 0.
            OutPutMsg(_passName + (passResult ? "通过" : "不通过, 返回的 Sku 数量为 0"), passResult ? Color.Green : Color.Red);
            OutPutMsg(_timeName + watch.ElapsedMilliseconds + "毫秒");
            return deserializeResult;
        }

        /// <summary>
        /// Sends the SKU as a plain string; the returned Sku becomes the skuId in CreateOrder.
        /// </summary>
        private ProductDetail GetProductDetail(Token token, string sku)
        {
            OutPutMsgNoTime("");
            OutPutMsg("商品详情测试",Color.Blue);

            var plainTextParam = new Dictionary<string, string>() {
                    {"appKey",TextBoxAppKey.Text},
                    {"accessToken",token.AccessToken},
                    {"sku",sku}
                    
            };
            var data = new Dictionary<string, string>() {
                {"data",JsonConvert.SerializeObject(plainTextParam)}
            };
            var contentData = JsonConvert.SerializeObject(data);
            OutPutMsg(_inputName + contentData);

            //调用接口
            watch.Restart();
            var stringResult = new WebUtils().DoPost(_api["Detail"], data, "UTF-8");
            watch.Stop();
            OutPutMsg(_apiName + _api["Detail"]);
            OutPutMsg(_returnName + stringResult);

            var deserializeResult = JsonConvert.DeserializeObject<ProductDetail>(stringResult);
            OutPutMsg(_deserializeName + deserializeResult.IsSuccess, deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_passName + (deserializeResult.IsSuccess ? "通过" : "不通过"), deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_timeName + watch.ElapsedMilliseconds + "毫秒");
            return deserializeResult;
        }

        private ProductImageResult GetProductImage(Token token, string sku)
        {
            OutPutMsgNoTime("");
            OutPutMsg("商品图片测试",Color.Blue);

            // Here the SKU is sent as a one-element array, which is why the dictionary holds
            // object values; it serializes as "sku":["value"] instead of a plain string.
            var plainTextParam = new Dictionary<string, object>() {
                    {"appKey",TextBoxAppKey.Text},
                    {"accessToken",token.AccessToken},
                     {"sku",new string[]{sku}}
                    
            };
            var data = new Dictionary<string, string>() {
                {"data",JsonConvert.SerializeObject(plainTextParam)}
            };
            var contentData = JsonConvert.SerializeObject(data);
            //输入参数
            OutPutMsg(_inputName + contentData);

            //调用接口
            watch.Restart();
            var stringResult = new WebUtils().DoPost(_api["Image"], data, "UTF-8");
            watch.Stop();
            //输出接口
            OutPutMsg(_apiName + _api["Image"]);
            //返回数据
            OutPutMsg(_returnName + stringResult);

            //序列化
            var deserializeResult = JsonConvert.DeserializeObject<ProductImageResult>(stringResult);
            OutPutMsg(_deserializeName + deserializeResult.IsSuccess , deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_passName + (deserializeResult.IsSuccess ? "通过" : "不通过"), deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_timeName + watch.ElapsedMilliseconds+"毫秒");
            return deserializeResult;


        }

        /// <summary>
        /// Same request shape as the image call, with the SKU as a one-element array.
        /// </summary>
        private ProductShelvesResult GetProductOnShelvesInfo(Token token, string sku)
        {
            OutPutMsgNoTime("");

            OutPutMsg("商品上下架查询接口测试",Color.Blue);
            var plainTextParam = new Dictionary<string, object>() {
                    {"appKey",TextBoxAppKey.Text},
                    {"accessToken",token.AccessToken},
                     {"sku",new string[]{sku}}
                    
            };
            var data = new Dictionary<string, string>() {
                {"data",JsonConvert.SerializeObject(plainTextParam)}
            };
            var contentData = JsonConvert.SerializeObject(data);
            OutPutMsg(_inputName + contentData);
            watch.Restart();
            var stringResult = new WebUtils().DoPost(_api["Shelves"], data, "UTF-8");
            watch.Stop();
            OutPutMsg(_apiName + _api["Shelves"]);
            OutPutMsg(_returnName + stringResult);
            var deserializeResult = JsonConvert.DeserializeObject<ProductShelvesResult>(stringResult);
            OutPutMsg(_deserializeName + deserializeResult.IsSuccess, deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_passName + (deserializeResult.IsSuccess ? "通过" : "不通过"), deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_timeName + watch.ElapsedMilliseconds + "毫秒");
            return deserializeResult;


        }

        private ProductInventory GetProductInventory(Token token, string sku)
        {
            OutPutMsgNoTime("");
            OutPutMsg("商品库存接口查询测试",Color.Blue);
            // The SKU is sent as a plain string, with a fixed quantity of "1" and the configured
            // city and county ids.
            var plainTextParam = new Dictionary<string, string>() {
                    {"appKey",TextBoxAppKey.Text},
                    {"accessToken",token.AccessToken},
                     {"sku",sku},
                     {"num","1"},
                     {"cityId",_setCityId},
                     {"countyId",_setCountyId},
                    
            };
            var data = new Dictionary<string, string>() {
                {"data",JsonConvert.SerializeObject(plainTextParam)}
            };
            var contentData = JsonConvert.SerializeObject(data);
            OutPutMsg(_inputName + contentData);
            watch.Restart();
            var stringResult = new WebUtils().DoPost(_api["Inventory"], data, "UTF-8");
            watch.Stop();
            OutPutMsg(_apiName + _api["Inventory"]);
            OutPutMsg(_returnName + stringResult);
            var deserializeResult = JsonConvert.DeserializeObject<ProductInventory>(stringResult);
            OutPutMsg(_deserializeName + deserializeResult.IsSuccess, deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_passName + (deserializeResult.IsSuccess ? "通过" : "不通过"), deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_timeName + watch.ElapsedMilliseconds + "毫秒");
            return deserializeResult;

        }

        private DisCountResult GetDisCount(Token token, string sku)
        {
            OutPutMsgNoTime("");
            OutPutMsg("商品价格折扣",Color.Blue);





            // The SKU goes as a one-element array, and the caller reads only the first PriceList
            // entry of the reply.
            var plainTextParam = new Dictionary<string, object>() {
                    {"appKey",TextBoxAppKey.Text},
                    {"accessToken",token.AccessToken},
                     {"sku",new string[] { sku }}
                    
            };
            var data = new Dictionary<string, string>() {
                {"data",JsonConvert.SerializeObject(plainTextParam)}
            };
            var contentData = JsonConvert.SerializeObject(data);
            OutPutMsg(_inputName + contentData);
            //调用接口
            watch.Restart();
            var stringResult = new WebUtils().DoPost(_api["Price"], data, "UTF-8");
            watch.Stop();
            // Unlike the other methods, this address line carries an extra label between the
            // prefix and the address.
            OutPutMsg(_apiName + "商品折扣" + _api["Price"]);
            OutPutMsg(_returnName + stringResult);
            var deserializeResult = JsonConvert.DeserializeObject<DisCountResult>(stringResult);
            OutPutMsg(_deserializeName + deserializeResult.IsSuccess, deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_passName + (deserializeResult.IsSuccess ? "通过" : "不通过"), deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_timeName + watch.ElapsedMilliseconds + "毫秒");
            return deserializeResult;

        }

        /// <summary>
        /// Orders one unit of one item. The skuId comes from the detail result rather than the
        /// loop's SKU, and the price string from the price call is used both as the line price and
        /// as the amount.
        /// </summary>
        private OrderDetail CreateOrder(Token token, ProductDetail productDetail, string price)
        {

            OutPutMsgNoTime("");
            OutPutMsg("下单测试",Color.Blue);

            //订单中sku参数
            var skuParam = new Dictionary<string, string>() {
                                { "skuId", productDetail.Sku},
                                { "num", "1"},
                                { "price", price}
                            };
            // Every value here is a fixed test value or a configured setting, except tradeNo and
            // the price. tradeNo is the local time to the millisecond, such as 20240101120000123,
            // so that the orders of one run carry distinct trade numbers.
            var plainTextParam = new Dictionary<string, object>() {
                    {"appKey",TextBoxAppKey.Text},
                    {"accessToken",token.AccessToken},
                     {"tradeNo",string.Format("{0:yyyyMMddHHmmssfff}",DateTime.Now)},
                    { "sku",new List<Dictionary<string, string>>(){ skuParam }},
                     {"name","测试用户"},
                    { "provinceId",_setProvinceId},
                    {"cityId",_setCityId},
                    {"countyId",_setCountyId},
                    {"townId",""},
                    {"address","测试市测试区测试路1号"},
                    {"phone","000-00000000"},
                    {"mobile","10000000000"},
                    {"email","test@example.com"},
                    {"invoiceState","1"},
                    {"invoiceType",_setInvoiceType},
                    {"companyName","电商测试单位"},
                    {"invoiceContent", "电商测试"},
                    {"amount",price},
                    {"freight", "10"},
                    { "payment",_setPayment },
                    {"remark", "电商测试"}
                    
            };
            var data = new Dictionary<string, string>() {
                {"data",JsonConvert.SerializeObject(plainTextParam)}
            };
            var contentData = JsonConvert.SerializeObject(data);
            OutPutMsg(_inputName + contentData);
            //调用接口
            watch.Restart();
            var stringResult = new WebUtils().DoPost(_api["Order"], data, "UTF-8");
            watch.Stop();
            OutPutMsg(_apiName + _api["Order"]);
            OutPutMsg(_returnName + stringResult);
            var deserializeResult = JsonConvert.DeserializeObject<OrderDetail>(stringResult);
            OutPutMsg(_deserializeName + deserializeResult.IsSuccess, deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_passName + (deserializeResult.IsSuccess ? "通过" : "不通过"), deserializeResult.IsSuccess ? Color.Green : Color.Red);
            OutPutMsg(_timeName + watch.ElapsedMilliseconds + "毫秒");
            return deserializeResult;
        }

        /// <summary>
        /// Frames a heading between rows of asterisks, with no timestamp and in the current
        /// selection color.
        /// </summary>
        private void OutPutMsg_SplitLine(string value)
        {
            RichTextBoxOut.AppendText("***************" + value + "************" + Environment.NewLine);
        }
        /// <summary>
        /// Sets the color before the append so the new text takes it, then resets to black so
        /// uncolored lines that follow are not drawn in this color.
        /// </summary>
        private void OutPutMsg(string value, Color color)
        {
            RichTextBoxOut.SelectionColor = color;
            OutPutMsg(value);
            //还原为黑色文本
            RichTextBoxOut.SelectionColor = Color.Black;
        }

        /// <summary>
        /// Prefixes the current time in the culture's default format and "---".
        /// </summary>
        private void OutPutMsg(string value)
        {
            RichTextBoxOut.AppendText(DateTime.Now.ToString()+"---" +value + Environment.NewLine);
        }

        /// <summary>
        /// Same color handling as the timed overload, used for validation errors.
        /// </summary>
        private void OutPutMsgNoTime(string value, Color color)
        {
            RichTextBoxOut.SelectionColor = color;
            OutPutMsgNoTime(value);
            //还原为黑色文本
            RichTextBoxOut.SelectionColor = Color.Black;
        }

        /// <summary>
        /// Used for headings, the address list, and empty strings that print blank separator lines.
        /// </summary>
        private void OutPutMsgNoTime(string value)
        {
            RichTextBoxOut.AppendText(value + Environment.NewLine);
        }
                
        /// <summary>
        /// Fires after each append; moving the caret to the end and scrolling keeps the latest line
        /// in view, and leaves the selection at the end, where the next color setting applies.
        /// </summary>
        private void RichTextBoxOut_TextChanged(object sender, EventArgs e)
        {
            RichTextBoxOut.SelectionStart = RichTextBoxOut.Text.Length;
            RichTextBoxOut.ScrollToCaret();
        }

        /// <summary>
        /// Disposes the container only on an explicit dispose; the base class then disposes the
        /// controls it holds.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Two group boxes: the top one holds the Url, AppKey and AppSecret inputs and the run
        /// button, and the bottom one holds the read-only output box docked to fill it. The top box
        /// stretches only in width, while the bottom one is anchored on all four sides so the
        /// output grows with the window. Only two handlers are wired: the button's Click and the
        /// output box's TextChanged. Layout is suspended while controls are added and resumed at
        /// the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.LblUrl = new System.Windows.Forms.Label();
            this.TextBoxUrl = new System.Windows.Forms.TextBox();
            this.LblUrlTips = new System.Windows.Forms.Label();
            this.RichTextBoxOut = new System.Windows.Forms.RichTextBox();
            this.TopGroupBox = new System.Windows.Forms.GroupBox();
            this.TextBoxAppSecret = new System.Windows.Forms.TextBox();
            this.LblAppSecret = new System.Windows.Forms.Label();
            this.BtnAutoCheck = new System.Windows.Forms.Button();
            this.TextBoxAppKey = new System.Windows.Forms.TextBox();
            this.LblAppKey = new System.Windows.Forms.Label();
            this.MiddleGroupBox = new System.Windows.Forms.GroupBox();
            this.TopGroupBox.SuspendLayout();
            this.MiddleGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // LblUrl
            // 
            this.LblUrl.AutoSize = true;
            this.LblUrl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LblUrl.Location = new System.Drawing.Point(42, 35);
            this.LblUrl.Name = "LblUrl";
            this.LblUrl.Size = new System.Drawing.Size(40, 19);
            this.LblUrl.TabIndex = 0;
            this.LblUrl.Text = "Url：";
            // 
            // TextBoxUrl
            // 
            this.TextBoxUrl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.TextBoxUrl.Location = new System.Drawing.Point(100, 30);
            this.TextBoxUrl.Name = "TextBoxUrl";
            this.TextBoxUrl.Size = new System.Drawing.Size(537, 25);
            this.TextBoxUrl.TabIndex = 1;
            // 
            // LblUrlTips
            // 
            this.LblUrlTips.AutoSize = true;
            this.LblUrlTips.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LblUrlTips.Location = new System.Drawing.Point(96, 67);
            this.LblUrlTips.Name = "LblUrlTips";
            this.LblUrlTips.Size = new System.Drawing.Size(493, 19);
            this.LblUrlTips.TabIndex = 2;
            this.LblUrlTips.Text = "请输入接口固定Url，无需接口方法名称，例如：http://ecapi.example/ecservice";
            // 
            // RichTextBoxOut
            // 
            this.RichTextBoxOut.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(226)))), ((int)(((byte)(241)))));
            this.RichTextBoxOut.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RichTextBoxOut.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RichTextBoxOut.Location = new System.Drawing.Point(3, 21);
            this.RichTextBoxOut.Name = "RichTextBoxOut";
            this.RichTextBoxOut.ReadOnly = true;
            this.RichTextBoxOut.Size = new System.Drawing.Size(764, 304);
            this.RichTextBoxOut.TabIndex = 2;
            this.RichTextBoxOut.Text = "";
            this.RichTextBoxOut.TextChanged += new System.EventHandler(this.RichTextBoxOut_TextChanged);
            // 
            // TopGroupBox
            // 
            this.TopGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TopGroupBox.Controls.Add(this.TextBoxAppSecret);
            this.TopGroupBox.Controls.Add(this.LblAppSecret);
            this.TopGroupBox.Controls.Add(this.BtnAutoCheck);
            this.TopGroupBox.Controls.Add(this.TextBoxAppKey);
            this.TopGroupBox.Controls.Add(this.LblAppKey);
            this.TopGroupBox.Controls.Add(this.LblUrlTips);
            this.TopGroupBox.Controls.Add(this.LblUrl);
            this.TopGroupBox.Controls.Add(this.TextBoxUrl);
            this.TopGroupBox.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.TopGroupBox.Location = new System.Drawing.Point(10, 12);
            this.TopGroupBox.Name = "TopGroupBox";
            this.TopGroupBox.Size = new System.Drawing.Size(770, 143);
            this.TopGroupBox.TabIndex = 4;
            this.TopGroupBox.TabStop = false;
            this.TopGroupBox.Text = "输入信息";
            // 
            // TextBoxAppSecret
            // 
            this.TextBoxAppSecret.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.TextBoxAppSecret.Location = new System.Drawing.Point(339, 98);
            this.TextBoxAppSecret.Name = "TextBoxAppSecret";
            this.TextBoxAppSecret.Size = new System.Drawing.Size(298, 25);
            this.TextBoxAppSecret.TabIndex = 6;
            // 
            // LblAppSecret
            // 
            this.LblAppSecret.AutoSize = true;
            this.LblAppSecret.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LblAppSecret.Location = new System.Drawing.Point(259, 101);
            this.LblAppSecret.Name = "LblAppSecret";
            this.LblAppSecret.Size = new System.Drawing.Size(86, 19);
            this.LblAppSecret.TabIndex = 5;
            this.LblAppSecret.Text = "AppSecret：";
            // 
            // BtnAutoCheck
            // 
            this.BtnAutoCheck.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.BtnAutoCheck.Location = new System.Drawing.Point(658, 94);
            this.BtnAutoCheck.Name = "BtnAutoCheck";
            this.BtnAutoCheck.Size = new System.Drawing.Size(106, 30);
            this.BtnAutoCheck.TabIndex = 0;
            this.BtnAutoCheck.Text = "一键测试";
            this.BtnAutoCheck.UseVisualStyleBackColor = true;
            this.BtnAutoCheck.Click += new System.EventHandler(this.BtnAutoCheck_Click);
            // 
            // TextBoxAppKey
            // 
            this.TextBoxAppKey.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.TextBoxAppKey.Location = new System.Drawing.Point(100, 99);
            this.TextBoxAppKey.Name = "TextBoxAppKey";
            this.TextBoxAppKey.Size = new System.Drawing.Size(153, 25);
            this.TextBoxAppKey.TabIndex = 4;
            // 
            // LblAppKey
            // 
            this.LblAppKey.AutoSize = true;
            this.LblAppKey.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LblAppKey.Location = new System.Drawing.Point(13, 101);
            this.LblAppKey.Name = "LblAppKey";
            this.LblAppKey.Size = new System.Drawing.Size(69, 19);
            this.LblAppKey.TabIndex = 3;
            this.LblAppKey.Text = "AppKey：";
            // 
            // MiddleGroupBox
            // 
            this.MiddleGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MiddleGroupBox.Controls.Add(this.RichTextBoxOut);
            this.MiddleGroupBox.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MiddleGroupBox.Location = new System.Drawing.Point(13, 161);
            this.MiddleGroupBox.Name = "MiddleGroupBox";
            this.MiddleGroupBox.Size = new System.Drawing.Size(770, 328);
            this.MiddleGroupBox.TabIndex = 5;
            this.MiddleGroupBox.TabStop = false;
            this.MiddleGroupBox.Text = "输出信息";
            // 
            // AutoCheck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(789, 501);
            this.Controls.Add(this.MiddleGroupBox);
            this.Controls.Add(this.TopGroupBox);
            this.Name = "AutoCheck";
            this.ShowIcon = false;
            this.Text = "电商连接检查点";
            this.TopGroupBox.ResumeLayout(false);
            this.TopGroupBox.PerformLayout();
            this.MiddleGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }



}
