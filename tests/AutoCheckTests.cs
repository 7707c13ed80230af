/*
 * Tests the AutoCheck form from outside by setting its private text boxes, clicking its private
 * button through reflection, and reading the colours and text of its output box. Each test builds
 * its own EcServer on a free loopback port. The server answers from the same JObject that the test
 * holds, so a test that changes that JObject changes what the server replies from then on. Tests
 * of the endpoint settings run the form in a separate application domain, with a rewritten copy of
 * the config file. Orders counts the orders placed in one test only, because each test gets a new
 * server.
 */
using EcService;
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using AutoCheckForm = AutoCheck.AutoCheck;

namespace AutoCheckTests
{
    /// <summary>
    /// Drives the form as a user does: text in its boxes, a click on 一键测试, then the output box
    /// is read. The interface service is the stand-in under stubs/, on a free loopback port.
    /// </summary>
    public class AutoCheckTests : IDisposable
    {
        /// <summary>
        /// Methods and Keys are parallel: index i pairs a method name with the appSettings key for
        /// its address, nine of each.
        /// </summary>
        private static readonly string[] Methods = { "getAccessToken", "getProductCategory", "getProductPool", "getProductDetail", "getProductImage", "getProductOnShelvesInfo", "getProductInventory", "queryCountPrice", "createOrder" };
        private static readonly string[] Keys = { "Token", "Category", "Pool", "Detail", "Image", "Shelves", "Inventory", "Price", "Order" };

        /// <summary>
        /// Read fresh for every test instance and passed to the server by reference, so the Clear
        /// further down only affects that one test.
        /// </summary>
        private readonly JObject _data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json")));
        private readonly EcServer _server;
        private readonly string _url;

        public AutoCheckTests()
        {
            _server = new EcServer(_data);
            var port = FreePort();
            _server.Start(port);
            _url = "http://127.0.0.1:" + port + "/ecservice";
        }

        public void Dispose()
        {
            _server.Stop();
        }

        [Fact]
        public void EntryPointOpensTheMainWindow()
        {
            // Application.Run in Main blocks, so the check runs in an Idle handler: the snapshot
            // lets it pick out the one new form.
            var before = Application.OpenForms.Cast<Form>().ToList();
            string title = null, button = null;
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                // Unsubscribing first makes the handler run once; closing the form ends
                // Application.Run, so Invoke returns and the asserts below see the captured
                // values.
                Application.Idle -= idle;
                var form = Application.OpenForms.Cast<Form>().Except(before).Single();
                title = form.Text;
                button = Control<Button>((AutoCheckForm)form, "BtnAutoCheck").Text;
                form.Close();
            };
            Application.Idle += idle;
            // Main takes no parameters, hence null arguments.
            typeof(AutoCheckForm).Assembly.EntryPoint.Invoke(null, null);
            Assert.Equal("电商连接检查点", title);
            Assert.Equal("一键测试", button);
        }

        [Fact]
        public void InputCheckReportsEveryMissingOrWrongInputAndCallsNothing()
        {
            // Empty inputs must give all three messages in red, and no call may start.
            var output = Click("", "", "");
            foreach (var message in new[] { "请输入Url", "请输入 AppKey", "请输入 AppSecret" })
            {
                Assert.Equal(Color.Red, ColorOf(output, message));
            }
            Assert.DoesNotContain("开始测试", output.Text);

            // Without a scheme the Url counts as malformed.
            output = Click("ecapi.example/ecservice", "key", "secret");
            Assert.Equal(Color.Red, ColorOf(output, "请输入格式正确的 Url"));
            Assert.DoesNotContain("开始测试", output.Text);
        }

        [Fact]
        public void OneClickRunsTheWholeChainAndPlacesEachOrder()
        {
            var output = Click(_url, AppKey, AppSecret);

            for (var i = 0; i < Methods.Length; i++)
            {
                Assert.Contains(_url + "/" + Methods[i] + Environment.NewLine, output.Text);
            }
            Assert.DoesNotContain("不通过", output.Text);
            Assert.DoesNotContain("出错", output.Text);
            Assert.Equal(Color.Green, ColorOf(output, "是否通过：通过"));
            Assert.EndsWith("***************结束************" + Environment.NewLine, output.Text);
            // Three SKUs of the first category, two of the second and one of the third.
            Assert.Equal(6, _server.Orders.Count);
            // The server refuses a repeated tradeNo, so six distinct numbers show the form gave
            // each order its own.
            Assert.Equal(6, _server.Orders.Select(o => (string)o["tradeNo"]).Distinct().Count());
            Assert.All(_server.Orders, o => Assert.Equal("测试用户", (string)o["name"]));
        }

        [Fact]
        public void FailedCallsAreMarkedAndStopWhatDependsOnThem()
        {
            // The token call fails, so every later step is skipped, but the run still ends with
            // the closing banner.
            var output = Click(_url, AppKey, "wrong-secret");
            Assert.Equal(Color.Red, ColorOf(output, "是否通过：不通过"));
            Assert.DoesNotContain("类目测试", output.Text);
            Assert.EndsWith("***************结束************" + Environment.NewLine, output.Text);

            ((JArray)_data["categories"][0]["skus"]).Clear();
            output = Click(_url, AppKey, AppSecret);
            Assert.Equal(Color.Red, ColorOf(output, "不通过, 返回的 Sku 数量为 0"));
            Assert.Equal(3, _server.Orders.Count);

            var log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "AutoCheck.log");
            // Only the log text written after this point is searched, so entries from earlier runs
            // cannot satisfy the assert.
            var logged = File.Exists(log) ? File.ReadAllText(log).Length : 0;
            // The port was released again, so nothing listens there and the connection fails with
            // a WebException.
            var nowhere = "http://127.0.0.1:" + FreePort() + "/ecservice";
            output = Click(nowhere, AppKey, AppSecret);
            Assert.Equal(Color.Red, ColorOf(output, "接口访问地址:" + nowhere + "/getAccessToken，出错，请排查"));
            Assert.Contains("WebException", File.ReadAllText(log).Substring(logged));

            // A failed pool or price call is marked and the run goes on: the addresses point at
            // methods that answer these requests with a failure.
            foreach (var failing in new[] { "Pool", "Price" })
            {
                // The server routes on the last path segment, so this address is answered as
                // getAccessToken: the pool or price request has no appSecret, so it is refused
                // with isSuccess false and no transport error.
                var text = ClickWithSettings(i => Keys[i] == failing ? _url + "/set/getAccessToken" : "", _url)[0];
                Assert.Contains("是否通过：不通过", text);
                Assert.DoesNotContain("出错", text);
                Assert.EndsWith("***************结束************" + Environment.NewLine, text);
            }
            // The count stays at three, so neither of the two runs placed an order.
            Assert.Equal(3, _server.Orders.Count);
        }

        [Fact]
        public void SetEndpointsReplaceTheUrl()
        {
            // With all nine addresses set, the Url box is not checked.
            var output = ClickWithSettings(i => _url + "/set/" + Methods[i], "")[0];
            // The server only reads the last segment, createOrder, so the address under /set still
            // reaches the real method.
            Assert.Contains("9. 下单：" + _url + "/set/createOrder", output);
            Assert.Contains("接口访问地址：" + _url + "/set/createOrder", output);
            Assert.DoesNotContain("不通过", output);
            Assert.Equal(6, _server.Orders.Count);

            // With the Token address alone set, the other addresses still come from the Url.
            var outputs = ClickWithSettings(i => i == 0 ? _url + "/set/" + Methods[0] : "", "", _url);
            Assert.Contains("请输入Url", outputs[0]);
            Assert.DoesNotContain("开始测试", outputs[0]);
            Assert.Contains("3. 商品池：" + _url + "/getProductPool", outputs[1]);
            Assert.DoesNotContain("不通过", outputs[1]);
            // Six orders from the first run of this test plus six from the second.
            Assert.Equal(12, _server.Orders.Count);
        }

        /// <summary>
        /// The settings are read when the form is built, from the program's config file: the form
        /// runs in an application domain of its own, on a copy of that file with the nine endpoint
        /// keys set, and is clicked once for each Url.
        /// </summary>
        private string[] ClickWithSettings(Func<int, string> setting, params string[] urls)
        {
            // The settings are written to a temporary copy, so the program's own config file is
            // left unchanged.
            var configFile = Path.GetTempFileName();
            File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, configFile, true);
            var config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = configFile }, ConfigurationUserLevel.None);
            for (var i = 0; i < Keys.Length; i++)
            {
                // Each of the nine keys must already exist in the config file, or Settings[...] is
                // null and this line throws.
                config.AppSettings.Settings[Keys[i]].Value = setting(i);
            }
            config.Save();
            // The new domain uses the same base directory, so it loads the same assemblies, but
            // its config file is the copy.
            var domain = AppDomain.CreateDomain("settings", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile });
            try
            {
                // Layout: appKey, appSecret, then one entry per Url, which ClickInDomain reads by
                // position.
                domain.SetData("input", new[] { AppKey, AppSecret }.Concat(urls).ToArray());
                // The callback is static, so this test instance is not carried into the other
                // domain.
                domain.DoCallBack(ClickInDomain);
                return (string[])domain.GetData("output");
            }
            finally
            {
                // Runs even when the click throws, so no domain or temporary file is left behind.
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }
        }

        private static void ClickInDomain()
        {
            var input = (string[])AppDomain.CurrentDomain.GetData("input");
            // Only the text comes back, because a control cannot be passed between domains.
            AppDomain.CurrentDomain.SetData("output", input.Skip(2).Select(url => Click(url, input[0], input[1]).Text).ToArray());
        }

        private string AppKey => (string)_data["account"]["appKey"];

        private string AppSecret => (string)_data["account"]["appSecret"];

        private static RichTextBox Click(string url, string appKey, string appSecret)
        {
            var form = new AutoCheckForm();
            form.Show();
            Control<TextBox>(form, "TextBoxUrl").Text = url;
            Control<TextBox>(form, "TextBoxAppKey").Text = appKey;
            Control<TextBox>(form, "TextBoxAppSecret").Text = appSecret;
            // The output box is read as soon as PerformClick returns, so the whole check has to
            // finish inside the click handler.
            Control<Button>(form, "BtnAutoCheck").PerformClick();
            return Control<RichTextBox>(form, "RichTextBoxOut");
        }

        private static T Control<T>(AutoCheckForm form, string name)
        {
            // Reads the private field by name, so renaming a control in the form breaks this with
            // a NullReferenceException.
            return (T)typeof(AutoCheckForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static Color ColorOf(RichTextBox output, string text)
        {
            // Only the first occurrence is coloured-checked; the assert message prints the whole
            // output to help diagnosis.
            var start = output.Text.IndexOf(text);
            Assert.True(start >= 0, "not in the output: " + text + Environment.NewLine + output.Text);
            output.Select(start, text.Length);
            return output.SelectionColor;
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is read back and released for the
            // caller to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
