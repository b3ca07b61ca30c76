// Stand-in for the Kactus application server: serves the contract IKGnSewebWCF over net.tcp at
// net.tcp://localhost:{puerto}/IKGnSewebWCF, one instance per session, from one SQLite database
// in memory for the whole process, filled at start from datos.sql. Each provider is a table.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KGnSewebBD.ServiceReference;
using Mono.Data.Sqlite;

namespace KGnSewebWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKactus : IKGnSewebWCF
    {
        static readonly SqliteConnection Db = CrearBase();

        string usuario, empresa;

        #region Host

        public static ServiceHost Abrir(int puerto)
        {
            var host = new ServiceHost(typeof(ServidorKactus));
            host.AddServiceEndpoint(typeof(IKGnSewebWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + puerto + "/IKGnSewebWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Abrir(int.Parse(args[0]));
            Console.WriteLine("net.tcp://localhost:{0}/IKGnSewebWCF", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
        #endregion

        #region Base de datos

        static SqliteConnection CrearBase()
        {
            var db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            using (var sql = new StreamReader(typeof(ServidorKactus).Assembly.GetManifestResourceStream("datos.sql")))
            using (var cmd = new SqliteCommand(sql.ReadToEnd(), db))
            {
                cmd.ExecuteNonQuery();
            }
            return db;
        }

        static SqliteCommand Comando(string sql, object[] args)
        {
            var cmd = new SqliteCommand(sql, Db);
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + (i + 1), args[i]);
            }
            return cmd;
        }

        // Ejecuta sql con args como @p1, @p2...; una consulta da sus filas, una sentencia [filas afectadas]
        static List<object[]> Ejecutar(string sql, params object[] args)
        {
            lock (Db)
            {
                using (var cmd = Comando(sql, args))
                using (var lector = cmd.ExecuteReader())
                {
                    var filas = new List<object[]>();
                    while (lector.Read())
                    {
                        var fila = new object[lector.FieldCount];
                        lector.GetValues(fila);
                        filas.Add(fila.Select(v => v is DBNull ? null : v).ToArray());
                    }
                    if (lector.FieldCount == 0)
                    {
                        filas.Add(new object[] { lector.RecordsAffected });
                    }
                    return filas;
                }
            }
        }

        static DataTable Tabla(string provider, string sql, params object[] args)
        {
            lock (Db)
            {
                using (var cmd = Comando(sql, args))
                {
                    var tabla = new DataTable(provider);
                    tabla.Load(cmd.ExecuteReader());
                    return tabla;
                }
            }
        }

        // Paquete de datos: el XML de una DataTable con su esquema, en bytes
        public static byte[] Paquete(DataTable tabla)
        {
            var ms = new MemoryStream();
            tabla.WriteXml(ms, XmlWriteMode.WriteSchema);
            return ms.ToArray();
        }

        public static DataTable LeerPaquete(object paquete)
        {
            var tabla = new DataTable();
            tabla.ReadXml(new MemoryStream((byte[])paquete));
            return tabla;
        }

        static byte[] FilasConClave(string ProviderName, object[] claves)
        {
            var tabla = Tabla(ProviderName, "select * from " + ProviderName);
            var filtro = tabla.Clone();
            foreach (DataRow fila in tabla.Rows)
            {
                if (claves.Any(c => Convert.ToString(c) == Convert.ToString(fila[0])))
                {
                    filtro.ImportRow(fila);
                }
            }
            return Paquete(filtro);
        }

        void Sesion()
        {
            if (usuario == null)
            {
                throw new FaultException("La sesion no ha iniciado: llame primero a ProgramLogin");
            }
        }
        #endregion

        #region IAppServer

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Sesion();
            var errores = new List<string>();
            var delta = LeerPaquete(Delta);
            var columnas = delta.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            var sql = string.Format("insert into {0} ({1}) values ({2})", ProviderName, string.Join(", ", columnas),
                string.Join(", ", columnas.Select((c, i) => "@p" + (i + 1))));
            foreach (DataRow fila in delta.Rows)
            {
                try
                {
                    Ejecutar(sql, fila.ItemArray);
                }
                catch (SqliteException ex)
                {
                    errores.Add(ex.Message);
                }
            }
            ErrorCount = errores.Count;
            return errores.Count == 0 ? null : string.Join(Environment.NewLine, errores);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Sesion();
            var tabla = CommandText != "" ? Tabla(ProviderName, CommandText, Params) : Tabla(ProviderName, "select * from " + ProviderName);
            while (Count > 0 && tabla.Rows.Count > Count)
            {
                tabla.Rows.RemoveAt(Count);
            }
            RecsOut = tabla.Rows.Count;
            return Paquete(tabla);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Sesion();
            return FilasConClave(ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Sesion();
            return string.Join(",", Ejecutar("select name from sqlite_master where type = 'table' order by name").Select(f => f[0]));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Sesion();
            return string.Join(",", Tabla(ProviderName, "select * from " + ProviderName + " limit 0").Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Sesion();
            return FilasConClave(ProviderName, new[] { LeerPaquete(Row).Rows[0][0] });
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Sesion();
            Ejecutar(CommandText, Params == null ? new object[0] : new[] { Params });
        }
        #endregion

        #region Programa

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            var filas = Ejecutar("select CODIGO, TIPO from USUARIOS where CODIGO = @p1 and CLAVE = @p2", pDataIN[0], pDataIN[1]);
            if (filas.Count == 0)
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave no validos";
                return 1;
            }
            usuario = (string)filas[0][0];
            pDataOUT = filas[0];
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = new object[] { usuario, empresa }.Concat(pDataIN).ToArray();
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Sesion();
            Ejecutar("insert into SALIDAS values (@p1, @p2, @p3, @p4)", pStCodProg, usuario, empresa, DateTime.Now);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pArrPrograma.Select(p => Ejecutar("select RUTA from PROGRAMAS where CODIGO = @p1", p)
                .Select(f => (object)(f[0] + pStParams)).DefaultIfEmpty("").First()).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion();
            Ejecutar("insert into RMT values (@p1, @p2, @p3, @p4)", usuario, empresa, string.Join("|", pDataIN), DateTime.Now);
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion();
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Sesion();
            pStError = "";
            try
            {
                pDataOUT = Ejecutar((string)pDataIN[0], pDataIN.Skip(1).ToArray()).ToArray<object>();
                return 0;
            }
            catch (SqliteException ex)
            {
                pDataOUT = new object[0];
                pStError = ex.Message;
                return 1;
            }
        }
        #endregion
    }
}
