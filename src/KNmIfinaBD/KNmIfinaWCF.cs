namespace KNmIfinaBD.ServiceReference
{
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), ServiceContract(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmIfinaWCF", SessionMode=SessionMode.Required)]
    public interface IKNmIfinaWCF
    {
        [OperationContract(Action="http://kactus/IKNmIfinaWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmIfinaWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmIfinaWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmIfinaWCF/AsignaEmpresaResponse")]
        void AsignaEmpresa(object[] pDataIN);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmIfinaWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmIfinaWCF/AS_ApplyUpdatesResponse")]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmIfinaWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmIfinaWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmIfinaWCF/AS_Execute", ReplyAction="http://kactus/IKNmIfinaWCF/AS_ExecuteResponse")]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmIfinaWCF/AS_GetParams", ReplyAction="http://kactus/IKNmIfinaWCF/AS_GetParamsResponse")]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKNmIfinaWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmIfinaWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmIfinaWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmIfinaWCF/AS_GetRecordsResponse")]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmIfinaWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmIfinaWCF/AS_RowRequestResponse")]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKNmIfinaWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmIfinaWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmIfinaWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmIfinaWCF/BuscarPathProgramaArregloResponse")]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        [OperationContract(Action="http://kactus/IKNmIfinaWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmIfinaWCF/EjecutarSQLResponse"), ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        [OperationContract(Action="http://kactus/IKNmIfinaWCF/GenerarRMT", ReplyAction="http://kactus/IKNmIfinaWCF/GenerarRMTResponse"), ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        [OperationContract(Action="http://kactus/IKNmIfinaWCF/Generic", ReplyAction="http://kactus/IKNmIfinaWCF/GenericResponse"), ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmIfinaWCF/procesar", ReplyAction="http://kactus/IKNmIfinaWCF/procesarResponse")]
        int procesar(object[] pDataIn, out object[] pDataOut, out string pStError);
        [OperationContract(Action="http://kactus/IKNmIfinaWCF/progreso", ReplyAction="http://kactus/IKNmIfinaWCF/progresoResponse"), ServiceKnownType(typeof(object[]))]
        int progreso(object[] pDataIn, out object[] pDataOut, out string pStError);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmIfinaWCF/ProgramLogin", ReplyAction="http://kactus/IKNmIfinaWCF/ProgramLoginResponse")]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
