using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using DeviceLib.Ezviz;
using DeviceLib.src.Ezviz;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the EZVIZ platform stand-in on the port the test settings name, on an account file
    /// the EZVIZ SDK stand-in shares, and stops it at the end.
    /// </summary>
    public class EzvizPlatform : IDisposable
    {
        public static readonly string APP_KEY = "test-app-key", APP_SECRET = "test-app-secret";

        /// <summary>
        /// Hall (two cameras) and Office (encrypted, safe code SECRET) are in the account, Shed is
        /// offline and shared; Garage (safe code GARAGE) exists but is not in the account.
        /// </summary>
        private static readonly string ACCOUNT =
            "app\t" + APP_KEY + "\t" + APP_SECRET + "\n" +
            "camera\tSN100\tdev100\tHall\tHALL12\t1\t1\t0\t0\tcam100-1\tCamera 1@Hall\n" +
            "camera\tSN100\tdev100\tHall\tHALL12\t1\t1\t0\t0\tcam100-2\tCamera 2@Hall\n" +
            "camera\tSN200\tdev200\tOffice\tSECRET\t1\t1\t1\t0\tcam200-1\tCamera 1@Office\n" +
            "camera\tSN300\tdev300\tGarage\tGARAGE\t0\t1\t0\t0\tcam300-1\tCamera 1@Garage\n" +
            "camera\tSN400\tdev400\tShed\tSHED12\t1\t0\t0\t1\tcam400-1\tCamera 1@Shed\n";

        public readonly string AccountFile = Path.Combine(Path.GetTempPath(), "ezviz-account-" + Guid.NewGuid() + ".tsv");
        private readonly Process theServer;

        public EzvizPlatform()
        {
            this.Reset();
            Environment.SetEnvironmentVariable("EZVIZ_ACCOUNT_FILE", this.AccountFile);
            string thePort = new Uri(ConfigurationManager.AppSettings["EzvizPlatformAddress"]).Port.ToString();
            ProcessStartInfo theStart = new ProcessStartInfo("python3", $"ezviz_platform.py {thePort} {this.AccountFile}");
            theStart.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            theStart.UseShellExecute = false;
            theStart.RedirectStandardOutput = true;
            this.theServer = Process.Start(theStart);
            this.theServer.StandardOutput.ReadLine();
        }

        /// <summary> Puts the account back as it was at the start. </summary>
        public void Reset()
        {
            File.WriteAllText(this.AccountFile, ACCOUNT);
        }

        /// <summary> Gives a new access token through the platform's token call. </summary>
        public string Token()
        {
            return EzvizSDKAddon.GetAccessTokenByHttp(EzvizDevice.AUTH_ADDRESS, APP_KEY, APP_SECRET).Data.AccessToken;
        }

        public void Dispose()
        {
            this.theServer.Kill();
            this.theServer.WaitForExit();
            File.Delete(this.AccountFile);
        }
    }

    [CollectionDefinition("EZVIZ")]
    public class EzvizCollection : ICollectionFixture<EzvizPlatform>
    {
    }
}
