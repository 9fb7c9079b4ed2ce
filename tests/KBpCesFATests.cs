using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using AppServer;
using KBpCesFABD;
using Xunit;

// Mono's net.tcp stack can hang a call while another host in the process is aborted, so the
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KBpCesFABD.Tests
{
    /// <summary>
    /// The stand-in server shared by the tests that leave it running.
    /// </summary>
    public class ServidorFixture : IDisposable
    {
        public const int Puerto = 18523;
        /// <summary>
        /// The field initializer opens the host when xUnit builds the fixture, which happens once
        /// before the first KBpCesFATests test; Dispose closes it after the last.
        /// </summary>
        readonly ServiceHost host = ServidorAplicacion.Abrir(Puerto);

        public void Dispose()
        {
            host.Close();
        }
    }

    /// <summary>
    /// Every operation through KBpCesFA, called as the desktop client calls it.
    /// </summary>
    public class KBpCesFATests : IClassFixture<ServidorFixture>
    {
        internal static KBpCesFA Conecta(int puerto)
        {
            KBpCesFA cliente = new KBpCesFA();
            cliente.Set_Appserver("localhost:" + puerto, "KBpCesFA");
            object salida;
            string error;
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
            return cliente;
        }

        [Fact]
        public void ProgramLogin_devuelve_el_codigo_y_los_datos_del_servidor()
        {
            KBpCesFA cliente = new KBpCesFA();
            cliente.Set_Appserver("localhost:" + ServidorFixture.Puerto, "KBpCesFA");
            object salida;
            string error;

            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
            Assert.Equal(new object[] { "ana" }, salida);

            Assert.Equal(1, cliente.ProgramLogin(new object[] { "ana", "" }, out salida, out error));
            Assert.Equal("Usuario y contraseña son obligatorios", error);
            cliente.Dispose();
        }

        [Fact]
        public void AsignaEmpresa_queda_en_la_sesion()
        {
            KBpCesFA cliente = Conecta(ServidorFixture.Puerto);
            cliente.AsignaEmpresa(new object[] { "001" });
            object salida;

            Assert.Equal(1, cliente.Generic(new object[] { "x" }, out salida));
            Assert.Equal(new object[] { "ana", "001", "x" }, salida);
            cliente.Dispose();
        }

        [Fact]
        public void BuscarFechaServidor_devuelve_la_hora_del_servidor()
        {
            KBpCesFA cliente = Conecta(ServidorFixture.Puerto);
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            cliente.Dispose();
        }

        [Fact]
        public void AS_ApplyUpdates_guarda_el_paquete_que_AS_GetRecords_devuelve()
        {
            KBpCesFA cliente = Conecta(ServidorFixture.Puerto);
            byte[] paquete = Encoding.UTF8.GetBytes("delta");
            int errores, registros;
            object propietario = "", parametros = DBNull.Value;

            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("Clientes", paquete, 0, out errores, ref propietario));
            Assert.Equal(0, errores);
            Assert.Equal(paquete, cliente.AS_GetRecords("Clientes", -1, out registros, 0, null, ref parametros, ref propietario));
            Assert.Equal(1, registros);
            // The names come back comma-joined and sorted. Other tests may have stored providers
            // too, so the test checks containment, not equality.
            Assert.Contains("Clientes", ((string)cliente.AS_GetProviderNames()).Split(','));
            cliente.Dispose();
        }

        [Fact]
        public void AS_GetRecords_envia_Params_DBNull_o_escalar_y_lo_devuelve_vacio()
        {
            KBpCesFA cliente = Conecta(ServidorFixture.Puerto);
            int registros;
            object propietario = "";
            foreach (object valor in new object[] { DBNull.Value, 5 })
            {
                object parametros = valor;
                Assert.Null(cliente.AS_GetRecords("SinPaquete", -1, out registros, 0, "SELECT 1", ref parametros, ref propietario));
                Assert.Equal(0, registros);
                Assert.Equal("", parametros);
            }
            cliente.Dispose();
        }

        [Fact]
        public void AS_GetParams_AS_DataRequest_AS_RowRequest_y_AS_Execute_responden()
        {
            KBpCesFA cliente = Conecta(ServidorFixture.Puerto);
            object propietario = "p", parametros = "";

            Assert.Equal("Prov", cliente.AS_GetParams("Prov", ref propietario));
            Assert.Equal("Prov:p", propietario);
            Assert.Equal("Prov:", cliente.AS_DataRequest("Prov", DBNull.Value));
            Assert.Equal("Prov:a,b", cliente.AS_DataRequest("Prov", new object[] { "a", "b" }));
            Assert.Equal("Prov:2:fila", cliente.AS_RowRequest("Prov", "fila", 2, ref propietario));
            cliente.AS_Execute("Prov", "UPDATE", ref parametros, ref propietario);
            Assert.Equal("Prov:UPDATE", parametros);
            cliente.Dispose();
        }

        [Fact]
        public void ActualizarSalidas_BuscarPathProgramaArreglo_GenerarRMT_y_EjecutarSQL()
        {
            KBpCesFA cliente = Conecta(ServidorFixture.Puerto);
            object salida;
            string error;

            cliente.ActualizarSalidas("NOM001");
            Assert.Equal("Código de programa vacío", Assert.Throws<COMException>(() => cliente.ActualizarSalidas("")).Message);
            cliente.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "-m", "A", "ana", out salida);
            // Each path is built as type/user/program?params, so "NOM001" with "-m", "A" and "ana"
            // becomes "A/ana/NOM001?-m".
            Assert.Equal(new object[] { "A/ana/NOM001?-m", "A/ana/NOM002?-m" }, salida);
            Assert.Equal(2, cliente.GenerarRMT(new object[] { "r1", "r2" }));
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, salida);
            Assert.Equal("", error);
            cliente.Dispose();
        }

        [Fact]
        public void Una_llamada_sin_ingreso_da_COMException_con_el_texto_del_servidor()
        {
            KBpCesFA cliente = new KBpCesFA();
            // Before Set_Appserver there is no channel at all.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
            cliente.Set_Appserver("localhost:" + ServidorFixture.Puerto, "KBpCesFA");

            COMException ex = Assert.Throws<COMException>(() => cliente.AS_GetProviderNames());
            Assert.Equal("Sesión sin ingreso: llame primero a ProgramLogin", ex.Message);
            cliente.Dispose();
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            KBpCesFA cliente = Conecta(ServidorFixture.Puerto);
            cliente.Dispose();
            // Any call after Dispose is expected to throw COMException.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }
    }

    /// <summary>
    /// Tests that stop their server, each on a port of its own.
    /// </summary>
    public class ServidorCaidoTests
    {
        [Fact]
        public void Una_sesion_perdida_se_reconecta_y_vuelve_a_ingresar()
        {
            const int puerto = 18524;
            ServiceHost host = ServidorAplicacion.Abrir(puerto);
            KBpCesFA cliente = KBpCesFATests.Conecta(puerto);
            object propietario = "", parametros = DBNull.Value;
            int errores, registros;
            cliente.AS_ApplyUpdates("Reconexion", new byte[] { 1, 2 }, 0, out errores, ref propietario);

            // This reads KBpCesFA's private field "com" by reflection, so the test can check the
            // first channel's state after the client has reconnected.
            ICommunicationObject anterior = (ICommunicationObject)typeof(KBpCesFA).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cliente);

            host.Abort();
            // Abort drops the session, and a fresh host takes the same port. The static packet
            // dictionary survives, because it lives in the test process and not in the host.
            host = ServidorAplicacion.Abrir(puerto);
            Assert.Equal(new byte[] { 1, 2 }, cliente.AS_GetRecords("Reconexion", -1, out registros, 0, "", ref parametros, ref propietario));
            // The channel that lost its session is let go, not left open beside the new one.
            Assert.Equal(CommunicationState.Closed, anterior.State);
            cliente.Dispose();
            host.Close();
        }

        [Fact]
        public void ProgramLogin_sin_servidor_devuelve_0_y_el_error()
        {
            const int puerto = 18525;
            ServiceHost host = ServidorAplicacion.Abrir(puerto);
            // Logged in first: under Mono a channel that made no call before the abort waits forever.
            KBpCesFA cliente = KBpCesFATests.Conecta(puerto);
            // This server is not reopened, so the next call finds nothing listening on the port.
            host.Abort();
            object salida;
            string error;

            // With no server, the test expects ProgramLogin to return 0, a pDataOUT of the integer
            // 0 and a non-empty error, rather than throwing.
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
            Assert.Equal(0, salida);
            Assert.NotEmpty(error);
        }
    }
}
