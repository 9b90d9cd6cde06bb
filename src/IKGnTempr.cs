/*
 * Declares the COM-visible contract that COM clients bind to through the fixed interface Guid.
 * KGnTempr implements it by passing each other member to the matching WCF operation, turning
 * object arguments into object arrays. Set_Appserver has to run first to open that channel.
 */
using System;
using System.Runtime.InteropServices;
using KGnTemprBD.ServiceReference;

namespace KGnTemprBD
{
	[ComVisible(true), Guid("018C96A4-4223-4E52-9886-A8CA58734EC5")]
	public interface IKGnTempr
	{
        void Set_Appserver(string valueA, string valueB);

		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        
		
	}
}
