using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace ServiceReference
{
    /// <summary>
    /// PrepareTransCashCardPayment请求类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "PrepareTransCashCardPayment", WrapperNamespace = "http://tempuri.org/",
        IsWrapped = true)]
    public class PrepareTransCashCardPaymentRequest
    {
        /// <summary>
        /// 头部
        /// </summary>
        [MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public int serverBillId;

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public CashCardPayment[] payments;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public PrepareTransCashCardPaymentRequest()
        {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public PrepareTransCashCardPaymentRequest(CrmSoapHeader CrmSoapHeader, int serverBillId,
            CashCardPayment[] payments)
        {
            this.CrmSoapHeader = CrmSoapHeader;
            this.serverBillId = serverBillId;
            this.payments = payments;
        }
    }

    /// <summary>
    /// PrepareTransCashCardPayment响应类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "PrepareTransCashCardPaymentResponse",
        WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PrepareTransCashCardPaymentResponse
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool PrepareTransCashCardPaymentResult;

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string msg;

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public int transId;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public PrepareTransCashCardPaymentResponse()
        {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public PrepareTransCashCardPaymentResponse(bool PrepareTransCashCardPaymentResult, string msg, int transId)
        {
            this.PrepareTransCashCardPaymentResult = PrepareTransCashCardPaymentResult;
            this.msg = msg;
            this.transId = transId;
        }
    }

    /// <summary>
    /// PrepareTransCashCardPayment2请求类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "PrepareTransCashCardPayment2", WrapperNamespace = "http://tempuri.org/",
        IsWrapped = true)]
    public class PrepareTransCashCardPayment2Request
    {
        /// <summary>
        /// 头部
        /// </summary>
        [MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;

        /// <summary>
        /// 门店代码
        /// </summary>
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public string storeCode;

        /// <summary>
        /// POS ID
        /// </summary>
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string posId;

        /// <summary>
        /// 单据ID
        /// </summary>
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public int billId;

        /// <summary>
        /// 收银员
        /// </summary>
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public string cashier;

        /// <summary>
        /// 记账日期
        /// </summary>
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)]
        public System.DateTime accountDate;

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 5)]
        public CashCardPayment[] payments;

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public PrepareTransCashCardPayment2Request()
        {
        }

        /// <summary>
        /// 有参构造函数
        /// </summary>
        public PrepareTransCashCardPayment2Request(CrmSoapHeader CrmSoapHeader, string storeCode, string posId,
            int billId, string cashier, System.DateTime accountDate, CashCardPayment[] payments)
        {
            this.CrmSoapHeader = CrmSoapHeader;
            this.storeCode = storeCode;
            this.posId = posId;
            this.billId = billId;
            this.cashier = cashier;
            this.accountDate = accountDate;
            this.payments = payments;
        }
    }

    /// <summary>
    /// PrepareTransCashCardPayment2响应类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "PrepareTransCashCardPayment2Response", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PrepareTransCashCardPayment2Response
    {
        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool PrepareTransCashCardPayment2Result;

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string msg;

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public int transId;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public PrepareTransCashCardPayment2Response()
        {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public PrepareTransCashCardPayment2Response(bool PrepareTransCashCardPayment2Result, string msg, int transId)
        {
            this.PrepareTransCashCardPayment2Result = PrepareTransCashCardPayment2Result;
            this.msg = msg;
            this.transId = transId;
        }
    }

    /// <summary>
    /// ConfirmTransCashCardPayment请求类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "ConfirmTransCashCardPayment", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ConfirmTransCashCardPaymentRequest {

        /// <summary>
        /// 头部
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public int transId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public int serverBillId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public double transMoney;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public ConfirmTransCashCardPaymentRequest() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public ConfirmTransCashCardPaymentRequest(CrmSoapHeader CrmSoapHeader, int transId, int serverBillId, double transMoney) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.transId = transId;
            this.serverBillId = serverBillId;
            this.transMoney = transMoney;
        }
    }

    /// <summary>
    /// ConfirmTransCashCardPayment响应类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "ConfirmTransCashCardPaymentResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ConfirmTransCashCardPaymentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool ConfirmTransCashCardPaymentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string msg;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public ConfirmTransCashCardPaymentResponse() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public ConfirmTransCashCardPaymentResponse(bool ConfirmTransCashCardPaymentResult, string msg) {
            this.ConfirmTransCashCardPaymentResult = ConfirmTransCashCardPaymentResult;
            this.msg = msg;
        }
    }

    /// <summary>
    /// CancelTransCashCardPayment请求类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "CancelTransCashCardPayment", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CancelTransCashCardPaymentRequest {
        
        /// <summary>
        /// 头部
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public int transId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public int serverBillId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public double transMoney;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public CancelTransCashCardPaymentRequest() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public CancelTransCashCardPaymentRequest(CrmSoapHeader CrmSoapHeader, int transId, int serverBillId, double transMoney) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.transId = transId;
            this.serverBillId = serverBillId;
            this.transMoney = transMoney;
        }
    }

    /// <summary>
    /// CancelTransCashCardPayment响应类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "CancelTransCashCardPaymentResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CancelTransCashCardPaymentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool CancelTransCashCardPaymentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string msg;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public CancelTransCashCardPaymentResponse() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public CancelTransCashCardPaymentResponse(bool CancelTransCashCardPaymentResult, string msg) {
            this.CancelTransCashCardPaymentResult = CancelTransCashCardPaymentResult;
            this.msg = msg;
        }
    }

    /// <summary>
    /// PrepareTransCouponPayment请求类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "PrepareTransCouponPayment", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PrepareTransCouponPaymentRequest {
        
        /// <summary>
        /// 头部
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public int serverBillId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public CouponPayment[] payments;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public PrepareTransCouponPaymentRequest() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public PrepareTransCouponPaymentRequest(CrmSoapHeader CrmSoapHeader, int serverBillId, CouponPayment[] payments) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.serverBillId = serverBillId;
            this.payments = payments;
        }
    }

    /// <summary>
    /// PrepareTransCouponPayment响应类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "PrepareTransCouponPaymentResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PrepareTransCouponPaymentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool PrepareTransCouponPaymentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public int transId;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public PrepareTransCouponPaymentResponse() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public PrepareTransCouponPaymentResponse(bool PrepareTransCouponPaymentResult, string msg, int transId) {
            this.PrepareTransCouponPaymentResult = PrepareTransCouponPaymentResult;
            this.msg = msg;
            this.transId = transId;
        }
    }

    /// <summary>
    /// PrepareTransCouponPayment2请求类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "PrepareTransCouponPayment2", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PrepareTransCouponPayment2Request {
        
        /// <summary>
        /// 头部
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        /// <summary>
        /// 门店代码
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public string storeCode;
        
        /// <summary>
        /// POS ID
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string posId;
        
        /// <summary>
        /// 单据ID
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public int billId;
        
        /// <summary>
        /// 收银员
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public string cashier;
        
        /// <summary>
        /// 记账日期
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)]
        public System.DateTime accountDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 5)]
        public CouponPayment[] payments;

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public PrepareTransCouponPayment2Request() {
        }

        /// <summary>
        /// 有参构造函数
        /// </summary>
        public PrepareTransCouponPayment2Request(CrmSoapHeader CrmSoapHeader, string storeCode, string posId, int billId, string cashier, System.DateTime accountDate, CouponPayment[] payments) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.storeCode = storeCode;
            this.posId = posId;
            this.billId = billId;
            this.cashier = cashier;
            this.accountDate = accountDate;
            this.payments = payments;
        }
    }

    /// <summary>
    /// PrepareTransCouponPayment2响应类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "PrepareTransCouponPayment2Response", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PrepareTransCouponPayment2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool PrepareTransCouponPayment2Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public int transId;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public PrepareTransCouponPayment2Response() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public PrepareTransCouponPayment2Response(bool PrepareTransCouponPayment2Result, string msg, int transId) {
            this.PrepareTransCouponPayment2Result = PrepareTransCouponPayment2Result;
            this.msg = msg;
            this.transId = transId;
        }
    }

    /// <summary>
    /// ConfirmTransCouponPayment请求类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "ConfirmTransCouponPayment", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ConfirmTransCouponPaymentRequest {
        
        /// <summary>
        /// 头部
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public int transId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public int serverBillId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public double transMoney;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public ConfirmTransCouponPaymentRequest() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public ConfirmTransCouponPaymentRequest(CrmSoapHeader CrmSoapHeader, int transId, int serverBillId, double transMoney) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.transId = transId;
            this.serverBillId = serverBillId;
            this.transMoney = transMoney;
        }
    }

    /// <summary>
    /// ConfirmTransCouponPayment响应类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "ConfirmTransCouponPaymentResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ConfirmTransCouponPaymentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool ConfirmTransCouponPaymentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string msg;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public ConfirmTransCouponPaymentResponse() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public ConfirmTransCouponPaymentResponse(bool ConfirmTransCouponPaymentResult, string msg) {
            this.ConfirmTransCouponPaymentResult = ConfirmTransCouponPaymentResult;
            this.msg = msg;
        }
    }

    /// <summary>
    /// CancelTransCouponPayment请求类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "CancelTransCouponPayment", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CancelTransCouponPaymentRequest {
        
        /// <summary>
        /// 头部
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public int transId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public int serverBillId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public double transMoney;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public CancelTransCouponPaymentRequest() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public CancelTransCouponPaymentRequest(CrmSoapHeader CrmSoapHeader, int transId, int serverBillId, double transMoney) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.transId = transId;
            this.serverBillId = serverBillId;
            this.transMoney = transMoney;
        }
    }

    /// <summary>
    /// CancelTransCouponPayment响应类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "CancelTransCouponPaymentResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CancelTransCouponPaymentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool CancelTransCouponPaymentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string msg;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public CancelTransCouponPaymentResponse() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public CancelTransCouponPaymentResponse(bool CancelTransCouponPaymentResult, string msg) {
            this.CancelTransCouponPaymentResult = CancelTransCouponPaymentResult;
            this.msg = msg;
        }
    }

    /// <summary>
    /// SaveRSaleBillArticles请求类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "SaveRSaleBillArticles", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SaveRSaleBillArticlesRequest {
        
        /// <summary>
        /// 头部
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public RSaleBillHead billHead;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public RSaleBillArticle[] billArticles;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public SaveRSaleBillArticlesRequest() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public SaveRSaleBillArticlesRequest(CrmSoapHeader CrmSoapHeader, RSaleBillHead billHead, RSaleBillArticle[] billArticles) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.billHead = billHead;
            this.billArticles = billArticles;
        }
    }

    /// <summary>
    /// SaveRSaleBillArticles响应类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "SaveRSaleBillArticlesResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SaveRSaleBillArticlesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool SaveRSaleBillArticlesResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public int serverBillId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public double decMoney;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)]
        public RSaleBillArticleDecMoney[] articleDecMoneys;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 5)]
        public RSaleBillArticlePromFlag[] articlePromFlags;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public SaveRSaleBillArticlesResponse() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public SaveRSaleBillArticlesResponse(bool SaveRSaleBillArticlesResult, string msg, int serverBillId, double decMoney, RSaleBillArticleDecMoney[] articleDecMoneys, RSaleBillArticlePromFlag[] articlePromFlags) {
            this.SaveRSaleBillArticlesResult = SaveRSaleBillArticlesResult;
            this.msg = msg;
            this.serverBillId = serverBillId;
            this.decMoney = decMoney;
            this.articleDecMoneys = articleDecMoneys;
            this.articlePromFlags = articlePromFlags;
        }
    }

    /// <summary>
    /// SaveRSaleBackBillArticles请求类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "SaveRSaleBackBillArticles", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SaveRSaleBackBillArticlesRequest {
        
        /// <summary>
        /// 头部
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public RSaleBillHead billHead;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public RSaleBillArticle[] billArticles;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public SaveRSaleBackBillArticlesRequest() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public SaveRSaleBackBillArticlesRequest(CrmSoapHeader CrmSoapHeader, RSaleBillHead billHead, RSaleBillArticle[] billArticles) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.billHead = billHead;
            this.billArticles = billArticles;
        }
    }

    /// <summary>
    /// SaveRSaleBackBillArticles响应类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "SaveRSaleBackBillArticlesResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SaveRSaleBackBillArticlesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool SaveRSaleBackBillArticlesResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public int serverBillId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public OfferBackCoupon[] offerBackCoupons;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 4)]
        public CouponPayback[] paybackCoupons;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public SaveRSaleBackBillArticlesResponse() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public SaveRSaleBackBillArticlesResponse(bool SaveRSaleBackBillArticlesResult, string msg, int serverBillId, OfferBackCoupon[] offerBackCoupons, CouponPayback[] paybackCoupons) {
            this.SaveRSaleBackBillArticlesResult = SaveRSaleBackBillArticlesResult;
            this.msg = msg;
            this.serverBillId = serverBillId;
            this.offerBackCoupons = offerBackCoupons;
            this.paybackCoupons = paybackCoupons;
        }
    }

    /// <summary>
    /// CalcRSaleBillDecMoney请求类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "CalcRSaleBillDecMoney", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CalcRSaleBillDecMoneyRequest {
        
        /// <summary>
        /// 头部
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public int serverBillId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public RSaleBillPayment[] payments;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public CalcRSaleBillDecMoneyRequest() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public CalcRSaleBillDecMoneyRequest(CrmSoapHeader CrmSoapHeader, int serverBillId, RSaleBillPayment[] payments) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.serverBillId = serverBillId;
            this.payments = payments;
        }
    }

    /// <summary>
    /// CalcRSaleBillDecMoney响应类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "CalcRSaleBillDecMoneyResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CalcRSaleBillDecMoneyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public bool CalcRSaleBillDecMoneyResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public double decMoney;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public RSaleBillArticleDecMoney[] articleDecMoneys;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public CalcRSaleBillDecMoneyResponse() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public CalcRSaleBillDecMoneyResponse(bool CalcRSaleBillDecMoneyResult, string msg, double decMoney, RSaleBillArticleDecMoney[] articleDecMoneys) {
            this.CalcRSaleBillDecMoneyResult = CalcRSaleBillDecMoneyResult;
            this.msg = msg;
            this.decMoney = decMoney;
            this.articleDecMoneys = articleDecMoneys;
        }
    }

    /// <summary>
    /// PrepareCheckOutRSaleBill请求类
    /// </summary>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [MessageContractAttribute(WrapperName = "PrepareCheckOutRSaleBill", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class PrepareCheckOutRSaleBillRequest {
        
        /// <summary>
        /// 头部
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public int serverBillId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public RSaleBillPayment[] payments;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public int payBackCouponVipId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public bool couponPaid;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public PrepareCheckOutRSaleBillRequest() {
        }

        /// <summary>
        /// 有参数构造函数
        /// </summary>
        public PrepareCheckOutRSaleBillRequest(CrmSoapHeader CrmSoapHeader, int serverBillId, RSaleBillPayment[] payments, int payBackCouponVipId, bool couponPaid) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.serverBillId = serverBillId;
            this.payments = payments;
            this.payBackCouponVipId = payBackCouponVipId;
            this.couponPaid = couponPaid;
        }
    }
}
