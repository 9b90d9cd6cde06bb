// The library's short example: it does a COM client's part against the application server that
// its arguments name. Arguments: host:port, service name, user, password.
using System;
using KGnTemprBD;

/// <summary>
/// Connects a KGnTempr client to the server named by args[0] and args[1], then logs in with args[2]
/// and args[3]. Only when the login status is 0 does it call three operations and print each
/// result. The client is disposed at the end.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        KGnTempr client = new KGnTempr();
        client.Set_Appserver(args[0], args[1]);
        object dataOut;
        string error;
        int status = client.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
        // The cast assumes dataOut is an object array. The test server gives an empty array on
        // refusal and echoes the input on success.
        Console.WriteLine("ProgramLogin: status " + status + ", output {" + string.Join(", ", (object[])dataOut) + "}" + ", error '" + error + "'");
        if (status == 0)
        {
            Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
            int count = client.Generic(new object[] { args[2], "Generic" }, out dataOut);
            Console.WriteLine("Generic: " + count + ", output {" + string.Join(", ", (object[])dataOut) + "}");
            int recsOut;
            object parameters = new object[] { args[3] };
            object ownerData = args[2];
            // parameters and ownerData are typed object because the call takes them by ref.
            object records = client.AS_GetRecords("Provider", 10, out recsOut, 0, "SELECT 1", ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + records + ", RecsOut " + recsOut);
        }
        client.Dispose();
    }
}
