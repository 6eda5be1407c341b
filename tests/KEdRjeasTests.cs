/*
 * Runs each KEdRjeas call against one StandIn server that xUnit creates once and shares across the
 * class. Each result is checked against what that server returns: it echoes or joins its input, so
 * every expected value can be traced from the arguments. Most tests start from LoggedIn because
 * the server faults any call on a session without a login.
 * FaultsAndWrongInputComeBackAsComException uses Client to get that fault on purpose. No test here
 * stops the shared server.
 */
namespace KEdRjeasBD.Tests
{
    using System;
    using System.Runtime.InteropServices;
    using Xunit;

    // The jobs of KEdRjeas against one stand-in, as a COM caller uses it.
    public class KEdRjeasTests : IClassFixture<StandIn>
    {
        readonly StandIn standIn;

        public KEdRjeasTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void ProgramLoginAcceptsAUserAndRejectsAnEmptyPassword()
        {
            KEdRjeas client = standIn.Client();
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            // The server returns the user name as the only item of pDataOUT.
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal(1, client.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
            // The error text is the server's own message, passed through unchanged.
            Assert.Equal("user and password are required", error);
        }

        [Fact]
        public void ProvidersAnswerReadsWithWhatWasSent()
        {
            KEdRjeas client = standIn.LoggedIn();
            // StandIn starts the server with providers Clientes and Pedidos, which come back
            // joined by commas.
            Assert.Equal("Clientes,Pedidos", client.AS_GetProviderNames());
            object ownerData = "datos";
            // AS_GetParams answers with OwnerData exactly as sent.
            Assert.Equal("datos", client.AS_GetParams("Clientes", ref ownerData));
            int recsOut;
            object parameters = new object[] { 1, "a" };
            // The answer joins the provider, the command and each parameter with '|': "Clientes",
            // "SELECT *", 1 and "a"; RecsOut echoes Count, here 5.
            Assert.Equal("Clientes|SELECT *|1|a", client.AS_GetRecords("Clientes", 5, out recsOut, 0, "SELECT *", ref parameters, ref ownerData));
            Assert.Equal(5, recsOut);
            Assert.Equal("fila", client.AS_RowRequest("Clientes", "fila", 0, ref ownerData));
            Assert.Equal("x|y", client.AS_DataRequest("Clientes", new object[] { "x", "y" }));
        }

        [Fact]
        public void ProvidersTakeWrites()
        {
            KEdRjeas client = standIn.LoggedIn();
            int errorCount;
            object ownerData = "";
            // The server returns null from AS_ApplyUpdates, and the client is expected to hand
            // that to the caller as DBNull.Value.
            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("Clientes", "delta", 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            object parameters = "";
            client.AS_Execute("Clientes", "DELETE FROM clientes", ref parameters, ref ownerData);
            // The server sets OwnerData to the command text, and the ref argument is expected to
            // carry that value back.
            Assert.Equal("DELETE FROM clientes", ownerData);
        }

        [Fact]
        public void TheServersOwnCallsAnswer()
        {
            KEdRjeas client = standIn.LoggedIn();
            object dataOut;
            // Generic echoes its input and returns the item count, 2.
            Assert.Equal(2, client.Generic(new object[] { "a", 1 }, out dataOut));
            Assert.Equal(new object[] { "a", 1 }, dataOut);
            // The date comes from the server's clock, so the check allows a minute either way.
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            client.BuscarPathProgramaArreglo(new object[] { "nomina" }, "p", "t", "u", out dataOut);
            // The program array comes back followed by the three strings in order.
            Assert.Equal(new object[] { "nomina", "p", "t", "u" }, dataOut);
            // GenerarRMT answers with the array length, 3.
            Assert.Equal(3, client.GenerarRMT(new object[] { 1, 2, 3 }));
            // These two calls return nothing and are checked only for not throwing.
            client.AsignaEmpresa(new object[] { "01" });
            client.ActualizarSalidas("nomina");
            string error;
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void DisposeReleasesTheChannel()
        {
            KEdRjeas client = standIn.LoggedIn();
            client.Dispose();
            Assert.Throws<COMException>(() => client.BuscarFechaServidor());
        }

        [Fact]
        public void InputIsWrappedIntoArrays()
        {
            KEdRjeas client = standIn.LoggedIn();
            int recsOut;
            object ownerData = "";
            object parameters = DBNull.Value;
            // DBNull parameters are expected to reach the server as one empty item and the null
            // command as an empty field, giving "Clientes" and two empty fields, "Clientes||".
            Assert.Equal("Clientes||", client.AS_GetRecords("Clientes", 1, out recsOut, 0, null, ref parameters, ref ownerData));
            // Whatever was sent, the ref parameters are expected to come back as an empty string.
            Assert.Equal("", parameters);
            parameters = 5;
            // A scalar parameter is wrapped into a one-item array, so 5 shows up as the third
            // field.
            Assert.Equal("Clientes|q|5", client.AS_GetRecords("Clientes", 1, out recsOut, 0, "q", ref parameters, ref ownerData));
            Assert.Equal("", parameters);
            // DBNull data becomes one empty item, which joins to an empty string.
            Assert.Equal("", client.AS_DataRequest("Clientes", DBNull.Value));
            object dataOut;
            // For the same reason, Generic sees one empty-string item and returns a length of 1.
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void FaultsAndWrongInputComeBackAsComException()
        {
            KEdRjeas client = standIn.Client();
            COMException fault = Assert.Throws<COMException>(() => client.AS_GetProviderNames());
            // The fault text of a session without a login arrives unchanged as the COMException
            // message.
            Assert.Equal("AS_GetProviderNames: the session has no login", fault.Message);
            object dataOut;
            // A string given where an array is needed is expected to raise a COMException whose
            // message names InvalidCastException.
            COMException cast = Assert.Throws<COMException>(() => client.BuscarPathProgramaArreglo("nomina", "p", "t", "u", out dataOut));
            Assert.Contains("System.InvalidCastException", cast.Message);
        }
    }
}
