using System;
using System.IO;

namespace WexInstaller.Core
{
    public static class InstallerConfiguration
    {
        /// <summary>
        /// The my.ini template that ships in the installed program's folder.
        /// </summary>
        public static string TemplateName
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "my-template.ini"); }
        }
    }
}
