/*
 * Runs xUnit tests of KGnSeweb against the in-process test server ServidorKactus. Servidor is a
 * class fixture, so xUnit creates one per test class and shares it, with its host and port, across
 * all the tests, which run one at a time within the class. Each test connects its own client
 * through Conectar, which logs in and asserts success, and reads data back through Consultar,
 * which runs EjecutarSQL. Rows that one test inserts or changes stay in the server's single
 * database for the tests that follow. Tests that close or reopen the host leave it open again, so
 * later tests still reach a server.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGnSewebWCF;
using Xunit;

namespace KGnSewebBD.Tests
{
    // El servidor de aplicaciones de prueba (stubs/KGnSewebWCF) en un puerto libre de localhost
    public class Servidor : IDisposable
    {
        /// <summary>
        /// Kept as a string because Set_Appserver takes the port as text; Reabrir reuses it, so
        /// clients already pointed at this port can reach the new host.
        /// </summary>
        public readonly string Puerto;
        public ServiceHost Host;

        public Servidor()
        {
            // Binding to port 0 makes the operating system pick a free port; the listener is
            // stopped only so that the host can bind that same number.
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            Puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            Host = ServidorKactus.Abrir(int.Parse(Puerto));
        }

        /// <summary>
        /// Closes the host and opens a new one on the same port, which drops every session on the
        /// old host; tests use this to simulate a lost server.
        /// </summary>
        public void Reabrir()
        {
            Host.Close();
            Host = ServidorKactus.Abrir(int.Parse(Puerto));
        }

        public void Dispose()
        {
            Host.Close();
        }
    }

    public class KGnSewebTests : IClassFixture<Servidor>
    {
        readonly Servidor servidor;

        public KGnSewebTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        /// <summary>
        /// Defaults to ADMIN/admin123; the assert makes a failed login fail the calling test right
        /// here.
        /// </summary>
        KGnSeweb Conectar(string usuario = "ADMIN", string clave = "admin123")
        {
            var kactus = new KGnSeweb();
            kactus.Set_Appserver("localhost", servidor.Puerto);
            object salida;
            string error;
            Assert.Equal(0, kactus.ProgramLogin(new object[] { usuario, clave }, out salida, out error));
            return kactus;
        }

        static object[] Consultar(KGnSeweb kactus, params object[] sqlYArgs)
        {
            object salida;
            string error;
            Assert.Equal(0, kactus.EjecutarSQL(sqlYArgs, out salida, out error));
            return (object[])salida;
        }

        [Fact]
        public void ProgramLogin_AceptaUnParValidoYRechazaUnaClaveErrada()
        {
            var kactus = new KGnSeweb();
            kactus.Set_Appserver("localhost", servidor.Puerto);
            object salida;
            string error;

            Assert.Equal(0, kactus.ProgramLogin(new object[] { "ADMIN", "admin123" }, out salida, out error));
            // A successful login returns the user code and the user type.
            Assert.Equal(new object[] { "ADMIN", "A" }, salida);

            Assert.Equal(1, kactus.ProgramLogin(new object[] { "ADMIN", "otra" }, out salida, out error));
            Assert.Equal("Usuario o clave no validos", error);

            // Se pierde el servidor: el login falla con el texto del error
            servidor.Host.Close();
            // With the host closed the login still returns 1 instead of throwing, and error
            // carries the connection failure text.
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "ADMIN", "admin123" }, out salida, out error));
            Assert.NotEmpty(error);
            // Reopened so that the other tests in the class still have a server.
            servidor.Reabrir();
        }

        [Fact]
        public void BuscarFechaServidor_DaLaFechaDelServidor()
        {
            // The server runs in the same process and on the same clock, so a one-minute window on
            // either side is enough.
            Assert.InRange(Conectar().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void AsignaEmpresa_LaEmpresaLlegaAGeneric()
        {
            var kactus = Conectar();
            kactus.AsignaEmpresa(new object[] { "02" });
            object salida;

            Assert.Equal(0, kactus.Generic(new object[] { "dato", 5 }, out salida));
            // Generic echoes the user, then the company set by AsignaEmpresa, then the inputs in
            // order.
            Assert.Equal(new object[] { "ADMIN", "02", "dato", 5 }, salida);
        }

        [Fact]
        public void ActualizarSalidas_GuardaLaSalidaDelUsuario()
        {
            var kactus = Conectar("JPEREZ", "clave1");
            kactus.AsignaEmpresa(new object[] { "01" });
            // Records the program under the logged-in user and the company assigned just before.
            kactus.ActualizarSalidas("NOMINA");

            var filas = Consultar(kactus, "select USUARIO, EMPRESA from SALIDAS where PROGRAMA = @p1", "NOMINA");
            // Single requires exactly one NOMINA row in SALIDAS.
            Assert.Equal(new object[] { "JPEREZ", "01" }, filas.Single());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DaLaRutaOVacio()
        {
            object salida;
            // A known code gives its route with pStParams appended; an unknown code gives an empty
            // string in the same position.
            Conectar().BuscarPathProgramaArreglo(new object[] { "NOMINA", "NOEXISTE" }, " /e:01", "A", "ADMIN", out salida);
            Assert.Equal(new object[] { @"C:\Kactus\Nomina.exe /e:01", "" }, salida);
        }

        [Fact]
        public void GenerarRMT_GuardaLosDatos()
        {
            var kactus = Conectar();
            Assert.Equal(0, kactus.GenerarRMT(new object[] { "RMT01", 7 }));

            // The inputs are joined with '|', so { "RMT01", 7 } is stored as 'RMT01|7'.
            var filas = Consultar(kactus, "select USUARIO from RMT where DATOS = 'RMT01|7'");
            Assert.Equal(new object[] { "ADMIN" }, filas.Single());
        }

        [Fact]
        public void EjecutarSQL_ConsultaConParametroYErrorDeSentencia()
        {
            var kactus = Conectar();
            var filas = Consultar(kactus, "select NOMBRE from EMPLEADOS where EMPRESA = @p1 order by ID", "01");
            // The order by ID clause fixes the order of the two expected names.
            Assert.Equal(new[] { "Ana Rojas", "Luis Mora" }, filas.Select(f => ((object[])f)[0]));

            object salida;
            string error;
            Assert.Equal(1, kactus.EjecutarSQL(new object[] { "update NOEXISTE set A = 1" }, out salida, out error));
            // A bad statement returns 1 with the SQLite message in error instead of throwing.
            Assert.Contains("no such table: NOEXISTE", error);
        }

        [Fact]
        public void AS_GetProviderNames_DaLasTablas()
        {
            // Provider names are the database tables, sorted by name and joined with commas.
            Assert.Equal("EMPLEADOS,PROGRAMAS,RMT,SALIDAS,USUARIOS", Conectar().AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_DaLasColumnas()
        {
            object owner = null;
            // Gives the provider's column names in table order, joined with commas.
            Assert.Equal("CODIGO,RUTA", Conectar().AS_GetParams("PROGRAMAS", ref owner));
        }

        [Fact]
        public void AS_GetRecords_TodasLasFilasOLasDeUnaConsultaConParametro()
        {
            var kactus = Conectar();
            // DBNull.Value as parametros stands for no parameters.
            object parametros = DBNull.Value, owner = null;
            int filas;

            // LeerPaquete turns the returned XML bytes back into a DataTable; a Count of -1 sets
            // no row limit, and filas receives the number of rows, 2 here.
            var todas = ServidorKactus.LeerPaquete(kactus.AS_GetRecords("PROGRAMAS", -1, out filas, 0, null, ref parametros, ref owner));
            Assert.Equal(2, filas);
            Assert.Equal("PERSONAL", todas.Rows[1]["CODIGO"]);

            parametros = "PERSONAL";
            var una = ServidorKactus.LeerPaquete(kactus.AS_GetRecords("PROGRAMAS", -1, out filas, 0,
                "select RUTA from PROGRAMAS where CODIGO = @p1", ref parametros, ref owner));
            Assert.Equal(@"C:\Kactus\Personal.exe", una.Rows.Cast<DataRow>().Single()[0]);
            // The test expects the ref parameters to come back as an empty string after the call.
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_ApplyUpdates_InsertaLasFilasDelDelta()
        {
            var kactus = Conectar();
            // The columns of the delta table become the insert column list, and each row is
            // inserted separately.
            var delta = new DataTable("EMPLEADOS");
            delta.Columns.Add("ID", typeof(long));
            delta.Columns.Add("NOMBRE");
            delta.Rows.Add(100L, "Nuevo Uno");
            delta.Rows.Add(101L, "Nuevo Dos");
            object owner = null;
            int errores;

            // A delta with no failing rows gives DBNull.Value and an error count of 0.
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("EMPLEADOS", ServidorKactus.Paquete(delta), -1, out errores, ref owner));
            Assert.Equal(0, errores);
            Assert.Equal(2, Consultar(kactus, "select * from EMPLEADOS where ID in (100, 101)").Length);
        }

        [Fact]
        public void AS_RowRequest_DaLaFilaDeLaClave()
        {
            var fila = new DataTable("EMPLEADOS");
            fila.Columns.Add("ID", typeof(long));
            // The row carries only the key; the first column of the first row is used for the
            // lookup.
            fila.Rows.Add(3L);
            object owner = null;

            var respuesta = ServidorKactus.LeerPaquete(Conectar().AS_RowRequest("EMPLEADOS", ServidorKactus.Paquete(fila), 0, ref owner));
            Assert.Equal("Eva Ruiz", respuesta.Rows.Cast<DataRow>().Single()["NOMBRE"]);
        }

        [Fact]
        public void AS_DataRequest_DaLasFilasDeLasClaves()
        {
            var respuesta = ServidorKactus.LeerPaquete(Conectar().AS_DataRequest("EMPLEADOS", new object[] { 1L, 3L }));
            // Keys match the first column, ID, and the result follows table order, not the order
            // of the keys.
            Assert.Equal(new object[] { "Ana Rojas", "Eva Ruiz" }, respuesta.Rows.Cast<DataRow>().Select(f => f["NOMBRE"]));
        }

        [Fact]
        public void AS_Execute_EjecutaLaSentenciaConSuParametro()
        {
            var kactus = Conectar();
            object parametro = "EJECUTAR", owner = null;
            // The single ref parameter binds as @p1.
            kactus.AS_Execute("SALIDAS", "insert into SALIDAS (PROGRAMA, USUARIO) values (@p1, 'ADMIN')", ref parametro, ref owner);

            Assert.Equal(new object[] { "ADMIN" }, Consultar(kactus, "select USUARIO from SALIDAS where PROGRAMA = 'EJECUTAR'").Single());
        }

        [Fact]
        public void UnFalloDelServidorLlegaComoCOMExceptionConSuTexto()
        {
            object parametro = null, owner = null;
            // A server-side failure in an AS_ call reaches the caller as a COMException whose
            // message holds the server text.
            var ex = Assert.Throws<COMException>(() => Conectar().AS_Execute("EMPLEADOS", "delete from NOEXISTE", ref parametro, ref owner));
            Assert.Contains("no such table: NOEXISTE", ex.Message);
        }

        [Fact]
        public void ReconexionTrasPerderElServidor()
        {
            var kactus = Conectar();
            object parametros = "3", owner = null, salida;
            string error;
            int filas;

            // The reopen drops the session made by Conectar; the call must still give one row, so
            // the client is expected to reconnect and log in again on its own.
            servidor.Reabrir();
            kactus.AS_GetRecords("EMPLEADOS", -1, out filas, 0, "select * from EMPLEADOS where ID = @p1", ref parametros, ref owner);
            Assert.Equal(1, filas);

            servidor.Reabrir();
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "select NOMBRE from EMPLEADOS where ID = 3" }, out salida, out error));
            Assert.Equal(new object[] { "Eva Ruiz" }, ((object[])salida).Single());

            // InicializaServer con una clave que ya no vale
            var otro = Conectar("MGOMEZ", "clave2");
            Consultar(kactus, "update USUARIOS set CLAVE = 'cambiada' where CODIGO = 'MGOMEZ'");
            servidor.Reabrir();
            var ex = Assert.Throws<COMException>(() => otro.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            Assert.Equal("Usuario o clave no validos", ex.Message);
        }

        [Fact]
        public void EntradasDBNull()
        {
            var kactus = Conectar();
            // DBNull.Value inputs are taken as empty: no parameters, no keys, no Generic
            // arguments.
            object parametros = DBNull.Value, owner = null, salida;
            int filas;

            kactus.AS_GetRecords("EMPLEADOS", -1, out filas, 0, "select * from EMPLEADOS where ID = 1", ref parametros, ref owner);
            Assert.Equal(1, filas);
            Assert.Empty(ServidorKactus.LeerPaquete(kactus.AS_DataRequest("EMPLEADOS", DBNull.Value)).Rows);
            Assert.Equal(0, kactus.Generic(DBNull.Value, out salida));
            // This session never called AsignaEmpresa, so the company comes back null, followed by
            // an empty string for the DBNull input.
            Assert.Equal(new object[] { "ADMIN", null, "" }, salida);
        }

        [Fact]
        public void TrasDisposeUnaLlamadaEsCOMException()
        {
            var kactus = Conectar();
            kactus.Dispose();
            // Once the client is disposed, any further call throws a COMException.
            Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
        }
    }
}
