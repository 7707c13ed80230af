// A stand-in for the supplier's e-commerce interface service, for running AutoCheck here. It
// serves the nine methods that AutoCheck calls over HTTP on 127.0.0.1, from the account and the
// catalogue in data.json, and keeps the tokens it issues and the orders it takes in memory.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace EcService
{
    public class EcServer
    {
        private readonly JObject _data;
        private readonly HttpListener _listener = new HttpListener();
        private readonly HashSet<string> _tokens = new HashSet<string>();

        public List<JObject> Orders { get; } = new List<JObject>();

        public EcServer(JObject data)
        {
            _data = data;
        }

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            var data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json")));
            new EcServer(data).Start(port);
            Console.WriteLine("Url: http://127.0.0.1:" + port + "/ecservice  AppKey: " + data["account"]["appKey"] + "  AppSecret: " + data["account"]["appSecret"]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); }
                    catch (Exception) { return; }
                    Serve(context);
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve(HttpListenerContext context)
        {
            JObject reply;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.ASCII))
                {
                    body = reader.ReadToEnd();
                }
                // The form body is key=value pairs, each value url-encoded UTF-8.
                var data = body.Split('&').FirstOrDefault(pair => pair.StartsWith("data="));
                var request = JObject.Parse(data == null ? "{}" : WebUtility.UrlDecode(data.Substring(5)));
                reply = Answer(context.Request.Url.Segments.Last(), request);
                if (reply == null)
                {
                    context.Response.StatusCode = 404;
                    reply = Fail("没有这个方法");
                }
            }
            catch (Exception error)
            {
                context.Response.StatusCode = 400;
                reply = Fail(error.Message);
            }
            var bytes = Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None));
            context.Response.ContentType = "application/json;charset=UTF-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private JObject Answer(string method, JObject request)
        {
            var account = _data["account"];
            if (method == "getAccessToken")
            {
                if ((string)request["appKey"] != (string)account["appKey"] || (string)request["appSecret"] != (string)account["appSecret"])
                    return Fail("appKey 或 appSecret 错误");
                var token = Guid.NewGuid().ToString("N");
                _tokens.Add(token);
                return new JObject { ["isSuccess"] = true, ["accessToken"] = token };
            }
            if ((string)request["appKey"] != (string)account["appKey"] || !_tokens.Contains((string)request["accessToken"]))
                return Fail("appKey 或 accessToken 无效");

            var categories = _data["categories"];
            switch (method)
            {
                case "getProductCategory":
                    return Success("result", new JArray(categories.Select(c => new JObject { ["categoryId"] = c["categoryId"], ["name"] = c["name"] })));
                case "getProductPool":
                    var category = categories.FirstOrDefault(c => (string)c["categoryId"] == (string)request["categoryId"]);
                    return category == null ? Fail("目录不存在") : Success("sku", new JArray(category["skus"].Select(s => s["sku"])));
                case "getProductDetail":
                    var product = Product((string)request["sku"]);
                    return product == null ? Fail("商品不存在") : new JObject { ["isSuccess"] = true, ["sku"] = product["sku"], ["name"] = product["name"], ["image"] = product["image"] };
                case "getProductImage":
                    return EachSku(request, "result", p => new JObject { ["sku"] = p["sku"], ["path"] = p["image"] });
                case "getProductOnShelvesInfo":
                    return EachSku(request, "result", p => new JObject { ["sku"] = p["sku"], ["state"] = p["state"] });
                case "getProductInventory":
                    var stocked = Product((string)request["sku"]);
                    if (stocked == null) return Fail("商品不存在");
                    var num = (int)request["num"];
                    if (string.IsNullOrEmpty((string)request["cityId"]) || string.IsNullOrEmpty((string)request["countyId"])) return Fail("cityId 与 countyId 必填");
                    return Success("result", new JObject { ["sku"] = stocked["sku"], ["num"] = num, ["stockState"] = (int)stocked["stock"] >= num ? "有货" : "无货", ["remainNum"] = stocked["stock"] });
                case "queryCountPrice":
                    return EachSku(request, "priceList", p => new JObject { ["skuId"] = p["sku"], ["price"] = p["price"] });
                case "createOrder":
                    return CreateOrder(request);
            }
            return null;
        }

        private JObject CreateOrder(JObject request)
        {
            var tradeNo = (string)request["tradeNo"];
            if (string.IsNullOrEmpty(tradeNo)) return Fail("tradeNo 必填");
            if (Orders.Any(o => (string)o["tradeNo"] == tradeNo)) return Fail("tradeNo " + tradeNo + " 已下过单");
            foreach (var field in new[] { "name", "provinceId", "cityId", "countyId", "address", "mobile" })
            {
                if (string.IsNullOrEmpty((string)request[field])) return Fail(field + " 必填");
            }
            var lines = request["sku"] as JArray;
            if (lines == null || lines.Count == 0) return Fail("sku 必填");
            var total = 0m;
            foreach (var line in lines)
            {
                var product = Product((string)line["skuId"]);
                if (product == null) return Fail("商品 " + line["skuId"] + " 不存在");
                if ((decimal)line["price"] != (decimal)product["price"]) return Fail("商品 " + line["skuId"] + " 价格不符");
                if ((int)line["num"] < 1) return Fail("商品 " + line["skuId"] + " 数量错误");
                total += (decimal)line["price"] * (int)line["num"];
            }
            if ((decimal)request["amount"] != total) return Fail("amount 与商品金额不符");

            var order = (JObject)request.DeepClone();
            order["orderId"] = (Orders.Count + 1).ToString("D8");
            Orders.Add(order);
            return new JObject { ["isSuccess"] = true, ["orderId"] = order["orderId"] };
        }

        private JObject EachSku(JObject request, string name, Func<JToken, JObject> answer)
        {
            var products = (request["sku"] ?? new JArray()).Select(s => Product((string)s)).ToList();
            if (products.Count == 0 || products.Contains(null)) return Fail("商品不存在");
            return Success(name, new JArray(products.Select(answer)));
        }

        private JToken Product(string sku)
        {
            return _data["categories"].SelectMany(c => c["skus"]).FirstOrDefault(s => (string)s["sku"] == sku);
        }

        private static JObject Success(string name, JToken value)
        {
            return new JObject { ["isSuccess"] = true, [name] = value };
        }

        private static JObject Fail(string message)
        {
            return new JObject { ["isSuccess"] = false, ["message"] = message };
        }
    }
}
