// Stand-in for the application server's service: one instance per session, which prints the
// session's end. Every operation prints its name and arguments and answers from them; all but
// ProgramLogin and BuscarFechaServidor need the session to have logged in.
using System;
using System.Linq;
using System.ServiceModel;
using KNmUconcBD.ServiceReference;

namespace KNmUconcServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmUconcService : IKNmUconcWCF, IDisposable
    {
        private readonly string session = OperationContext.Current.SessionId;
        private bool loggedIn;

        public void Dispose()
        {
            Console.WriteLine("Fin de sesion " + session);
        }

        private static string Show(object value)
        {
            var array = value as object[];
            if (array != null)
                return "[" + string.Join(", ", array.Select(Show)) + "]";
            if (value is string)
                return "\"" + value + "\"";
            return value == null ? "null" : value.ToString();
        }

        private static void Print(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", args.Select(Show)) + ")");
        }

        private void Take(string operation, params object[] args)
        {
            Print(operation, args);
            if (!loggedIn)
                throw new FaultException(operation + ": la sesion no ha hecho login");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Print("ProgramLogin", new object[] { pDataIN });
            pDataOUT = pDataIN;
            if (pDataIN == null || pDataIN.Length == 0 || Convert.ToString(pDataIN[0]).Length == 0)
            {
                pStError = "Login rechazado: falta el usuario";
                return 1;
            }
            loggedIn = true;
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Print("BuscarFechaServidor");
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Take("Generic", new object[] { pDataIN });
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Take("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Take("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Take("GenerarRMT", new object[] { pDataIN });
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Take("AsignaEmpresa", new object[] { pDataIN });
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Take("EjecutarSQL", new object[] { pDataIN });
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Take("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = MaxErrors;
            return Delta;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Take("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return CommandText + " " + Show(Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Take("AS_DataRequest", ProviderName, Data);
            return Show(Data);
        }

        public object AS_GetProviderNames()
        {
            Take("AS_GetProviderNames");
            return OperationContext.Current.SessionId;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Take("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Take("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Take("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }
    }
}
