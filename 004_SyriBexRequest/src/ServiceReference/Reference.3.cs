#pragma warning disable 1591

namespace ServiceReference {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PrepareCheckOutRSaleBillResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class PrepareCheckOutRSaleBillResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool PrepareCheckOutRSaleBillResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public double billCent;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public bool needVipToOfferCoupon;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public bool needBuyCent;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string offerCouponVipCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public RSaleBillArticleCent[] articleCents;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public RSaleBillArticleCoupon[] articleCoupons;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public OfferBackCoupon[] offerBackCoupons;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=9)]
        public CouponPayback[] paybackCoupons;
        
        public PrepareCheckOutRSaleBillResponse() {
        }
        
        public PrepareCheckOutRSaleBillResponse(bool PrepareCheckOutRSaleBillResult, string msg, double billCent, bool needVipToOfferCoupon, bool needBuyCent, string offerCouponVipCode, RSaleBillArticleCent[] articleCents, RSaleBillArticleCoupon[] articleCoupons, OfferBackCoupon[] offerBackCoupons, CouponPayback[] paybackCoupons) {
            this.PrepareCheckOutRSaleBillResult = PrepareCheckOutRSaleBillResult;
            this.msg = msg;
            this.billCent = billCent;
            this.needVipToOfferCoupon = needVipToOfferCoupon;
            this.needBuyCent = needBuyCent;
            this.offerCouponVipCode = offerCouponVipCode;
            this.articleCents = articleCents;
            this.articleCoupons = articleCoupons;
            this.offerBackCoupons = offerBackCoupons;
            this.paybackCoupons = paybackCoupons;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckOutRSaleBill", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CheckOutRSaleBillRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int serverBillId;
        
        public CheckOutRSaleBillRequest() {
        }
        
        public CheckOutRSaleBillRequest(CrmSoapHeader CrmSoapHeader, int serverBillId) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.serverBillId = serverBillId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckOutRSaleBillResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CheckOutRSaleBillResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool CheckOutRSaleBillResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public double billCent;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public double vipCent;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string offerCouponVipCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public OfferCoupon[] offerCoupons;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public SaleMoneyLeftWhenPromCalc[] leftSaleMoneys;
        
        public CheckOutRSaleBillResponse() {
        }
        
        public CheckOutRSaleBillResponse(bool CheckOutRSaleBillResult, string msg, double billCent, double vipCent, string offerCouponVipCode, OfferCoupon[] offerCoupons, SaleMoneyLeftWhenPromCalc[] leftSaleMoneys) {
            this.CheckOutRSaleBillResult = CheckOutRSaleBillResult;
            this.msg = msg;
            this.billCent = billCent;
            this.vipCent = vipCent;
            this.offerCouponVipCode = offerCouponVipCode;
            this.offerCoupons = offerCoupons;
            this.leftSaleMoneys = leftSaleMoneys;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CancelRSaleBackBill", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CancelRSaleBackBillRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int serverBillId;
        
        public CancelRSaleBackBillRequest() {
        }
        
        public CancelRSaleBackBillRequest(CrmSoapHeader CrmSoapHeader, int serverBillId) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.serverBillId = serverBillId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CancelRSaleBackBillResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CancelRSaleBackBillResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool CancelRSaleBackBillResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        public CancelRSaleBackBillResponse() {
        }
        
        public CancelRSaleBackBillResponse(bool CancelRSaleBackBillResult, string msg) {
            this.CancelRSaleBackBillResult = CancelRSaleBackBillResult;
            this.msg = msg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateFlower", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpdateFlowerRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int vipId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public double updateflower;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int updateType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string storeCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public int billId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string remark;
        
        public UpdateFlowerRequest() {
        }
        
        public UpdateFlowerRequest(CrmSoapHeader CrmSoapHeader, int vipId, double updateflower, int updateType, string storeCode, int billId, string remark) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.vipId = vipId;
            this.updateflower = updateflower;
            this.updateType = updateType;
            this.storeCode = storeCode;
            this.billId = billId;
            this.remark = remark;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateFlowerResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpdateFlowerResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool UpdateFlowerResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        public UpdateFlowerResponse() {
        }
        
        public UpdateFlowerResponse(bool UpdateFlowerResult, string msg) {
            this.UpdateFlowerResult = UpdateFlowerResult;
            this.msg = msg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchArticlePromRule", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SearchArticlePromRuleRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string storeCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string deptCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string articleCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int vipType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public int vipId;
        
        public SearchArticlePromRuleRequest() {
        }
        
        public SearchArticlePromRuleRequest(CrmSoapHeader CrmSoapHeader, string storeCode, string deptCode, string articleCode, int vipType, int vipId) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.storeCode = storeCode;
            this.deptCode = deptCode;
            this.articleCode = articleCode;
            this.vipType = vipType;
            this.vipId = vipId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchArticlePromRuleResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SearchArticlePromRuleResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool SearchArticlePromRuleResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public CrmPromBillItemDesc[] promBillItemList;
        
        public SearchArticlePromRuleResponse() {
        }
        
        public SearchArticlePromRuleResponse(bool SearchArticlePromRuleResult, string msg, CrmPromBillItemDesc[] promBillItemList) {
            this.SearchArticlePromRuleResult = SearchArticlePromRuleResult;
            this.msg = msg;
            this.promBillItemList = promBillItemList;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Opencard", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class OpencardRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int ptlx;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string unionid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string openid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string userid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string mobile;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string name;
        
        public OpencardRequest() {
        }
        
        public OpencardRequest(CrmSoapHeader CrmSoapHeader, int ptlx, string unionid, string openid, string userid, string mobile, string name) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.ptlx = ptlx;
            this.unionid = unionid;
            this.openid = openid;
            this.userid = userid;
            this.mobile = mobile;
            this.name = name;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="OpencardResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class OpencardResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool OpencardResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public VipCard vipCard;
        
        public OpencardResponse() {
        }
        
        public OpencardResponse(bool OpencardResult, string msg, VipCard vipCard) {
            this.OpencardResult = OpencardResult;
            this.msg = msg;
            this.vipCard = vipCard;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Bindcard", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class BindcardRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string vipNo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string mobile;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int ptlx;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string unionid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string openid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string userid;
        
        public BindcardRequest() {
        }
        
        public BindcardRequest(CrmSoapHeader CrmSoapHeader, string vipNo, string mobile, int ptlx, string unionid, string openid, string userid) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.vipNo = vipNo;
            this.mobile = mobile;
            this.ptlx = ptlx;
            this.unionid = unionid;
            this.openid = openid;
            this.userid = userid;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BindcardResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class BindcardResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool BindcardResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public VipCard vipCard;
        
        public BindcardResponse() {
        }
        
        public BindcardResponse(bool BindcardResult, string msg, VipCard vipCard) {
            this.BindcardResult = BindcardResult;
            this.msg = msg;
            this.vipCard = vipCard;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BindContract", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class BindContractRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int vipId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Contract[] ContractItems;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string companyCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string RYDM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string RYMC;
        
        public BindContractRequest() {
        }
        
        public BindContractRequest(CrmSoapHeader CrmSoapHeader, int vipId, Contract[] ContractItems, string companyCode, string RYDM, string RYMC) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.vipId = vipId;
            this.ContractItems = ContractItems;
            this.companyCode = companyCode;
            this.RYDM = RYDM;
            this.RYMC = RYMC;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BindContractResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class BindContractResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool BindContractResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        public BindContractResponse() {
        }
        
        public BindContractResponse(bool BindContractResult, string msg) {
            this.BindContractResult = BindContractResult;
            this.msg = msg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateContractLevel", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpdateContractLevelRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public CrmSoapHeader CrmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int vipId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string contractNo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string storeCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string newLevel;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string RYDM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string RYMC;
        
        public UpdateContractLevelRequest() {
        }
        
        public UpdateContractLevelRequest(CrmSoapHeader CrmSoapHeader, int vipId, string contractNo, string storeCode, string newLevel, string RYDM, string RYMC) {
            this.CrmSoapHeader = CrmSoapHeader;
            this.vipId = vipId;
            this.contractNo = contractNo;
            this.storeCode = storeCode;
            this.newLevel = newLevel;
            this.RYDM = RYDM;
            this.RYMC = RYMC;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateContractLevelResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpdateContractLevelResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool UpdateContractLevelResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string msg;
        
        public UpdateContractLevelResponse() {
        }
        
        public UpdateContractLevelResponse(bool UpdateContractLevelResult, string msg) {
            this.UpdateContractLevelResult = UpdateContractLevelResult;
            this.msg = msg;
        }
    }
}

#pragma warning restore 1591
