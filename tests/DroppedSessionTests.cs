/*
 * Checks how KEdRjeas behaves when its server process is killed under it. After a restart,
 * AS_GetRecords and EjecutarSQL are expected to succeed again. With no server, AS_Execute and
 * Generic are expected to raise COMException, while ProgramLogin is expected to return 1 with
 * error text.
 */
namespace KEdRjeasBD.Tests
{
    using System.Runtime.InteropServices;
    using Xunit;

    // Each test ends its own stand-in to drop the session.
    public class DroppedSessionTests
    {
        [Fact]
        public void ADroppedSessionIsRebuiltWithTheLastLogin()
        {
            using (StandIn standIn = new StandIn())
            {
                KEdRjeas client = standIn.LoggedIn();
                standIn.Stop();
                standIn.Start();
                int recsOut;
                object parameters = "a";
                object ownerData = "";
                // The restarted server holds no login for the new session and faults any provider
                // call without one, so this answer shows the client reconnected and repeated its
                // last ProgramLogin; the result joins provider, command text and the single
                // parameter into "Clientes|q|a".
                Assert.Equal("Clientes|q|a", client.AS_GetRecords("Clientes", 1, out recsOut, 0, "q", ref parameters, ref ownerData));
                standIn.Stop();
                standIn.Start();
                object dataOut;
                string error;
                // A second restart checks that a rebuilt session can itself be rebuilt, here
                // through EjecutarSQL, which the server answers by echoing its input.
                Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            }
        }

        [Fact]
        public void AS_ExecuteAndGenericReportALostServerWithoutReconnecting()
        {
            using (StandIn standIn = new StandIn())
            {
                KEdRjeas execute = standIn.LoggedIn();
                KEdRjeas generic = standIn.LoggedIn();
                standIn.Stop();
                object parameters = "";
                object ownerData = "";
                Assert.Throws<COMException>(() => execute.AS_Execute("Clientes", "q", ref parameters, ref ownerData));
                object dataOut;
                Assert.Throws<COMException>(() => generic.Generic(new object[] { "a" }, out dataOut));
            }
        }

        [Fact]
        public void ProgramLoginReportsALostServerInItsErrorText()
        {
            using (StandIn standIn = new StandIn())
            {
                // A rejected login first, so that the stand-in has read all that was sent
                // before it ends; else its end resets the connection.
                KEdRjeas client = standIn.Client();
                object dataOut;
                string error;
                Assert.Equal(1, client.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
                standIn.Stop();
                // With the server gone, ProgramLogin is expected to report failure through its
                // return value, a zero dataOut and a non-empty error, not through an exception as
                // AS_Execute and Generic do.
                Assert.Equal(1, client.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
                Assert.Equal(0, dataOut);
                Assert.NotEmpty(error);
            }
        }
    }
}
