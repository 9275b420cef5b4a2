/*
 * Checks IniTemplate, which parses a template's {formula} lines when it is built. ProcessTemplate
 * computes those formulas and writes ConfigurationFile. A folder that already holds that file is
 * read back as a reconfiguration.
 */
using System.IO;
using WexInstaller.Core;
using Xunit;

namespace WexInstaller.Tests
{
    public class IniTemplateTests
    {
        private static string Folder(string name)
        {
            string folder = Path.Combine(TestEnvironment.Root, name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static IniTemplate Template(string folder, params string[] lines)
        {
            File.WriteAllLines(Path.Combine(folder, "template.ini"), lines);
            // The template is parsed by this constructor, so IsValid can be read before
            // ProcessTemplate.
            return new IniTemplate(folder + "/", folder, Path.Combine(folder, "template.ini"), folder);
        }

        [Fact]
        public void FormulasAreComputed()
        {
            // Worked checks: ^ is right-associative (2^3^2 = 2^9 = 512) and binds tighter than
            // unary minus (-2^2 = -4). - and / are left-associative (10 - -3 - 2 = 11, 12/2/3 =
            // 2). x, set on one line, is still there on the next (h = 3*2). Text after the braces,
            // such as M, is kept. For l to give 1024, memory must be 1073741824 under
            // InternalUnitTest.
            IniTemplate template = Template(Folder("formulas"),
                "a={1 + 2 * 3}", "b={(1 + 2) * 3}", "c={2 ^ 3 ^ 2}", "d={-2 ^ 2}", "e={10 - -3 - 2}", "f={12 / 2 / 3}",
                "g={x = 4 - 1}", "h={x * 2}", "i={round(sin(pi / 2) * 10 + cos(0) + tan(0))}", "j={min(3, 4) - max(3, 4)}",
                "k={round(2.5 * e)}", "l={memory / 1048576}M", "[mysqld]");
            Assert.True(template.IsValid);
            template.ServerType = IniServerType.InternalUnitTest;
            template.ProcessTemplate();
            Assert.Equal(new[] { "a=7", "b=9", "c=512", "d=-4", "e=11", "f=2", "g=3", "h=6", "i=11", "j=-1", "k=7", "l=1024M", "[mysqld]" },
                File.ReadAllLines(template.ConfigurationFile));
        }

        [Theory]
        [InlineData("{2 +}")]
        [InlineData("{(1 + 2}")]
        [InlineData("{1 + 2)}")]
        [InlineData("{1 2}")]
        [InlineData("{sin 1}")]
        [InlineData("{2 * / 3}")]
        public void AFormulaThatDoesNotParseMakesTheTemplateInvalid(string formula)
        {
            // Each case checks that a formula that does not parse makes IsValid false, whether it
            // has a missing operand, an unbalanced parenthesis, two numbers with no operator, or a
            // function without parentheses.
            Assert.False(Template(Folder("invalid"), "[mysqld]", "size=" + formula).IsValid);
        }

        [Fact]
        public void TheServerTypeSizesTheServer()
        {
            string folder = Folder("types");
            IniTemplate template = new IniTemplate(folder + "/", folder, InstallerConfiguration.TemplateName, folder);
            template.InnoDBBPSUsage = .5;
            template.ServerType = IniServerType.Developer;
            // Both runs write the same ConfigurationFile, so each result is read before the next
            // run overwrites it.
            template.ProcessTemplate();
            string developer = File.ReadAllText(template.ConfigurationFile);
            template.ServerType = IniServerType.Dedicated;
            template.ProcessTemplate();
            string dedicated = File.ReadAllText(template.ConfigurationFile);
            Assert.True(Size(developer, "innodb_buffer_pool_size") < Size(dedicated, "innodb_buffer_pool_size"), developer + dedicated);
        }

        private static long Size(string ini, string key)
        {
            // Reads the number between "key=" and the next M: "innodb_buffer_pool_size=512M" gives
            // 512.
            int start = ini.IndexOf(key + "=") + key.Length + 1;
            return long.Parse(ini.Substring(start, ini.IndexOf('M', start) - start));
        }

        [Fact]
        public void AnExistingConfigurationKeepsItsPortAndNetworking()
        {
            string folder = Folder("existing");
            IniTemplate template = new IniTemplate(folder + "/", folder, InstallerConfiguration.TemplateName, folder);
            // The folder holds no configuration yet, so the defaults are 3306 with networking on.
            Assert.False(template.Reconfiguring);
            Assert.Equal("3306", template.Port);
            Assert.True(template.EnableNetworking);
            template.ServerType = IniServerType.InternalUnitTest;
            template.InnoDBBPSUsage = .5;
            template.Port = "3310";
            template.EnableNetworking = false;
            template.DefaultStorageEngine = "MyISAM";
            template.ProcessTemplate();
            string ini = File.ReadAllText(template.ConfigurationFile);
            Assert.Contains("\nport=3310\n", ini);
            Assert.Contains("\nbasedir=" + folder + "/\n", ini);
            Assert.Contains("\ndatadir=" + folder + "/data\n", ini);
            Assert.Contains("\ndefault-storage-engine=MyISAM\n", ini);
            Assert.Contains("\nskip-networking\n", ini);
            Assert.Contains("\n#skip-innodb\n", ini);
            // Half of the 1024M that InternalUnitTest gives as memory (see the l line above) makes
            // 512M.
            Assert.Contains("\ninnodb_buffer_pool_size=512M\n", ini);

            // A second template on the same folder finds the file just written, so it reconfigures
            // and reads port 3310 and networking off from that file.
            template = new IniTemplate(folder + "/", folder, InstallerConfiguration.TemplateName, folder);
            Assert.True(template.Reconfiguring);
            Assert.Equal("3310", template.Port);
            Assert.False(template.EnableNetworking);
        }
    }
}
