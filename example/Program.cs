// Uses KNmUconc as a desktop client does: connect, log in, then a few calls, each printing its
// answer or the COMException's text.
using System;
using System.Runtime.InteropServices;
using KNmUconcBD;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Prints the answer under the call's name. KNmUconc reports failures as COMException,
        /// which is caught and printed so that the remaining calls still run.
        /// </summary>
        private static void Run(string name, Func<string> call)
        {
            try
            {
                Console.WriteLine(name + ": " + call());
            }
            catch (COMException e)
            {
                Console.WriteLine(name + " failed: " + e.Message);
            }
        }

        public static void Main(string[] args)
        {
            // Expects host, port, user and password as the first four arguments, in that order.
            string host = args[0], port = args[1], user = args[2], password = args[3];
            // The same text goes to EjecutarSQL with the user as its second element, and to
            // AS_GetRecords as the command with the user as its one parameter.
            string sql = "SELECT nom_usua FROM usuarios WHERE cod_usua = :cod_usua";
            var client = new KNmUconc();
            client.Set_Appserver(host, port);
            // ProgramLogin comes right after Set_Appserver, so the calls that follow run in a
            // logged-in session.
            Run("ProgramLogin", () =>
            {
                object dataOut;
                string error;
                int res = client.ProgramLogin(new object[] { user, password }, out dataOut, out error);
                return res + " " + error;
            });
            Run("BuscarFechaServidor", () => client.BuscarFechaServidor().ToString("yyyy-MM-dd HH:mm:ss"));
            Run("EjecutarSQL", () =>
            {
                object dataOut;
                string error;
                int res = client.EjecutarSQL(new object[] { sql, user }, out dataOut, out error);
                return res + " [" + string.Join(", ", (object[])dataOut) + "] " + error;
            });
            Run("AS_GetRecords", () =>
            {
                int recsOut;
                // Typed as object so that it can be passed by ref; the client may replace it
                // during the call.
                object parameters = new object[] { user };
                object ownerData = null;
                object res = client.AS_GetRecords("dspUsuarios", -1, out recsOut, 0, sql, ref parameters, ref ownerData);
                return res + " (" + recsOut + " records)";
            });
            client.Dispose();
        }
    }
}
