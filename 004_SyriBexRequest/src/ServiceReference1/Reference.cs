namespace SyriBex.Request.ServiceReference1 {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/", ConfigurationName="ServiceReference1.SPLCWebServiceSoap")]
    public interface SPLCWebServiceSoap {
        
        // CODEGEN: Generating message contract since element name MSGID from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/backEvent", ReplyAction="*")]
        System.Threading.Tasks.Task<SyriBex.Request.ServiceReference1.backEventResponse> backEventAsync(SyriBex.Request.ServiceReference1.backEventRequest request);
        
        // CODEGEN: Generating message contract since element name MSGID from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/getIsSPLC", ReplyAction="*")]
        System.Threading.Tasks.Task<SyriBex.Request.ServiceReference1.getIsSPLCResponse> getIsSPLCAsync(SyriBex.Request.ServiceReference1.getIsSPLCRequest request);
        
        // CODEGEN: Generating message contract since element name MSGID from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/getSPBtnStatus", ReplyAction="*")]
        System.Threading.Tasks.Task<SyriBex.Request.ServiceReference1.getSPBtnStatusResponse> getSPBtnStatusAsync(SyriBex.Request.ServiceReference1.getSPBtnStatusRequest request);
        
        // CODEGEN: Generating message contract since element name MSGID from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/getSPData", ReplyAction="*")]
        System.Threading.Tasks.Task<SyriBex.Request.ServiceReference1.getSPDataResponse> getSPDataAsync(SyriBex.Request.ServiceReference1.getSPDataRequest request);
        
        // CODEGEN: Generating message contract since element name MSGID from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/getSPLCBZ", ReplyAction="*")]
        System.Threading.Tasks.Task<SyriBex.Request.ServiceReference1.getSPLCBZResponse> getSPLCBZAsync(SyriBex.Request.ServiceReference1.getSPLCBZRequest request);
        
        // CODEGEN: Generating message contract since element name MSGID from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/getSPLCDJ", ReplyAction="*")]
        System.Threading.Tasks.Task<SyriBex.Request.ServiceReference1.getSPLCDJResponse> getSPLCDJAsync(SyriBex.Request.ServiceReference1.getSPLCDJRequest request);
        
        // CODEGEN: Generating message contract since element name MSGID from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetSuspendingInfoList", ReplyAction="*")]
        System.Threading.Tasks.Task<SyriBex.Request.ServiceReference1.GetSuspendingInfoListResponse> GetSuspendingInfoListAsync(SyriBex.Request.ServiceReference1.GetSuspendingInfoListRequest request);
        
        // CODEGEN: Generating message contract since element name MSGID from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/submitEvent", ReplyAction="*")]
        System.Threading.Tasks.Task<SyriBex.Request.ServiceReference1.submitEventResponse> submitEventAsync(SyriBex.Request.ServiceReference1.submitEventRequest request);
        
        // CODEGEN: Generating message contract since element name ID from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDJSPHQGW", ReplyAction="*")]
        System.Threading.Tasks.Task<SyriBex.Request.ServiceReference1.GetDJSPHQGWResponse> GetDJSPHQGWAsync(SyriBex.Request.ServiceReference1.GetDJSPHQGWRequest request);
        
        // CODEGEN: Generating message contract since element name ID from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetSPHQGW", ReplyAction="*")]
        System.Threading.Tasks.Task<SyriBex.Request.ServiceReference1.GetSPHQGWResponse> GetSPHQGWAsync(SyriBex.Request.ServiceReference1.GetSPHQGWRequest request);
        
        // CODEGEN: Generating message contract since element name inputData from namespace http://tempuri.org/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ModifyDJSPHQGW", ReplyAction="*")]
        System.Threading.Tasks.Task<SyriBex.Request.ServiceReference1.ModifyDJSPHQGWResponse> ModifyDJSPHQGWAsync(SyriBex.Request.ServiceReference1.ModifyDJSPHQGWRequest request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class backEventRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="backEvent", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.backEventRequestBody Body;
        
        public backEventRequest() {
        }
        
        public backEventRequest(SyriBex.Request.ServiceReference1.backEventRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class backEventRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string MSGID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string JLBH;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string PERSONID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string DEPTID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string FDBH;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string SPZT;
        
        public backEventRequestBody() {
        }
        
        public backEventRequestBody(string MSGID, string JLBH, string PERSONID, string DEPTID, string FDBH, string SPZT) {
            this.MSGID = MSGID;
            this.JLBH = JLBH;
            this.PERSONID = PERSONID;
            this.DEPTID = DEPTID;
            this.FDBH = FDBH;
            this.SPZT = SPZT;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class backEventResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="backEventResponse", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.backEventResponseBody Body;
        
        public backEventResponse() {
        }
        
        public backEventResponse(SyriBex.Request.ServiceReference1.backEventResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class backEventResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string backEventResult;
        
        public backEventResponseBody() {
        }
        
        public backEventResponseBody(string backEventResult) {
            this.backEventResult = backEventResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getIsSPLCRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getIsSPLC", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.getIsSPLCRequestBody Body;
        
        public getIsSPLCRequest() {
        }
        
        public getIsSPLCRequest(SyriBex.Request.ServiceReference1.getIsSPLCRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getIsSPLCRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string MSGID;
        
        public getIsSPLCRequestBody() {
        }
        
        public getIsSPLCRequestBody(string MSGID) {
            this.MSGID = MSGID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getIsSPLCResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getIsSPLCResponse", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.getIsSPLCResponseBody Body;
        
        public getIsSPLCResponse() {
        }
        
        public getIsSPLCResponse(SyriBex.Request.ServiceReference1.getIsSPLCResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getIsSPLCResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string getIsSPLCResult;
        
        public getIsSPLCResponseBody() {
        }
        
        public getIsSPLCResponseBody(string getIsSPLCResult) {
            this.getIsSPLCResult = getIsSPLCResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getSPBtnStatusRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getSPBtnStatus", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.getSPBtnStatusRequestBody Body;
        
        public getSPBtnStatusRequest() {
        }
        
        public getSPBtnStatusRequest(SyriBex.Request.ServiceReference1.getSPBtnStatusRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getSPBtnStatusRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string MSGID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string JLBH;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string PERSONID;
        
        public getSPBtnStatusRequestBody() {
        }
        
        public getSPBtnStatusRequestBody(string MSGID, string JLBH, string PERSONID) {
            this.MSGID = MSGID;
            this.JLBH = JLBH;
            this.PERSONID = PERSONID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getSPBtnStatusResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getSPBtnStatusResponse", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.getSPBtnStatusResponseBody Body;
        
        public getSPBtnStatusResponse() {
        }
        
        public getSPBtnStatusResponse(SyriBex.Request.ServiceReference1.getSPBtnStatusResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getSPBtnStatusResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string getSPBtnStatusResult;
        
        public getSPBtnStatusResponseBody() {
        }
        
        public getSPBtnStatusResponseBody(string getSPBtnStatusResult) {
            this.getSPBtnStatusResult = getSPBtnStatusResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getSPDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getSPData", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.getSPDataRequestBody Body;
        
        public getSPDataRequest() {
        }
        
        public getSPDataRequest(SyriBex.Request.ServiceReference1.getSPDataRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getSPDataRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string MSGID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string JLBH;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string PERSONID;
        
        public getSPDataRequestBody() {
        }
        
        public getSPDataRequestBody(string MSGID, string JLBH, string PERSONID) {
            this.MSGID = MSGID;
            this.JLBH = JLBH;
            this.PERSONID = PERSONID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getSPDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getSPDataResponse", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.getSPDataResponseBody Body;
        
        public getSPDataResponse() {
        }
        
        public getSPDataResponse(SyriBex.Request.ServiceReference1.getSPDataResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getSPDataResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string getSPDataResult;
        
        public getSPDataResponseBody() {
        }
        
        public getSPDataResponseBody(string getSPDataResult) {
            this.getSPDataResult = getSPDataResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getSPLCBZRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getSPLCBZ", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.getSPLCBZRequestBody Body;
        
        public getSPLCBZRequest() {
        }
        
        public getSPLCBZRequest(SyriBex.Request.ServiceReference1.getSPLCBZRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getSPLCBZRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string MSGID;
        
        public getSPLCBZRequestBody() {
        }
        
        public getSPLCBZRequestBody(string MSGID) {
            this.MSGID = MSGID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getSPLCBZResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getSPLCBZResponse", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.getSPLCBZResponseBody Body;
        
        public getSPLCBZResponse() {
        }
        
        public getSPLCBZResponse(SyriBex.Request.ServiceReference1.getSPLCBZResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getSPLCBZResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string getSPLCBZResult;
        
        public getSPLCBZResponseBody() {
        }
        
        public getSPLCBZResponseBody(string getSPLCBZResult) {
            this.getSPLCBZResult = getSPLCBZResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getSPLCDJRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getSPLCDJ", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.getSPLCDJRequestBody Body;
        
        public getSPLCDJRequest() {
        }
        
        public getSPLCDJRequest(SyriBex.Request.ServiceReference1.getSPLCDJRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getSPLCDJRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string MSGID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string SPLCID;
        
        public getSPLCDJRequestBody() {
        }
        
        public getSPLCDJRequestBody(string MSGID, string SPLCID) {
            this.MSGID = MSGID;
            this.SPLCID = SPLCID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class getSPLCDJResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getSPLCDJResponse", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.getSPLCDJResponseBody Body;
        
        public getSPLCDJResponse() {
        }
        
        public getSPLCDJResponse(SyriBex.Request.ServiceReference1.getSPLCDJResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getSPLCDJResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string getSPLCDJResult;
        
        public getSPLCDJResponseBody() {
        }
        
        public getSPLCDJResponseBody(string getSPLCDJResult) {
            this.getSPLCDJResult = getSPLCDJResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSuspendingInfoListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSuspendingInfoList", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.GetSuspendingInfoListRequestBody Body;
        
        public GetSuspendingInfoListRequest() {
        }
        
        public GetSuspendingInfoListRequest(SyriBex.Request.ServiceReference1.GetSuspendingInfoListRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetSuspendingInfoListRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string MSGID;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int PAGEINDEX;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int PAGESIZE;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string PERSONID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string FDBH;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string STATUS;
        
        public GetSuspendingInfoListRequestBody() {
        }
        
        public GetSuspendingInfoListRequestBody(string MSGID, int PAGEINDEX, int PAGESIZE, string PERSONID, string FDBH, string STATUS) {
            this.MSGID = MSGID;
            this.PAGEINDEX = PAGEINDEX;
            this.PAGESIZE = PAGESIZE;
            this.PERSONID = PERSONID;
            this.FDBH = FDBH;
            this.STATUS = STATUS;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSuspendingInfoListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSuspendingInfoListResponse", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.GetSuspendingInfoListResponseBody Body;
        
        public GetSuspendingInfoListResponse() {
        }
        
        public GetSuspendingInfoListResponse(SyriBex.Request.ServiceReference1.GetSuspendingInfoListResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetSuspendingInfoListResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string GetSuspendingInfoListResult;
        
        public GetSuspendingInfoListResponseBody() {
        }
        
        public GetSuspendingInfoListResponseBody(string GetSuspendingInfoListResult) {
            this.GetSuspendingInfoListResult = GetSuspendingInfoListResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitEventRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="submitEvent", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.submitEventRequestBody Body;
        
        public submitEventRequest() {
        }
        
        public submitEventRequest(SyriBex.Request.ServiceReference1.submitEventRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class submitEventRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string MSGID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string JLBH;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string PERSONID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string FDBH;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string SPLC;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string SPYJ;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string SPZT;
        
        public submitEventRequestBody() {
        }
        
        public submitEventRequestBody(string MSGID, string JLBH, string PERSONID, string FDBH, string SPLC, string SPYJ, string SPZT) {
            this.MSGID = MSGID;
            this.JLBH = JLBH;
            this.PERSONID = PERSONID;
            this.FDBH = FDBH;
            this.SPLC = SPLC;
            this.SPYJ = SPYJ;
            this.SPZT = SPZT;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class submitEventResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="submitEventResponse", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.submitEventResponseBody Body;
        
        public submitEventResponse() {
        }
        
        public submitEventResponse(SyriBex.Request.ServiceReference1.submitEventResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class submitEventResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string submitEventResult;
        
        public submitEventResponseBody() {
        }
        
        public submitEventResponseBody(string submitEventResult) {
            this.submitEventResult = submitEventResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDJSPHQGWRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDJSPHQGW", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.GetDJSPHQGWRequestBody Body;
        
        public GetDJSPHQGWRequest() {
        }
        
        public GetDJSPHQGWRequest(SyriBex.Request.ServiceReference1.GetDJSPHQGWRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetDJSPHQGWRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string JLBH;
        
        public GetDJSPHQGWRequestBody() {
        }
        
        public GetDJSPHQGWRequestBody(string ID, string JLBH) {
            this.ID = ID;
            this.JLBH = JLBH;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDJSPHQGWResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDJSPHQGWResponse", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.GetDJSPHQGWResponseBody Body;
        
        public GetDJSPHQGWResponse() {
        }
        
        public GetDJSPHQGWResponse(SyriBex.Request.ServiceReference1.GetDJSPHQGWResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetDJSPHQGWResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string GetDJSPHQGWResult;
        
        public GetDJSPHQGWResponseBody() {
        }
        
        public GetDJSPHQGWResponseBody(string GetDJSPHQGWResult) {
            this.GetDJSPHQGWResult = GetDJSPHQGWResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSPHQGWRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSPHQGW", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.GetSPHQGWRequestBody Body;
        
        public GetSPHQGWRequest() {
        }
        
        public GetSPHQGWRequest(SyriBex.Request.ServiceReference1.GetSPHQGWRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetSPHQGWRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ID;
        
        public GetSPHQGWRequestBody() {
        }
        
        public GetSPHQGWRequestBody(string ID) {
            this.ID = ID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSPHQGWResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSPHQGWResponse", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.GetSPHQGWResponseBody Body;
        
        public GetSPHQGWResponse() {
        }
        
        public GetSPHQGWResponse(SyriBex.Request.ServiceReference1.GetSPHQGWResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetSPHQGWResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string GetSPHQGWResult;
        
        public GetSPHQGWResponseBody() {
        }
        
        public GetSPHQGWResponseBody(string GetSPHQGWResult) {
            this.GetSPHQGWResult = GetSPHQGWResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ModifyDJSPHQGWRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ModifyDJSPHQGW", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.ModifyDJSPHQGWRequestBody Body;
        
        public ModifyDJSPHQGWRequest() {
        }
        
        public ModifyDJSPHQGWRequest(SyriBex.Request.ServiceReference1.ModifyDJSPHQGWRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ModifyDJSPHQGWRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string inputData;
        
        public ModifyDJSPHQGWRequestBody() {
        }
        
        public ModifyDJSPHQGWRequestBody(string inputData) {
            this.inputData = inputData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ModifyDJSPHQGWResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ModifyDJSPHQGWResponse", Namespace="http://tempuri.org/", Order=0)]
        public SyriBex.Request.ServiceReference1.ModifyDJSPHQGWResponseBody Body;
        
        public ModifyDJSPHQGWResponse() {
        }
        
        public ModifyDJSPHQGWResponse(SyriBex.Request.ServiceReference1.ModifyDJSPHQGWResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ModifyDJSPHQGWResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ModifyDJSPHQGWResult;
        
        public ModifyDJSPHQGWResponseBody() {
        }
        
        public ModifyDJSPHQGWResponseBody(string ModifyDJSPHQGWResult) {
            this.ModifyDJSPHQGWResult = ModifyDJSPHQGWResult;
        }
    }
}
