using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WexInstaller.Core;

namespace WexInstaller
{
    /// <summary>
    /// Starts the configuration of the server product:
    /// WexInstaller.exe &lt;server version&gt; [upgrade|remove] [key=value ...]
    /// </summary>
    public static class Program
    {
        public const string ProductName = "mysql-server";

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: WexInstaller.exe <server version> [upgrade|remove] [key=value ...]");
                return 2;
            }
            ServerProductConfigurationController controller = Prepare(args);
            if (controller.Owner.CurrentState == ProductState.Uninstalling) return 0;

            Application.EnableVisualStyles();
            WizardForm wizard = new WizardForm(controller);
            Application.Run(wizard);
            return controller.CurrentState == ConfigState.ConfigurationComplete ? 0 : 1;
        }

        /// <summary>
        /// Makes the product and its controller from the command line and runs the steps before
        /// the wizard; for a remove, these are all the steps.
        /// </summary>
        public static ServerProductConfigurationController Prepare(string[] args)
        {
            string mode = args.Length > 1 && !args[1].Contains("=") ? args[1] : "install";
            Product product = new Product(ProductName, args[0]);
            product.IsUpgrade = mode == "upgrade";
            product.CurrentState = mode == "upgrade" ? ProductState.Updating : mode == "remove" ? ProductState.Uninstalling : ProductState.Installing;

            ServerProductConfigurationController controller = CreateController(product);
            controller.Initialize(false);
            if (product.CurrentState == ProductState.Uninstalling)
            {
                ApplySettings(controller, args);
                controller.PreAction();
                return controller;
            }
            controller.PreAction();
            // The server package's own install runs between these two, done beforehand here.
            controller.PostAction();
            ApplySettings(controller, args);
            return controller;
        }

        /// <summary>
        /// Makes the controller whose ProductConfigurationAttribute names the product.
        /// </summary>
        public static ServerProductConfigurationController CreateController(Product product)
        {
            Type type = Assembly.GetExecutingAssembly().GetTypes().First(t =>
                t.GetCustomAttributes(typeof(ProductConfigurationAttribute), false)
                    .Cast<ProductConfigurationAttribute>().Any(a => a.ProductName == product.Name));
            ServerProductConfigurationController controller = (ServerProductConfigurationController)Activator.CreateInstance(type);
            controller.Owner = product;
            return controller;
        }

        private static void ApplySettings(ServerProductConfigurationController controller, string[] args)
        {
            foreach (string setting in args.Where(a => a.Contains("=")))
                controller.SetConfigurationValue(setting.Split(new[] { '=' }, 2));
        }
    }
}
