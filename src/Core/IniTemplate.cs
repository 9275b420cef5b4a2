/*
 * Loads a my.ini template once, turning each line that contains a brace into a parsed formula and
 * keeping the rest as read, then takes the starting port and networking choice from an existing
 * my.ini or, without one, from the template. The caller sets the wizard's choices on the
 * properties and then calls ProcessTemplate, which computes the formulas against one shared
 * variable table, writes the chosen values over matching keys, toggles skip-networking and
 * skip-innodb, and writes ConfigurationFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualBasic.Devices;

namespace WexInstaller.Core
{
    /// <summary>
    /// Writes the server's my.ini from the template: static lines are copied as read, the settings
    /// that the wizard chooses are filled in, and the sizes are computed by the template's formulas.
    /// </summary>
    public class IniTemplate
    {
        private readonly List<IniTemplateStatic> lines = new List<IniTemplateStatic>();

        public IniTemplate(string baseDir, string dataDir, string templateFile, string outputPath)
        {
            this.BaseDir = baseDir;
            this.DataDir = dataDir;
            this.ConfigurationFile = Path.Combine(outputPath, "my.ini");
            this.EnableNetworking = true;
            try
            {
                foreach (string line in File.ReadAllLines(templateFile))
                    this.lines.Add(line.Contains("{") ? new IniTemplateFormula(line) : new IniTemplateStatic(line));
                this.IsValid = true;
            }
            catch (Exception e)
            {
                // Only read, access and format failures mark the template invalid; any other
                // exception is rethrown unchanged.
                if (!(e is IOException || e is UnauthorizedAccessException || e is FormatException)) throw;
                Logger.LogWarning(string.Format("Template {0} is not valid: {1}", templateFile, e.Message));
                this.IsValid = false;
            }

            // An existing my.ini keeps its port and networking; otherwise they start from the template.
            this.Reconfiguring = File.Exists(this.ConfigurationFile);
            if (this.Reconfiguring)
            {
                this.ReadSettings(File.ReadAllLines(this.ConfigurationFile));
            }
            else
            {
                this.ReadSettings(this.lines.ConvertAll(line => line.LineAsRead));
            }
        }

        public string BaseDir { get; set; }

        public string DataDir { get; set; }

        public string ConfigurationFile { get; private set; }

        public bool IsValid { get; private set; }

        public bool Reconfiguring { get; private set; }

        public bool FoundExistingDataDir { get; set; }

        public bool EnableNetworking { get; set; }

        public string Port { get; set; }

        public IniServerType ServerType { get; set; }

        public double MyisamUsage { get; set; }

        public bool SkipInnodb { get; set; }

        public string DefaultStorageEngine { get; set; }

        public string DefaultCharacterSet { get; set; }

        public double NumberConnections { get; set; }

        public double UseQueryCache { get; set; }

        public double InnoDBBPSUsage { get; set; }

        /// <summary>
        /// Writes ConfigurationFile from the template.
        /// </summary>
        public void ProcessTemplate()
        {
            // Built anew on each call and passed to every formula in line order; a formula that
            // assigns a variable adds it here, so only formulas on later lines can read it.
            Dictionary<string, double> variables = new Dictionary<string, double>
            {
                { "memory", this.ServerMemory() },
                { "connections", this.NumberConnections },
                { "innodb", this.InnoDBBPSUsage },
                { "myisam", this.MyisamUsage },
                { "querycache", this.UseQueryCache }
            };
            // Keys match ignoring case; a null value, such as an unset Port, lets the line fall
            // through to the branches below. Paths get forward slashes and datadir gains a data
            // folder, e.g. C:\Db becomes C:/Db/data.
            Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "port", this.Port },
                { "basedir", this.BaseDir.Replace('\\', '/') },
                { "datadir", Path.Combine(this.DataDir, "data").Replace('\\', '/') },
                { "default-storage-engine", this.DefaultStorageEngine },
                { "character-set-server", this.DefaultCharacterSet }
            };

            List<string> output = new List<string>();
            foreach (IniTemplateStatic line in this.lines)
            {
                IniTemplateFormula formula = line as IniTemplateFormula;
                if (formula != null)
                {
                    output.Add(formula.Evaluate(variables));
                    continue;
                }
                // The key is the text before '=', with leading '#' and spaces removed, so
                // "#port=3306" yields port and is written active with the chosen value.
                string key = line.LineAsRead.TrimStart('#').Split('=')[0].Trim();
                string value;
                // Without a setting, skip-networking is written commented out while networking is
                // on and active when off; skip-innodb is active only when SkipInnodb is set; other
                // lines are copied as read.
                if (settings.TryGetValue(key, out value) && value != null)
                    output.Add(key + "=" + value);
                else if (key == "skip-networking")
                    output.Add((this.EnableNetworking ? "#" : "") + key);
                else if (key == "skip-innodb")
                    output.Add((this.SkipInnodb ? "" : "#") + key);
                else
                    output.Add(line.LineAsRead);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(this.ConfigurationFile));
            File.WriteAllLines(this.ConfigurationFile, output);
        }

        /// <summary>
        /// The memory, in bytes, that the server type gives the server: the least share of the
        /// machine's for a developer machine, the most for a dedicated one.
        /// </summary>
        private double ServerMemory()
        {
            if (this.ServerType == IniServerType.InternalUnitTest) return 1024d * 1024 * 1024;
            // Developer takes 1/8, Server 1/2 and any other type 9/10 of physical memory; e.g. 16
            // GiB as Server yields 8 GiB.
            double share = this.ServerType == IniServerType.Developer ? .125 : this.ServerType == IniServerType.Server ? .5 : .9;
            return new ComputerInfo().TotalPhysicalMemory * share;
        }

        /// <summary>
        /// Only ever sets Port or turns networking off; EnableNetworking starts true in the
        /// constructor.
        /// </summary>
        private void ReadSettings(IEnumerable<string> settingLines)
        {
            foreach (string setting in settingLines)
            {
                string[] pair = setting.Trim().Split('=');
                // Port needs exactly one '=', so "port = 3307" gives 3307; "#skip-networking"
                // keeps its '#' in the key and so leaves networking on.
                if (pair.Length == 2 && pair[0].Trim() == "port") this.Port = pair[1].Trim();
                if (pair[0].Trim() == "skip-networking") this.EnableNetworking = false;
            }
        }
    }
}
