namespace KGnSewebBD.ServiceReference {
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKGnSewebWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKGnSewebWCF {
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKGnSewebWCF/AS_ApplyUpdatesResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/AS_GetRecords", ReplyAction="http://kactus/IKGnSewebWCF/AS_GetRecordsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/AS_DataRequest", ReplyAction="http://kactus/IKGnSewebWCF/AS_DataRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKGnSewebWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/AS_GetParams", ReplyAction="http://kactus/IKGnSewebWCF/AS_GetParamsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/AS_RowRequest", ReplyAction="http://kactus/IKGnSewebWCF/AS_RowRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/AS_Execute", ReplyAction="http://kactus/IKGnSewebWCF/AS_ExecuteResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/ProgramLogin", ReplyAction="http://kactus/IKGnSewebWCF/ProgramLoginResponse")]
        [ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/Generic", ReplyAction="http://kactus/IKGnSewebWCF/GenericResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKGnSewebWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/ActualizarSalidas", ReplyAction="http://kactus/IKGnSewebWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKGnSewebWCF/BuscarPathProgramaArregloResponse")]
        [ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/GenerarRMT", ReplyAction="http://kactus/IKGnSewebWCF/GenerarRMTResponse")]
        [ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/AsignaEmpresa", ReplyAction="http://kactus/IKGnSewebWCF/AsignaEmpresaResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [OperationContractAttribute(Action="http://kactus/IKGnSewebWCF/EjecutarSQL", ReplyAction="http://kactus/IKGnSewebWCF/EjecutarSQLResponse")]
        [ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
