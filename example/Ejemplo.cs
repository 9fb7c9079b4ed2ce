// Plays the desktop client: creates KBpCesFA as the client does through COM and makes the
// client's calls against the application server (here the stand-in in stubs/AppServer).
// Example.exe [host:port] [user] [password] [company]
using System;
using System.Text;
using KBpCesFABD;

class Ejemplo
{
    static void Main(string[] args)
    {
        string direccion = args.Length > 0 ? args[0] : "localhost:8523";
        string usuario = args.Length > 1 ? args[1] : "admin";
        string clave = args.Length > 2 ? args[2] : "clave";
        string empresa = args.Length > 3 ? args[3] : "001";

        KBpCesFA cliente = new KBpCesFA();
        try
        {
            cliente.Set_Appserver(direccion, "KBpCesFA");
            object datosSalida;
            string error;
            int retorno = cliente.ProgramLogin(new object[] { usuario, clave }, out datosSalida, out error);
            Console.WriteLine("ProgramLogin: " + retorno + " [" + Texto(datosSalida) + "] " + error);
            cliente.AsignaEmpresa(new object[] { empresa });
            Console.WriteLine("AsignaEmpresa: " + empresa);
            Console.WriteLine("BuscarFechaServidor: " + cliente.BuscarFechaServidor());

            int errores, registros;
            object propietario = "";
            object resultado = cliente.AS_ApplyUpdates("Clientes", Encoding.UTF8.GetBytes("paquete de " + usuario), 0, out errores, ref propietario);
            Console.WriteLine("AS_ApplyUpdates: " + errores + " errores, resultado " + resultado.GetType().Name);
            object parametros = DBNull.Value;
            object paquete = cliente.AS_GetRecords("Clientes", -1, out registros, 0, null, ref parametros, ref propietario);
            Console.WriteLine("AS_GetRecords: " + registros + " registro(s), " + Encoding.UTF8.GetString((byte[])paquete));

            retorno = cliente.EjecutarSQL(new object[] { "SELECT * FROM EMPRESAS", empresa }, out datosSalida, out error);
            Console.WriteLine("EjecutarSQL: " + retorno + " [" + Texto(datosSalida) + "] " + error);
        }
        catch (Exception ex)
        {
            // KBpCesFA reports failures as COMException; Set_Appserver lets a failed connect through.
            Console.WriteLine(ex.GetType().Name + ": " + ex.Message);
        }
        finally
        {
            // This runs in finally, so the client is disposed even when a call above has thrown.
            cliente.Dispose();
        }
    }

    static string Texto(object valor)
    {
        // Arrays are joined with ", ", so { "admin" } prints as "admin". Anything else goes
        // through Convert.ToString, which turns null into "".
        return valor is object[] ? string.Join(", ", (object[])valor) : Convert.ToString(valor);
    }
}
