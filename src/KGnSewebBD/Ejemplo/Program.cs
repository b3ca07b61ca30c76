/*
 * Logs a KGnSeweb client into the server named by the arguments, prints the server date and the
 * provider names, and, when a fifth argument is given, runs it through EjecutarSQL and prints each
 * row tab-separated; a failed login or statement prints the error text and returns 1, and the
 * finally block disposes the client on every path, exceptions included.
 */
using System;
using KGnSewebBD;

namespace Ejemplo
{
    // Hace la parte del cliente de escritorio: Ejemplo.exe host puerto usuario clave ["sentencia SQL"]
    class Program
    {
        static int Main(string[] args)
        {
            var kactus = new KGnSeweb();
            try
            {
                kactus.Set_Appserver(args[0], args[1]);
                object salida;
                string error;
                if (kactus.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error) == 1)
                {
                    Console.WriteLine(error);
                    return 1;
                }
                Console.WriteLine("Fecha del servidor: " + kactus.BuscarFechaServidor());
                Console.WriteLine("Proveedores: " + kactus.AS_GetProviderNames());
                if (args.Length > 4)
                {
                    if (kactus.EjecutarSQL(new object[] { args[4] }, out salida, out error) == 1)
                    {
                        Console.WriteLine(error);
                        return 1;
                    }
                    // salida holds one object[] per result row.
                    foreach (object[] fila in (object[])salida)
                    {
                        Console.WriteLine(string.Join("\t", fila));
                    }
                }
                return 0;
            }
            finally
            {
                kactus.Dispose();
            }
        }
    }
}
