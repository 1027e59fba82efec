/*
 * Writes a temporary ini file and checks section and key lookup, trimming, and fallback defaults.
 */
using System.IO;
using HotelRestPrintServer;
using Xunit;

namespace HotelRestPrintServer.Tests
{
    public class INIFileTests
    {
        [Fact]
        public void ReadsLoginSettingsAndFallsBackToDefaults()
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new string[]
            {
                "; print server",
                "[OTHER]",
                "UserName=nobody",
                "",
                "[Login]",
                "  username = waiter ",
                "Company=1001",
                "Branch=main",
            });

            try
            {
                INIFile ini = new INIFile(path);

                // [Login] matches LOGIN, and the padded username key still matches, while UserName
                // under OTHER is not picked up.
                Assert.Equal("waiter", ini.GetValue("LOGIN", "UserName", ""));
                Assert.Equal(1001, ini.GetValue("LOGIN", "Company", 1));
                Assert.Equal("none", ini.GetValue("LOGIN", "Password", "none"));
                Assert.Equal(3, ini.GetValue("MISSING", "Company", 3));
                // Branch exists, but main is not an integer, so the default 1 comes back.
                Assert.Equal(1, ini.GetValue("LOGIN", "Branch", 1));
            }
            finally
            {
                // Runs in finally so the temp file is removed even when an assertion fails.
                File.Delete(path);
            }
        }
    }
}
