using System;

namespace WexInstaller.Core
{
    /// <summary>
    /// Marks the configuration controller of a product; the installer finds the controller for a
    /// product by this name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ProductConfigurationAttribute : Attribute
    {
        public ProductConfigurationAttribute(string productName, int version)
        {
            this.ProductName = productName;
            this.Version = version;
        }

        public string ProductName { get; private set; }

        public int Version { get; private set; }
    }
}
