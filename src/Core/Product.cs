using System;
using Microsoft.Win32;

namespace WexInstaller.Core
{
    /// <summary>
    /// A product that the installer installs, updates or removes.
    /// </summary>
    public class Product
    {
        public Product(string name, string version)
        {
            this.Name = name;
            this.Version = version;
            this.CurrentState = ProductState.Installing;
        }

        public string Name { get; private set; }

        public string Version { get; private set; }

        public ProductState CurrentState { get; set; }

        public bool IsUpgrade { get; set; }

        /// <summary>
        /// The folder of the product under its maker's, e.g. "MySQL Server 5.5" for 5.5.20.
        /// </summary>
        public string ProductSubPath
        {
            get
            {
                Version v = new Version(this.Version);
                return string.Format("MySQL Server {0}.{1}", v.Major, v.Minor);
            }
        }

        /// <summary>
        /// True while the product's own install has written its location to the registry.
        /// </summary>
        public bool Installed
        {
            get { return !string.IsNullOrEmpty(this.GetInstalledProductRegistryKey("Location")); }
        }

        /// <summary>
        /// Reads a value that the product's install wrote under HKLM\SOFTWARE\MySQL AB\ProductSubPath;
        /// null when the key or the value is missing.
        /// </summary>
        public string GetInstalledProductRegistryKey(string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\MySQL AB\" + this.ProductSubPath))
            {
                return key == null ? null : key.GetValue(name) as string;
            }
        }
    }
}
