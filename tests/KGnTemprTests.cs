/*
 * Checks KGnTempr against KGnTemprService hosted in the same process. xUnit builds a new instance
 * for each test, so each test gets a fresh server on a free loopback port and a fresh client. Most
 * tests log in before their call; the login tests and the not-logged-in test do not. Dispose
 * resets the static Delay and tears both sides down. Because server and tests share one console,
 * Printed captures the server's line for each call, which shows what reached it and how often.
 * AnswerAfterTheTimeout and RestartService force client timeouts or dropped sessions.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using KGnTemprBD;
using Xunit;

namespace KGnTemprBD.Tests
{
    /// <summary>
    /// Each test opens the stand-in application server in-process on a free loopback port, then
    /// drives KGnTempr as a COM client would: Set_Appserver, ProgramLogin, then the call.
    /// </summary>
    public class KGnTemprTests : IDisposable
    {
        private const string Service = "KGnTempr";
        private readonly string address;
        /// <summary>
        /// Not readonly because RestartService replaces it with a new host on the same address.
        /// </summary>
        private ServiceHost host;
        private readonly KGnTempr client;

        public KGnTemprTests()
        {
            // Port 0 lets the system pick a free port. The listener is stopped at once so the host
            // can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            address = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = KGnTemprService.Open(address, Service);
            client = Connect();
        }

        public void Dispose()
        {
            // Delay is static and outlives this instance, so a timeout test would otherwise make
            // every later call wait 2 s.
            KGnTemprService.Delay = TimeSpan.Zero;
            client.Dispose();
            host.Close();
        }

        private KGnTempr Connect()
        {
            KGnTempr connected = new KGnTempr();
            connected.Set_Appserver(address, Service);
            return connected;
        }

        private static KGnTempr Login(KGnTempr loggedIn)
        {
            object output;
            string error;
            Assert.Equal(0, loggedIn.ProgramLogin(new object[] { "usuario", "clave" }, out output, out error));
            return loggedIn;
        }

        /// <summary>Makes the server answer after the client's calls have timed out.</summary>
        private static void AnswerAfterTheTimeout(KGnTempr slow)
        {
            // Reads the channel from KGnTempr's private field com. With a 1 s client timeout
            // against a 2 s server delay, the next call times out on the client after the server
            // has already received it.
            IContextChannel channel = (IContextChannel)typeof(KGnTempr).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(slow);
            channel.OperationTimeout = TimeSpan.FromSeconds(1);
            KGnTemprService.Delay = TimeSpan.FromSeconds(2);
        }

        private void RestartService()
        {
            // Closing the host drops every open session, and sessions on the new host start logged
            // out.
            host.Close();
            host = KGnTemprService.Open(address, Service);
        }

        /// <summary>Runs a call and returns what the server printed while answering it.</summary>
        private static string Printed(Action call)
        {
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            // Server calls print from service threads, so the writer is synchronized. Answer
            // prints before it sleeps, so even a timed-out call's line is captured.
            Console.SetOut(TextWriter.Synchronized(printed));
            try
            {
                call();
            }
            finally
            {
                // Restored in finally so that a failing assertion inside call still leaves the
                // console intact.
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        [Fact]
        public void ProgramLoginSendsTheInputAndReturnsTheServerAnswer()
        {
            object output;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "usuario", "clave" }, out output, out error));
            Assert.Equal(new object[] { "usuario", "clave" }, output);
            Assert.Equal("", error);
        }

        [Fact]
        public void Generic()
        {
            object output;
            // The server returns the input's length, here 2, and echoes the input back.
            Assert.Equal(2, Login(client).Generic(new object[] { "a", 7 }, out output));
            Assert.Equal(new object[] { "a", 7 }, output);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            DateTime date = Login(client).BuscarFechaServidor();
            // The server returns its own DateTime.Now on the same machine, so a one-minute window
            // covers the call's duration.
            Assert.InRange(date, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            Login(client);
            // ActualizarSalidas returns nothing, so only the printed line shows the argument
            // arrived.
            Assert.Contains("ActualizarSalidas {\"PRG01\"}", Printed(() => client.ActualizarSalidas("PRG01")));
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            object output;
            Login(client).BuscarPathProgramaArreglo(new object[] { "PRG01", "PRG02" }, "p", "A", "usuario", out output);
            Assert.Equal(new object[] { "PRG01", "PRG02" }, output);
        }

        [Fact]
        public void GenerarRMT()
        {
            Assert.Equal(3, Login(client).GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresa()
        {
            Login(client);
            // pDataIN is passed as Answer's params array itself, so the print is {"E01"} and not
            // nested.
            Assert.Contains("AsignaEmpresa {\"E01\"}", Printed(() => client.AsignaEmpresa(new object[] { "E01" })));
        }

        [Fact]
        public void EjecutarSQL()
        {
            object output;
            string error;
            Assert.Equal(0, Login(client).EjecutarSQL(new object[] { "SELECT 1" }, out output, out error));
            Assert.Equal(new object[] { "SELECT 1" }, output);
            Assert.Equal("", error);

            AnswerAfterTheTimeout(client);
            // A single printed EjecutarSQL line means the timed-out call reached the server once
            // and was not sent again.
            string printed = Printed(() => Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "UPDATE T" }, out output, out error)));
            Assert.Single(printed.Split('\n'), line => line.StartsWith("EjecutarSQL"));
        }

        [Fact]
        public void Procesar()
        {
            object output;
            string error;
            Assert.Equal(0, Login(client).Procesar(new object[] { "P1", 5 }, out output, out error));
            Assert.Equal(new object[] { "P1", 5 }, output);
            Assert.Equal("", error);
        }

        [Fact]
        public void AS_GetRecordsResetsParams()
        {
            int recsOut;
            object parameters = new object[] { "x" };
            object ownerData = "owner";
            object records = Login(client).AS_GetRecords("Provider", 10, out recsOut, 0, "SELECT 1", ref parameters, ref ownerData);
            // The server answers Show of provider, command and params.
            Assert.Equal("{\"Provider\", \"SELECT 1\", {\"x\"}}", records);
            Assert.Equal(10, recsOut);
            // The server leaves Params untouched, so the empty string must come from KGnTempr.
            Assert.Equal("", parameters);
        }

        [Fact]
        public void AS_ApplyUpdatesTurnsANullAnswerIntoDBNull()
        {
            int errorCount;
            object ownerData = "owner";
            // The server returns null here; the test expects DBNull.Value instead.
            Assert.Equal(DBNull.Value, Login(client).AS_ApplyUpdates("Provider", "delta", -1, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);

            AnswerAfterTheTimeout(client);
            string printed = Printed(() => Assert.Throws<COMException>(() => client.AS_ApplyUpdates("Provider", "delta", -1, out errorCount, ref ownerData)));
            // As with EjecutarSQL, one printed line shows there was no retry after the timeout.
            Assert.Single(printed.Split('\n'), line => line.StartsWith("AS_ApplyUpdates"));
        }

        [Fact]
        public void AS_DataRequest()
        {
            Assert.Equal("{\"a\", 1}", Login(client).AS_DataRequest("Provider", new object[] { "a", 1 }));
        }

        [Fact]
        public void AS_GetProviderNames()
        {
            object ownerData = "owner";
            Login(client).AS_GetParams("First", ref ownerData);
            client.AS_RowRequest("Second", "row", 1, ref ownerData);
            // Each session keeps provider names in first-use order without duplicates, so the
            // answer lists First before Second.
            Assert.Equal("{\"First\", \"Second\"}", client.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams()
        {
            object ownerData = "owner";
            Assert.Equal("owner", Login(client).AS_GetParams("Provider", ref ownerData));
        }

        [Fact]
        public void AS_RowRequest()
        {
            object ownerData = "owner";
            Assert.Equal("row", Login(client).AS_RowRequest("Provider", "row", 1, ref ownerData));
        }

        [Fact]
        public void AS_Execute()
        {
            object parameters = "";
            object ownerData = "owner";
            Login(client).AS_Execute("Provider", "DELETE FROM T", ref parameters, ref ownerData);
            // The server writes CommandText into Params, and the value must reach the caller's ref
            // variable.
            Assert.Equal("DELETE FROM T", parameters);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            Login(client).Dispose();
            object output;
            COMException error = Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out output));
            // The test requires only that the failure is a COMException whose message contains
            // Disposed.
            Assert.Contains("Disposed", error.Message);
        }

        [Fact]
        public void DisposeAfterTheServiceHasGoneDoesNotThrow()
        {
            Login(client);
            host.Close();
            // Passes as long as Dispose raises nothing after the host is gone.
            client.Dispose();
        }

        [Fact]
        public void ProgramLoginWithAnEmptyUserReturnsTheServerRefusal()
        {
            object output;
            string error;
            // An empty first item makes the server refuse with status 1, and its error text
            // reaches the caller unchanged.
            Assert.Equal(1, client.ProgramLogin(new object[] { "", "clave" }, out output, out error));
            Assert.Equal("ProgramLogin: no user given", error);
        }

        [Fact]
        public void ACallBeforeLoginRaisesTheServerFaultAsCOMException()
        {
            object output;
            COMException error = Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out output));
            // The server's FaultException text becomes the COMException message word for word.
            Assert.Equal("Generic: the session has not logged in", error.Message);
        }

        [Fact]
        public void DBNullInputsAreSentAsOneEmptyString()
        {
            int recsOut;
            object parameters = DBNull.Value;
            object ownerData = "owner";
            // Show prints a null as null, so "" here means the null CommandText was sent as "".
            // The DBNull Params was sent as the one-item array {""}.
            Assert.Equal("{\"Provider\", \"\", {\"\"}}", Login(client).AS_GetRecords("Provider", 1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal("", parameters);
            Assert.Equal("{\"\"}", client.AS_DataRequest("Provider", DBNull.Value));
        }

        [Fact]
        public void DroppedConnectionIsRetriedOrReportedAsEachCallSays()
        {
            object output;
            string error;
            // Mono's service takes a new session only once the one before it has sent a call.
            KGnTempr records = Login(client);
            KGnTempr generic = Login(Connect());
            KGnTempr procesar = Login(Connect());
            // All three sessions are logged in before the restart, so each call below meets the
            // new host.
            RestartService();

            int recsOut;
            object parameters = new object[] { "x" };
            object ownerData = "owner";
            // AS_GetRecords is expected to succeed after the restart with the usual Show answer.
            Assert.Equal("{\"Provider\", \"SELECT 3\", {\"x\"}}", records.AS_GetRecords("Provider", 4, out recsOut, 0, "SELECT 3", ref parameters, ref ownerData));

            COMException failure = Assert.Throws<COMException>(() => generic.Generic(new object[] { "a" }, out output));
            // Generic is expected to fail with a COMException ending in that fixed message.
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", failure.Message);

            Assert.Equal(0, procesar.Procesar(new object[] { "P1" }, out output, out error));
            Assert.Equal(0, output);
            // Procesar is expected to return without throwing, giving status 0, output 0 and a
            // non-empty error.
            Assert.False(string.IsNullOrEmpty(error));
        }
    }
}
