using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmUconcBD.Tests
{
    /// <summary>One test a job through KNmUconc against the stand-in server, then the input rules and service faults.</summary>
    public class KNmUconcTests : IClassFixture<ServerProcess>
    {
        private readonly ServerProcess server;

        public KNmUconcTests(ServerProcess server)
        {
            this.server = server;
        }

        [Fact]
        public void ProgramLogin_AcceptsAUserAndRefusesAnEmptyOneWithTheServersText()
        {
            // Client() rather than LoggedIn(), because the login itself is under test; the same
            // session first succeeds and is then refused.
            using (var client = server.Client())
            {
                object dataOut;
                string error;
                Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
                Assert.Equal(new object[] { "ana", "secreto" }, (object[])dataOut);
                Assert.Equal("", error);
                // An empty first element (the user) gives 1 and the refusal text, which reaches
                // the caller through error rather than as an exception.
                Assert.Equal(1, client.ProgramLogin(new object[] { "", "secreto" }, out dataOut, out error));
                Assert.Equal("Login rechazado: falta el usuario", error);
            }
        }

        [Fact]
        public void Generic_HandsTheInputBack()
        {
            using (var client = server.LoggedIn())
            {
                object dataOut;
                // Two elements go in, so the length answer is 2 and the same array comes back.
                Assert.Equal(2, client.Generic(new object[] { "consulta", 7 }, out dataOut));
                Assert.Equal(new object[] { "consulta", 7 }, (object[])dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersClock()
        {
            using (var client = server.Client())
            {
                // Client and server run on one machine, so the server's DateTime.Now should fall
                // within a minute either side of the test's clock; this call needs no login.
                Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void ActualizarSalidas_ReachesTheServer()
        {
            using (var client = server.LoggedIn())
            {
                client.ActualizarSalidas("NMPROG01");
                // ActualizarSalidas returns nothing, so the test looks for the printed line, with
                // the string quoted as Show prints it.
                Assert.True(server.Received("ActualizarSalidas(\"NMPROG01\")"));
            }
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsTheProgramsAndTheUserData()
        {
            using (var client = server.LoggedIn())
            {
                object dataOut;
                client.BuscarPathProgramaArreglo(new object[] { "NMPROG01" }, "p=1", "A", "ana", out dataOut);
                // The three strings are appended to the program array: ["NMPROG01"] plus "p=1",
                // "A", "ana" gives four elements.
                Assert.Equal(new object[] { "NMPROG01", "p=1", "A", "ana" }, (object[])dataOut);
            }
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServersAnswer()
        {
            using (var client = server.LoggedIn())
            {
                Assert.Equal(3, client.GenerarRMT(new object[] { "2026", "12", 1 }));
            }
        }

        [Fact]
        public void AsignaEmpresa_ReachesTheServer()
        {
            using (var client = server.LoggedIn())
            {
                client.AsignaEmpresa(new object[] { "EMP07" });
                // The array arrives as a single argument, so it is printed inside brackets.
                Assert.True(server.Received("AsignaEmpresa([\"EMP07\"])"));
            }
        }

        [Fact]
        public void EjecutarSQL_ReturnsTheServersAnswer()
        {
            using (var client = server.LoggedIn())
            {
                object dataOut;
                string error;
                var sql = new object[] { "SELECT nom_empr FROM empresas WHERE cod_empr = :cod_empr", 7 };
                Assert.Equal(2, client.EjecutarSQL(sql, out dataOut, out error));
                Assert.Equal(sql, (object[])dataOut);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void AS_ApplyUpdates_ReturnsTheServersAnswer()
        {
            using (var client = server.LoggedIn())
            {
                int errorCount;
                object ownerData = "owner";
                // Delta is returned as is and ErrorCount is set to MaxErrors, giving "delta" and
                // 5; ownerData must come back unchanged.
                Assert.Equal("delta", client.AS_ApplyUpdates("dspEmpresas", "delta", 5, out errorCount, ref ownerData));
                Assert.Equal(5, errorCount);
                Assert.Equal("owner", ownerData);
            }
        }

        [Fact]
        public void AS_GetRecords_SendsCommandAndParamsAndResetsParams()
        {
            using (var client = server.LoggedIn())
            {
                int recsOut;
                object parameters = new object[] { "EMP07", 3 };
                object ownerData = null;
                // The answer is CommandText, a space, then the params as Show prints them; RecsOut
                // is the number of params, here 2.
                Assert.Equal("SELECT * FROM empresas [\"EMP07\", 3]", client.AS_GetRecords("dspEmpresas", -1, out recsOut, 0, "SELECT * FROM empresas", ref parameters, ref ownerData));
                Assert.Equal(2, recsOut);
                // After the call KNmUconc leaves parameters as an empty string, not the array it
                // sent.
                Assert.Equal("", parameters);
            }
        }

        [Fact]
        public void AS_DataRequest_SendsTheData()
        {
            using (var client = server.LoggedIn())
            {
                Assert.Equal("[\"a\", 1]", client.AS_DataRequest("dspEmpresas", new object[] { "a", 1 }));
            }
        }

        [Fact]
        public void AS_GetProviderNames_ReturnsTheServersAnswer()
        {
            using (var client = server.LoggedIn())
            {
                // The answer is the server-side session id, so any non-empty string passes.
                Assert.False(string.IsNullOrEmpty((string)client.AS_GetProviderNames()));
            }
        }

        [Fact]
        public void AS_GetParams_ReturnsTheServersAnswer()
        {
            using (var client = server.LoggedIn())
            {
                object ownerData = 4;
                Assert.Equal("dspEmpresas", client.AS_GetParams("dspEmpresas", ref ownerData));
                // ownerData 4 comes back unchanged, and the answer is the provider name itself.
                Assert.Equal(4, ownerData);
            }
        }

        [Fact]
        public void AS_RowRequest_ReturnsTheServersAnswer()
        {
            using (var client = server.LoggedIn())
            {
                object ownerData = null;
                Assert.Equal("fila", client.AS_RowRequest("dspEmpresas", "fila", 1, ref ownerData));
            }
        }

        [Fact]
        public void AS_Execute_ReachesTheServer()
        {
            using (var client = server.LoggedIn())
            {
                object parameters = "EMP07";
                object ownerData = null;
                client.AS_Execute("dspEmpresas", "DELETE FROM empresas WHERE cod_empr = :cod_empr", ref parameters, ref ownerData);
                // The params arrive as one string, not wrapped in an array, and unlike with
                // AS_GetRecords the ref value is left as sent.
                Assert.True(server.Received("AS_Execute(\"dspEmpresas\", \"DELETE FROM empresas WHERE cod_empr = :cod_empr\", \"EMP07\", null)"));
                Assert.Equal("EMP07", parameters);
            }
        }

        [Fact]
        public void SetAppserverAgainAndDispose_CloseTheChannel()
        {
            // Not in a using block, because the client is disposed partway through and then called
            // again.
            var client = server.LoggedIn();
            // The answer is the id of this client's server-side session, needed to recognise that
            // session's end.
            var session = (string)client.AS_GetProviderNames();
            // Pointing the client at the same server again must end the old session, which shows
            // as "Fin de sesion" with that id when its per-session instance is disposed.
            client.Set_Appserver("127.0.0.1", server.Port);
            Assert.True(server.Received("Fin de sesion " + session));
            client.Dispose();
            // After Dispose, any call (here GenerarRMT) is expected to fail as a COMException.
            Assert.Throws<COMException>(() => client.GenerarRMT(new object[] { "2026" }));
        }

        [Fact]
        public void InputRules_DBNullNullAndSingleValuesAreNormalizedBeforeTheCall()
        {
            using (var client = server.LoggedIn())
            {
                object dataOut;
                // DBNull becomes [""] before the call: the length answer is 1 and [""] is echoed
                // back.
                Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "" }, (object[])dataOut);
                Assert.Equal("[\"\"]", client.AS_DataRequest("dspEmpresas", DBNull.Value));

                int recsOut;
                object parameters = DBNull.Value;
                object ownerData = null;
                // A null CommandText joins as empty, so the answer starts with the space; DBNull
                // params also become [""], and parameters is then reset to "".
                Assert.Equal(" [\"\"]", client.AS_GetRecords("dspEmpresas", -1, out recsOut, 0, null, ref parameters, ref ownerData));
                Assert.Equal("", parameters);
                parameters = 5;
                // A single value 5 is wrapped into the one-element array [5].
                Assert.Equal(" [5]", client.AS_GetRecords("dspEmpresas", -1, out recsOut, 0, null, ref parameters, ref ownerData));

                int errorCount;
                // The null delta is returned as received, and the call is expected to give
                // DBNull.Value.
                Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("dspEmpresas", null, 0, out errorCount, ref ownerData));
            }
        }

        [Fact]
        public void ANonArrayInputComesBackAsCOMException()
        {
            using (var client = server.LoggedIn())
            {
                // A plain string where GenerarRMT takes an array is expected to fail with a
                // message that starts with the InvalidCastException type name.
                var e = Assert.Throws<COMException>(() => client.GenerarRMT("2026"));
                Assert.StartsWith("System.InvalidCastException", e.Message);
            }
        }

        [Fact]
        public void AServiceFaultComesBackAsCOMExceptionWithItsText()
        {
            // Without a login the call is refused with a FaultException, and its text must arrive
            // unchanged as the COMException's message.
            using (var client = server.Client())
            {
                object dataOut;
                var e = Assert.Throws<COMException>(() => client.Generic(new object[] { "x" }, out dataOut));
                Assert.Equal("Generic: la sesion no ha hecho login", e.Message);
            }
        }
    }
}
