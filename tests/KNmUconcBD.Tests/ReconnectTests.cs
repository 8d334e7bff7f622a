using System.Runtime.InteropServices;
using Xunit;

namespace KNmUconcBD.Tests
{
    /// <summary>
    /// Sessions dropped by killing the server and starting it again on the same port; under Mono
    /// the next call on an old channel ends in a TimeoutException.
    /// </summary>
    public class ReconnectTests : IClassFixture<ServerProcess>
    {
        /// <summary>
        /// The expected COMException message is the exception type name followed directly by this
        /// text, with no separator.
        /// </summary>
        private const string Relogin = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        private readonly ServerProcess server;

        public ReconnectTests(ServerProcess server)
        {
            this.server = server;
        }

        [Fact]
        public void RetryingCalls_ReconnectLogInAgainAndAnswer()
        {
            // One client per call, so each call meets a channel from before the restart and not
            // one that an earlier call may have replaced.
            using (var sql = server.LoggedIn())
            using (var records = server.LoggedIn())
            using (var updates = server.LoggedIn())
            {
                server.Restart();

                object dataOut;
                string error;
                // 1 is the length of the one-element array, so the call reached the new server in
                // a logged-in session.
                Assert.Equal(1, sql.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
                // Restart cleared the recorded lines, so this line can only come from a login made
                // after it, with the credentials LoggedIn used.
                Assert.True(server.Received("ProgramLogin([\"ana\", \"secreto\"])"));

                int recsOut;
                object parameters = "EMP07";
                object ownerData = null;
                // The single value "EMP07" is sent as a one-element array.
                Assert.Equal("SELECT 2 [\"EMP07\"]", records.AS_GetRecords("dspEmpresas", -1, out recsOut, 0, "SELECT 2", ref parameters, ref ownerData));

                int errorCount;
                Assert.Equal("delta", updates.AS_ApplyUpdates("dspEmpresas", "delta", 0, out errorCount, ref ownerData));
            }
        }

        [Fact]
        public void CallsThatDoNotRetry_ReportTheDroppedSession()
        {
            using (var generic = server.LoggedIn())
            using (var dataRequest = server.LoggedIn())
            using (var login = server.LoggedIn())
            {
                server.Restart();

                object dataOut;
                var e = Assert.Throws<COMException>(() => generic.Generic(new object[] { "x" }, out dataOut));
                Assert.Equal("System.TimeoutException" + Relogin, e.Message);
                e = Assert.Throws<COMException>(() => dataRequest.AS_DataRequest("dspEmpresas", new object[] { "x" }));
                Assert.Equal("System.TimeoutException" + Relogin, e.Message);

                string error;
                // On an old channel ProgramLogin reports through its results rather than by
                // throwing: 0, a dataOut of 0 and a non-empty error.
                Assert.Equal(0, login.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
                Assert.Equal(0, dataOut);
                Assert.False(string.IsNullOrEmpty(error));
            }
        }
    }
}
