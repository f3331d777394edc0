using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using MySqlConnector;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Fills the BFPLAT tables with the rows the tests use, then starts the stand-in and the program
    /// as their start commands do and stops them at the end.
    /// </summary>
    public sealed class ProgramFixture : IDisposable
    {
        public const string Url = "http://127.0.0.1:5000";
        public const string StandInUrl = "http://127.0.0.1:5100";
        public const string MdtSecret = "MDT_SECRET";
        public const string Bfplat = "Server=127.0.0.1;Port=3306;Database=BFPLAT;User ID=bfplat;Password=bfplat";

        private readonly Process m_standIn;
        private readonly Process m_program;
        private static readonly HttpClient m_client = new HttpClient();

        /// <summary>
        /// The lines the stand-in and the program print: the stand-in prints one per call it gets.
        /// </summary>
        public static readonly ConcurrentQueue<string> Output = new ConcurrentQueue<string>();

        public ProgramFixture()
        {
            Rows.Load();
            m_standIn = Start("StandIn.dll", StandInUrl);
            m_program = Start("SyriBex.dll --urls " + Url, Url + "/api/MDT");
        }

        /// <summary>
        /// Starts a program of the build output and waits until it answers at the probe address.
        /// </summary>
        private static Process Start(string arguments, string probe)
        {
            string dir = Path.GetDirectoryName(typeof(SyriBex.Program).Assembly.Location);
            Process process = Process.Start(new ProcessStartInfo("dotnet", arguments)
            {
                WorkingDirectory = dir,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            process.OutputDataReceived += (s, e) => { if (e.Data != null) Output.Enqueue(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    m_client.GetAsync(probe).Result.Dispose();
                    return process;
                }
                catch (AggregateException)
                {
                    Assert.False(process.HasExited, "the program stopped at its start");
                    Thread.Sleep(500);
                }
            }
            throw new TimeoutException("the program did not answer");
        }

        public static string Sign(string secret, string body)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(secret + body + secret));
            return string.Concat(hash.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// A company of the stand-in's pz.json as the app's m_AuthId carries it, encrypted with PZConfig:key.
        /// </summary>
        public static string AuthId(string company)
        {
            return SyriBex.Request.MDTCommonFun.DesEncrypt(company, Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("PZConfig", "key"));
        }

        public static string Post(string pathAndQuery, string body)
        {
            using var content = new StringContent(body, Encoding.UTF8, "application/json");
            using var response = m_client.PostAsync(Url + pathAndQuery, content).Result;
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Posts a body to /api/MDT signed with MDTWebApiConfig:AppSecret, as an MDT client does.
        /// </summary>
        public static string PostMdt(string op, string body, string verifycode = null)
        {
            return Post($"/api/MDT?source=MDT&dest=MDT&op={op}&verifycode={verifycode ?? Sign(MdtSecret, body)}", body);
        }

        public static void Execute(string sql, params (string, object)[] values)
        {
            using var connection = new MySqlConnection(Bfplat);
            connection.Open();
            using var command = new MySqlCommand(sql, connection);
            foreach (var (name, value) in values)
                command.Parameters.AddWithValue(name, value);
            command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            if (!m_program.HasExited)
                m_program.Kill(true);
            m_program.Dispose();
            if (!m_standIn.HasExited)
                m_standIn.Kill(true);
            m_standIn.Dispose();
        }
    }

    [CollectionDefinition("program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture> { }
}
